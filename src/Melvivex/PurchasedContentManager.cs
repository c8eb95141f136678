/*
 * Keeps one shared list of purchased (level, unit number) pairs and fills it either from a
 * comma-separated local file or from a server response. Update clears the list and MaxUnitNo, gets
 * the "QS" host from MelvivexClientManager, fetches the purchase list through ServerInterface, and
 * parses the reply line by line. Both parsers go through Add, which drops repeated pairs, so
 * Exists can answer whether a pair was recorded.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Melvivex
{
    public class PurchasedContentManager
    {
        protected static PurchasedContentManager _instance;
        /// <summary>
        /// Created on first read. The constructor is protected, so other classes reach the manager
        /// only through this property.
        /// </summary>
        public static PurchasedContentManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PurchasedContentManager();
                }
                return _instance;
            }
        }

        protected List<PurchasedContent> _contents;
        /// <summary>
        /// Created on first access, so callers never get null. It holds no repeated pairs as long
        /// as entries arrive through Add.
        /// </summary>
        public List<PurchasedContent> Contents
        {
            get
            {
                if (_contents == null)
                {
                    _contents = new List<PurchasedContent>();
                }
                return _contents;
            }
        }

        protected PurchasedContentManager()
        {
        }

        /// <summary>
        /// Linear scan that stops at the first match; an empty list gives false.
        /// </summary>
        public bool Exists(int level, int unit_no)
        {
            bool exists = false;

            foreach (PurchasedContent content in this.Contents)
            {
                if (content.Level == level && content.UnitNo == unit_no)
                {
                    exists = true;
                    break;
                }
            }

            return exists;
        }

        /// <summary>
        /// A pair that is already present is skipped. The result is true in every case, so a caller
        /// can't tell whether anything was added.
        /// </summary>
        public bool Add(int level, int unit_no)
        {
            if (Exists(level, unit_no) == false)
            {
                PurchasedContent content = new PurchasedContent(level, unit_no);
                this.Contents.Add(content);
            }

            return true;
        }

        /// <summary>
        /// The request starts by clearing the list, so a failed refresh leaves Contents empty and
        /// MaxUnitNo at 0 instead of keeping the earlier data.
        /// </summary>
        public bool Update(string user_id)
        {
            return RequestPurchasedInfo(user_id);
        }

        /// <summary>
        /// Each line is read as "level,unit". A missing file gives false before anything is added.
        /// Any exception is logged and also gives false, but pairs added before the failure stay in
        /// the list.
        /// </summary>
        protected bool LoadContents(string path)
        {
            try
            {
                if (File.Exists(path) == false)
                {
                    return false;
                }

                string json = string.Empty;

                using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
                {
                    json = reader.ReadToEnd();
                    reader.Close();
                }

                // HTML breaks and carriage returns are removed so that splitting on '\n' alone
                // gives clean columns, whether the file uses CRLF or LF line endings.
                json = json.Replace("<br />", "");
                json = json.Replace("<br/>", "");
                json = json.Replace("\r", "");
                string[] lines = json.Split('\n');
                foreach (string line in lines)
                {
                    // Both values start at -1, so a missing or unreadable column fails the check
                    // below. For example, "3,12" adds (3,12), while "3,x" or a blank line adds
                    // nothing. Columns after the second are ignored.
                    int temp = -1;
                    int[] values = new int[] { -1, -1 };
                    string[] columns = line.Split(',');
                    if (0 < columns.Length)
                    {
                        if (int.TryParse(columns[0], out temp))
                        {
                            values[0] = temp;
                        }
                    }
                    if (1 < columns.Length)
                    {
                        if (int.TryParse(columns[1], out temp))
                        {
                            values[1] = temp;
                        }
                    }

                    if (0 <= values[0] && 0 <= values[1])
                    {
                        Add(values[0], values[1]);
                    }
                }
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("LoadContents", ex, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Highest unit number from the last server reply. It is reset to 0 at the start of each
        /// request and only raised while parsing.
        /// </summary>
        int _max_unit_no;
        public int MaxUnitNo
        {
            get
            {
                return _max_unit_no;
            }
            protected set
            {
                _max_unit_no = value;
            }
        }

        protected bool RequestPurchasedInfo(string user_id)
        {
            string client_id = MelvivexClientManager.Instance.ClientId;

            // Cleared before the host check, so every early return below leaves an empty list.
            this.Contents.Clear();
            this.MaxUnitNo = 0;

            string qs_host = MelvivexClientManager.Instance.GetClientServerInfoHost("QS");
            // Without a configured host no request is sent.
            if (qs_host == string.Empty)
            {
                Program.InfoLog("DownloadLocalSettings", "ホストが設定されていません");
                return false;
            }

            string php = string.Empty;
            php = string.Format("http://{0}/content_manage/{1}", qs_host, "get_purchaced_list.php");

            string buffer = string.Empty;
            if (Melvivex.ServerInterface.Instance.GetPurchacedList(php, client_id, user_id, ref buffer) == false)
            {
                Program.ErrorLog("RequestPurchasedInfo", "レスポンスNG({0})", buffer);
                return false;
            }

            buffer = buffer.Replace("<br />", "");
            buffer = buffer.Replace("<br/>", "");
            int line_no = 0;
            string current_line = string.Empty;
            string[] lines = buffer.Split('\n');

            // 応答識別
            if (lines[line_no].ToUpper() != "OK")
            {
                Program.ErrorLog("RequestPurchasedInfo", "データNG({0})", buffer);
                return false;
            }
            line_no++;

            // Stays -1 when the second line is missing or not a number, so such a reply is handled
            // the same as a count of zero and logged as having no data.
            int data_count = -1;
            current_line = string.Empty;
            if (2 <= lines.Length)
            {
                int temp = 0;
                if (int.TryParse(lines[line_no], out temp) == true)
                {
                    data_count = temp;
                }
            }
            line_no++;

            if (data_count <= 0)
            {
                Program.ErrorLog("RequestPurchasedInfo", "データなし({0})", buffer);
                return false;
            }

            // Reads exactly data_count rows starting at the third line; any lines after them are
            // ignored.
            for (int i = line_no; i < (line_no + data_count); i++)
            {
                int temp = 0;
                int level = -1;
                int unit_no = -1;
                string[] data_columns = lines[i].Split(',');
                if (2 <= data_columns.Length)
                {
                    if (int.TryParse(data_columns[0], out temp) == true)
                    {
                        level = temp;
                    }
                    if (int.TryParse(data_columns[1], out temp) == true)
                    {
                        unit_no = temp;
                    }

                    // Rows with fewer than two columns, or with a negative or unreadable value,
                    // are skipped. The loop still counts them toward data_count.
                    if ((0 <= level) && (0 <= unit_no))
                    {
                        Add(level, unit_no);
                        if (this.MaxUnitNo < unit_no)
                        {
                            this.MaxUnitNo = unit_no;
                        }
                    }
                }
            }

            return true;
        }
    }
}
