/*
 * Loads the client settings file into one shared MelvivexClientManager. Read finds the file, with
 * a Home edition fallback to the program folder, then either decrypts it to a temporary .dec file
 * or reads it as plain XML, and checks the first client's id against the edition. On success it
 * fills ClientId, ClientName and the ServerInfo map keyed by server type, which the host lookups
 * and CheckValidClient then read. Until Read has succeeded, those lookups return null or empty
 * strings. DispXmlNode and DispXmlNodeInfo only write XML nodes to the console.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using Utility;

namespace Melvivex
{
    public class MelvivexClientManager
    {
        /// <summary>
        /// Shared object behind Instance, created on first access and then kept. The public
        /// constructor still allows separate objects that do not share this state.
        /// </summary>
        private static MelvivexClientManager _Instance;

        public static MelvivexClientManager Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new MelvivexClientManager();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Both names are reset to empty at the start of each Read and set again only after the id
        /// check passes, so a rejected file leaves them empty.
        /// </summary>
        private string _client_id = string.Empty;
        private string _client_name = string.Empty;
        /// <summary>
        /// Map from a server element's type attribute to its entry. It is created lazily by the
        /// ServerInfo property, so code in this class goes through that property rather than this
        /// field.
        /// </summary>
        protected Dictionary<string, ClientServerInfo> _server_info;

        public MelvivexClientManager()
        {
        }

        /// <summary>
        /// A node that is not text is cast to XmlElement, and its name, its quoted inner text when
        /// non-empty, and one line per attribute are written. A text node writes only its text.
        /// </summary>
        protected void DispXmlNodeInfo(XmlNode node )
        {
            if( node.NodeType != XmlNodeType.Text )
            {
                XmlElement elem = (XmlElement)node;
                Console.Write(elem.Name);
                if( elem.InnerText != string.Empty )
                    Console.WriteLine(" InnerText=\"{0}\"", elem.InnerText);
                else
                    Console.WriteLine("");
                foreach( XmlAttribute attr in elem.Attributes)
                {
                    Console.WriteLine("Attr[{0}]=\"{1}\"", attr.Name, attr.Value);
                }
            }
            else
            {
                Console.WriteLine(node.InnerText);
            }
        }

        /// <summary>
        /// Prints the node, then recurses into FirstChild only, so the output walks one chain of
        /// first children down to a leaf and never visits siblings. For &lt;a
        /// x="1"&gt;&lt;b&gt;t&lt;/b&gt;&lt;c/&gt;&lt;/a&gt; it prints a with its attribute, then
        /// b, then the text t, and c is never reached.
        /// </summary>
        protected void DispXmlNode(XmlNode node)
        {
            if(node.FirstChild != null)
            {
                DispXmlNodeInfo(node);
                DispXmlNode(node.FirstChild);
            }
            else
            {
                DispXmlNodeInfo(node);
            }
        }

        public string ClientId
        {
            get { return _client_id; }
            set { _client_id = value; }
        }

        public string ClientName
        {
            get { return _client_name; }
            set { _client_name = value; }
        }

        public Dictionary<string, ClientServerInfo> ServerInfo
        {
            get
            {
                if (_server_info == null)
                    _server_info = new Dictionary<string, ClientServerInfo>();
                return _server_info;
            }
        }

        /// <summary>
        /// Returns the entry for the given server type, or null when Read has not added that type.
        /// The key match is case-sensitive because the dictionary uses the default string comparer.
        /// </summary>
        public ClientServerInfo GetClientServerInfo(string type)
        {
            ClientServerInfo info = null;
            if (ServerInfo.ContainsKey(type))
                info = ServerInfo[type];
            return info;
        }

        /// <summary>
        /// Same lookup as GetClientServerInfo, but an unknown type yields an empty string instead
        /// of null, so a caller cannot tell a missing entry from an empty host attribute.
        /// </summary>
        public string GetClientServerInfoHost(string type)
        {
            string host = string.Empty;
            if( ServerInfo.ContainsKey(type))
                host = ServerInfo[type].Host;
            return host;
        }

        /// <summary>
        /// HostAdd stays empty unless a server element of that type carried a non-empty host_add
        /// attribute.
        /// </summary>
        public string GetClientServerInfoHostAdd(string type)
        {
            string host_add = string.Empty;
            if (ServerInfo.ContainsKey(type))
                host_add = ServerInfo[type].HostAdd;
            return host_add;
        }

        /// <summary>
        /// Returns the attribute value, or an empty string when the node is null, has no attributes
        /// or lacks the key, so Read treats a missing attribute like an empty one.
        /// </summary>
        private string GetXmlAttribute(XmlNode node, string attr_key)
        {
            string val = string.Empty;
            if (node == null) return val;
            if (node.Attributes.Count <= 0) return val;
            if (node.Attributes[attr_key] == null) return val;
            val = node.Attributes[attr_key].Value;
            return val;
        }

        /// <summary>
        /// Returns the node's InnerText, or an empty string for a null node.
        /// </summary>
        private string GetXmlInnerText(XmlNode node)
        {
            string val = string.Empty;
            if (node == null) return val;
            val = node.InnerText;
            return val;
        }

        /// <summary>
        /// Returns true only when the first client entry passes the edition check. A missing file,
        /// an empty client list and any exception are logged before false is returned, while a
        /// rejected id returns false without logging. Example: in the Home edition a first client
        /// id of "AB12" is rejected because it lacks "----".
        /// </summary>
        public bool Read(string file_path)
        {
            XmlDocument doc = null;
            try
            {
                // Clearing first means a failed Read never leaves data behind from an earlier
                // successful Read.
                this.ClientId = string.Empty;
                this.ClientName = string.Empty;
                this.ServerInfo.Clear();

                string use_file = file_path;

                // ファイルの存在チェック
                if (File.Exists(use_file) != true)
                {
                    // Only the Home edition retries with the same file name in the program's
                    // startup folder. Other editions stop when the given path does not exist.
                    if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
                    {
                        // ホーム版は実行ファイルと同一の場所にclient.encを検索する
                        FileInfo fileInfo = new FileInfo(use_file);
                        string target = Path.Combine(Application.StartupPath, fileInfo.Name);
                        if (File.Exists(target) != true)
                        {
                            Program.ErrorLog("MelvivexClientManager.Read", "ユーザー情報ファイルがありません。(File:\"{0}\")", target);
                            return false;
                        }
                        use_file = target;
                    }
                    else
                    {
                        Program.ErrorLog("MelvivexClientManager.Read", "顧客情報ファイルがありません。(File:\"{0}\")", use_file);
                        return false;
                    }

                    MemoryStream ms = new MemoryStream();
                    try
                    {
                        // The result of Decrypt is not checked, and any exception is only logged,
                        // so this branch always goes on to load the .dec file. If no such file was
                        // written, doc.Load throws and the outer catch returns false.
                        FileManager.Instance.Decrypt(use_file, "<client-file-key>");
                    }
                    catch (Exception ex)
                    {
                        Program.ExceptionLogDummy("Read", ex, "");
                    }

                    // The decrypted copy is looked for beside the source, with its extension
                    // replaced by .dec. For example, folder\client.enc gives folder\client.dec,
                    // and all three load branches rely on this name.
                    string file_path_body = Path.Combine(Path.GetDirectoryName(use_file), Path.GetFileNameWithoutExtension(use_file));
                    string decrypted_file = file_path_body + ".dec";
                    doc = new XmlDocument();
                    // A null XmlResolver stops the document from resolving external entities or
                    // DTDs while loading. The other two branches set it the same way.
                    doc.XmlResolver = null;
                    // The decrypted copy is deleted right after loading, even when loading fails.
                    try
                    {
                        doc.Load(decrypted_file);
                    }
                    finally
                    {
                        if (System.IO.File.Exists(decrypted_file) == true)
                            System.IO.File.Delete(decrypted_file);
                    }
                }
                else 
                {
                    // Any edition other than School takes the else branch below, which reads the
                    // file as it is without converting it.
                    if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.School)
                    {
                        // 暗号化されたclient.enc（職員用）から読み込む
                        FileInfo fileInfo = new FileInfo(use_file);
                        string file_path_body = Path.Combine(Path.GetDirectoryName(use_file), Path.GetFileNameWithoutExtension(use_file));
                        string decrypted_file = file_path_body + ".dec";
                        // A result of zero or less is treated as plain text. The file is converted
                        // in place: Encrypt writes client.enc in the same folder from a plain copy,
                        // which is deleted afterwards.
                        if (FileManager.Instance.IsBinaryFile(use_file) <= 0 )
                        {
                            // クリア形式の場合は暗号化ファイルに変換して使用する
                            string encrypted_file = Path.Combine(fileInfo.Directory.FullName, "client.enc");
                            // client.enc自身を暗号化するので、平文は別名に写してから暗号化する
                            string plain_file = file_path_body + ".xml";
                            // Overwrite is allowed, so any existing file with the plain copy's
                            // name is replaced.
                            System.IO.File.Copy(use_file, plain_file, true);
                            // The old client.enc is removed before Encrypt writes a new one. When
                            // use_file is itself client.enc, this deletes the original file, and
                            // that is why the copy above is made first.
                            if (System.IO.File.Exists(encrypted_file) == true)
                                System.IO.File.Delete(encrypted_file);
                            FileManager.Instance.Encrypt(plain_file, "<client-file-key>");
                            System.IO.File.Delete(plain_file);
                        }
                        doc = new XmlDocument();
                        doc.XmlResolver = null;
                        // When Decrypt returns false, the same file is loaded directly as plain
                        // XML instead of the .dec copy.
                        if (FileManager.Instance.Decrypt(use_file, "<client-file-key>"))
                        {
                            try
                            {
                                doc.Load(decrypted_file);
                            }
                            finally
                            {
                                if (System.IO.File.Exists(decrypted_file) == true)
                                    System.IO.File.Delete(decrypted_file);
                            }
                        }
                        else
                        {
                            doc.Load(use_file);
                        }
                    }
                    else
                    {
                        // 暗号化されたclient.enc（ホーム版）から読み込む
                        string file_path_body = Path.Combine(Path.GetDirectoryName(use_file), Path.GetFileNameWithoutExtension(use_file));
                        string decrypted_file = file_path_body + ".dec";
                        doc = new XmlDocument();
                        doc.XmlResolver = null;
                        if (FileManager.Instance.Decrypt(use_file, "<client-file-key>"))
                        {
                            try
                            {
                                doc.Load(decrypted_file);
                            }
                            finally
                            {
                                if (System.IO.File.Exists(decrypted_file) == true)
                                    System.IO.File.Delete(decrypted_file);
                            }
                        }
                        else
                        {
                            doc.Load(use_file);
                        }
                    }
                }

                XmlNodeList nodeList = null;
                // Only the first /clients/client element supplies the id and name. The server
                // query further down, however, matches server elements under every client element.
                nodeList = doc.SelectNodes("/clients/client");
                if (nodeList.Count <= 0)
                {
                    Program.ErrorLog("MelvivexClientManager.Read", "該当データがありません。(File:\"{0}\")", use_file);
                    return false;
                }
                string id = string.Empty;
                string name = string.Empty;

                int index = 0;
                id = GetXmlAttribute(nodeList.Item(index), "id");
                name = GetXmlAttribute(nodeList.Item(index), "name");

                // 不正IDを検知する
                if (MelvivexMain.Instance.Edition == MelvivexMain.MelvivexEdition.Home)
                {
                    // ホーム版ではマスターIDが設定されていなければ打ち切り
                    if (id.Contains("----") != true)
                        return false;
                }
                else
                {
                    // 塾版では、マスター内部の環境で実行した場合は対象外とする
                    if (id.Contains("----") == true)
                        return false;
                }
                // These are set only after the id check, so CheckValidClient stays false after a
                // rejected file.
                this.ClientId = id;
                this.ClientName = name;

                nodeList = doc.SelectNodes("/clients/client/server");

                foreach (System.Xml.XmlNode node in nodeList)
                {
                    // Missing attributes come back as empty strings, so a server element without a
                    // type attribute is stored under the key "".
                    string type = GetXmlAttribute(node, "type");
                    string host = GetXmlAttribute(node, "host");
                    string host_add = GetXmlAttribute(node, "host_add");
                    // A repeated type keeps a single entry. The later element's host overwrites
                    // the earlier one, but host_add is replaced only when the later value is
                    // non-empty. For example, QS host=a host_add=x followed by QS host=b gives
                    // Host b and HostAdd x.
                    if (ServerInfo.ContainsKey(type) == false)
                    {
                        ServerInfo.Add(type, new ClientServerInfo(type, host));
                    }
                    else
                    {
                        ServerInfo[type].Host = host;
                    }
                    if (host_add != string.Empty)
                        ServerInfo[type].HostAdd = host_add;
                }
                return true;
            }
            catch (XmlException xmlEx)
            {
                // A malformed document is logged apart from other errors such as file access
                // failures, and both cases end in the false return below.
                Program.ExceptionLog("MelvivexClientManager.Read", xmlEx, "");
            }
            catch (Exception ex)
            {
                Program.ExceptionLog("MelvivexClientManager.Read", ex, "");
            }
            return false;
        }

        /// <summary>
        /// True when both ClientId and ClientName are non-empty. A successful Read whose client
        /// element lacks a name attribute still gives false here.
        /// </summary>
        public bool CheckValidClient()
        {
            if (ClientId == string.Empty) return false;
            if (ClientName == string.Empty) return false;
            return true;
        }

        /// <summary>
        /// One entry per server type. HostAdd starts empty and is set by Read only from a non-empty
        /// host_add attribute.
        /// </summary>
        public class ClientServerInfo
        {
            public string Type { get; set; }
            public string Host { get; set; }
            public string HostAdd { get; set; }
            public ClientServerInfo(string type, string host)
            {
                this.Type = type;
                this.Host = host;
                this.HostAdd = string.Empty;
            }
        }
    }
}
