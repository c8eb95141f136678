/*
 * Loads every file in one directory as a Bitmap into a shared table keyed by file name without
 * extension, and hands those bitmaps out by key or by form and control. Initialize must run first,
 * since AddImage resolves file names against RootPath. The form and control overloads of GetImage
 * ask ControlImage.Manager for an image key and look that key up here, so an unassigned control
 * path such as "Form1.button1" finds a file named "Form1.button1.png".
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Resource
{
    public class Manager
    {
        private static Manager _instance;
        public static Manager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Manager();
                }
                return _instance;
            }
        }


        private string _root_path = string.Empty;
        public string RootPath
        {
            get { return _root_path; }
            set { _root_path = value; }
        }

        /// <summary>
        /// Holds loaded images as objects; GetImage hands back only entries whose type is Bitmap.
        /// </summary>
        private Dictionary<string, object> _resources;
        public Dictionary<string, object> Resources
        {
            get
            {
                if(_resources==null)
                {
                    _resources = new Dictionary<string, object>();
                }
                return _resources;
            }
        }

        protected Manager()
        {
            Resources.Clear();
        }

        public bool Initialize( string root_path )
        {
            RootPath = root_path;
            // A missing directory throws instead of returning false, and the exception message
            // carries the path.
            if( !Directory.Exists(RootPath) )
            {
                throw new DirectoryNotFoundException(string.Format("ディレクトリが存在しません:{0}", RootPath));
            }
            Resources.Clear();
            DirectoryInfo di = new DirectoryInfo(RootPath);
            // Only files directly in RootPath are read. AddImage's result is ignored, so a file
            // that fails to load is logged and skipped while the rest still load.
            foreach (FileInfo f in di.GetFiles())
            {
                AddImage(f.Name,"");
            }
            return true;
        }

        public void Destroy()
        {
        }

        public void DebugOut()
        {
            Console.WriteLine("Resources");
            foreach( string key in Resources.Keys )
            {
                Console.WriteLine("key=\"{0}\",type=\"{1}\"", key, Resources[key].GetType().ToString() );
            }
        }

        public bool AddImage(string image_file, string name = "")
        {
            string path = Path.Combine(RootPath, image_file);
            try
            {
                FileInfo fi = new FileInfo(path);
                string key = string.Empty;
                if( name=="" )
                {
                    // Cuts the name at the first occurrence of its extension: "logo.png" becomes
                    // "logo".
                    key = fi.Name.Remove(fi.Name.IndexOf(fi.Extension));
                }
                else
                {
                    key = name;
                }
                
                // A duplicate key throws into the catch below, so the first image loaded under a
                // key is kept and this call returns false.
                if ( Resources.ContainsKey(key))
                {
                    throw new Exception(string.Format("指定したキーはすでに登録済みです key={0}", key));
                }
                Resources.Add(key,new Bitmap(path) );
            }
            catch (Exception ex)
            {
                // Any failure, including a file that is not an image, is logged and reported as
                // false rather than thrown.
                Melvivex.Program.ExceptionLog("AddImage", ex, "");
                return false;
            }

            return true;
        }

        public Bitmap GetImage(string key)
        {
            Bitmap wkImage;
            string wkType;
            if(Resources.ContainsKey(key))
            {
                wkType = Resources[key].GetType().ToString();
                if( wkType != "System.Drawing.Bitmap")
                {//ビットマップでなければnullを返す
                    return null;
                }
                wkImage = (Bitmap)Resources[key];
                return wkImage;
            }

            // Missing keys also give null, so callers must check the result.
            return null;
        }
        
        public Bitmap GetImage(Form frm)
        {
            return GetImage(frm, null);
        }

        public Bitmap GetImage(Form frm, Control ctrl)
        {
            string key = ControlImage.Manager.Instance.GetImageKey(frm, ctrl);
            return GetImage(key);
        }

        public Bitmap GetImage(Form frm, Control ctrl, string sub_key)
        {
            string key = string.Empty;
            key = ControlImage.Manager.Instance.GetImageKey(frm, ctrl, sub_key );
            return GetImage(key);
        }
    }
}
