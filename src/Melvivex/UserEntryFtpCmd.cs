/*
 * Holds a pair of address strings and builds the two text files that the Windows ftp client needs
 * for a batch transfer. One is a script of ftp commands, and the other is a .cmd file that runs
 * ftp with that script. Callers set the server, login, folders and file names on FtpCmd, then call
 * CreateScriptFile and CreateCommandFile. Both methods delete any existing file and write through
 * OutputFile, which returns false when writing fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Management;
using System.Security.Cryptography;
using Ionic.Zip;
using System.Data.Sql;


namespace Melvivex
{
  /// <summary>
  /// Both strings start empty; the two-argument constructor stores whatever it is given, including
  /// null.
  /// </summary>
  public class UserEntry
  {
    public string MACAddress
    {
      get { return _mac_address; }
      set { _mac_address = value; }
    }

    public string MailAddress
    {
      get { return _mail_address; }
      set { _mail_address = value; }
    }

    private string _mac_address = string.Empty;
    private string _mail_address = string.Empty;

    public UserEntry()
    {
      this.MACAddress = string.Empty;
      this.MailAddress = string.Empty;
    }
    public UserEntry(string mac_address, string mail_address)
    {
      this.MACAddress = mac_address;
      this.MailAddress = mail_address;
    }
  }

  public class FtpCmd
  {
    public enum FileTransferType
    {
      None = 0,
      Put = 1,
      Get = 2,
      Delete = 3,
    };

    private string _local_path = string.Empty;
    private string _remote_path = string.Empty;
    private string _ftp_server = string.Empty;
    private string _ftp_user = string.Empty;
    private string _ftp_password = string.Empty;
    /// <summary>
    /// Created on the first read of Files, so callers add names through that property even though
    /// it has no setter.
    /// </summary>
    private List<string> _files = null;
    private string _first_file = string.Empty;
    private string _last_file = string.Empty;

    public string LocalPath
    {
      get { return _local_path; }
      set { _local_path = value; }
    }
    public string RemotePath
    {
      get { return _remote_path; }
      set { _remote_path = value; }
    }
    public string FtpServer
    {
      get { return _ftp_server; }
      set { _ftp_server = value; }
    }
    public string FtpUser
    {
      get { return _ftp_user; }
      set { _ftp_user = value; }
    }
    public string FtpPassword
    {
      get { return _ftp_password; }
      set { _ftp_password = value; }
    }
    public List<string> Files
    {
      get
      {
        if ( _files == null )
        {
          _files = new List<string>();
        }

        return _files;
      }
    }
    /// <summary>
    /// FirstFile and LastFile are written before and after the Files list in put and get scripts
    /// and ignored for delete. An empty string means none.
    /// </summary>
    public string FirstFile
    {
      get { return _first_file; }
      set { _first_file = value; }
    }
    public string LastFile
    {
      get { return _last_file; }
      set { _last_file = value; }
    }

    public FtpCmd()
    {
    }

    /// <summary>
    /// テキストファイルを出力する
    /// </summary>
    /// <param name="file_name"></param>
    /// <param name="file_data"></param>
    /// <returns></returns>
    public bool OutputFile(string file_name, string file_data)
    {
      try
      {
        // The file is overwritten (append is false) and written in Shift_JIS instead of
        // StreamWriter's UTF-8 default. If GetEncoding throws, the catch turns that into false.
        Encoding enc = Encoding.GetEncoding("shift_jis");
        using (StreamWriter sw = new StreamWriter(file_name, false, enc))
        {
          sw.Write(file_data);
          sw.Close();
        }
      }
      catch (Exception ex)
      {
        Program.ExceptionLog("OutputFile", ex, "");
        return false;
      }
      return true;
    }

    /// <summary>
    /// FTP転送バッチファイル(*.cmd)を作成する
    /// </summary>
    /// <param name="cmd_file_name"></param>
    /// <param name="script_filename"></param>
    /// <returns></returns>
    public bool CreateCommandFile(string cmd_file_name, string script_filename)
    {
      if (System.IO.File.Exists(cmd_file_name))
      {
        System.IO.File.Delete(cmd_file_name);
      }

      //cmdファイル内容作成
      StringBuilder sb = new StringBuilder();
      // @echo off hides the command echo. The second line becomes, for example, ftp
      // -s:"C:\work\put.txt".
      sb.AppendLine("@echo off");
      // The script path is quoted, so a path with spaces stays one argument.
      sb.AppendLine(string.Format("ftp -s:\"{0}\"", script_filename));

      return this.OutputFile(cmd_file_name, sb.ToString());
    }

    /// <summary>
    /// FTP転送スクリプトファイルを作成する
    /// </summary>
    /// <param name="type"></param>
    /// <param name="script_file_name"></param>
    /// <returns></returns>
    public bool CreateScriptFile(FileTransferType type, string script_file_name)
    {
      // Only Put, Get and Delete are accepted. None or any other cast value returns false before
      // any file is touched.
      if ( type != FileTransferType.Put && type != FileTransferType.Get 
        && type != FileTransferType.Delete )
      {
        return false;
      }

      if (System.IO.File.Exists(script_file_name))
      {
        System.IO.File.Delete(script_file_name);
      }

      //スクリプトファイル内容作成
      StringBuilder sb = new StringBuilder();
      // After open, the ftp client takes the next two lines as the user name and the password, so
      // their order matters. The blank lines are sent as empty input.
      sb.AppendLine(string.Format("open {0}", this.FtpServer));
      sb.AppendLine(string.Format("{0}", this.FtpUser));
      sb.AppendLine(string.Format("{0}", this.FtpPassword));
      sb.AppendLine("");
      // lcd and cd set the local and remote folders, so the later commands can use bare file
      // names.
      sb.AppendLine(string.Format("lcd {0}", this.LocalPath));
      sb.AppendLine(string.Format("cd {0}", this.RemotePath));
      sb.AppendLine("");

      string cmd = string.Empty;

      if ( type == FileTransferType.Put )
      {
        cmd = "put";
      }
      else if( type == FileTransferType.Get )
      {
        cmd = "get";
      }
      else if( type == FileTransferType.Delete )
      {
        cmd = "delete";
      }
      else
      {
        return false;
      }

      //開始ファイル
      if ( type != FileTransferType.Delete && this.FirstFile != string.Empty )
      {
        sb.AppendLine(string.Format("{0} {1}", cmd, this.FirstFile));
      }

      //標準ファイル
      foreach (string file in Files)
      {
        sb.AppendLine(string.Format("{0} {1}", cmd, file));
      }

      //最終ファイル
      if (type != FileTransferType.Delete && this.LastFile != string.Empty)
      {
        sb.AppendLine(string.Format("{0} {1}", cmd, this.LastFile));
      }

      sb.AppendLine("");
      // bye closes the session so that the ftp process exits and the .cmd file can finish.
      sb.AppendLine("bye");

      return this.OutputFile(script_file_name, sb.ToString());
    }
  }
}
