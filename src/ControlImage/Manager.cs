/*
 * Keeps one shared table that maps control paths, built from form and control names such as
 * "Form1.button1", to image keys, so a caller can ask which image a form, control or named
 * sub-part should show. AddFormControls enters the form under its own name and each of its direct
 * child controls with an empty image key, and the SetControlImage methods then fill in keys.
 * GetImageKey falls back to the path itself when no key is stored, so an unassigned control
 * resolves to an image named after its path.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ControlImage
{
    public class Manager
    {

        /// <summary>
        /// Created on first access through Instance; the constructor is protected, so this shared
        /// instance is the normal way in.
        /// </summary>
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

        private Dictionary<string, string> _controls;
        /// <summary>
        /// Keyed by control path; values are image keys, or the form name for a form's own entry.
        /// Created lazily on first read.
        /// </summary>
        public Dictionary<string, string> Controls 
        {
            get 
            {
                if(_controls==null)
                {
                    _controls = new Dictionary<string, string>();
                }
                return _controls; 
            }
        }

        protected Manager()
        {

        }

        public bool Initialize()
        {
            return true;
        }

        public void Destroy()
        {

        }

        public void DebugOut()
        {
            foreach (string key in Controls.Keys)
            {
                Console.WriteLine("{0}-\"{1}\"", key, Controls[key]);
            }
        }

        public bool ContailsControl(Form frm, Control ctrl)
        {
            string ctrl_path;
            ctrl_path = GenerateControlPath(frm, ctrl);
            return Controls.ContainsKey(ctrl_path);
        }

        public void AddFormControls(Form frm)
        {
            // A form already entered is left as is, so calling this again does not re-add its
            // controls.
            if (ContailsControl(frm, null))
            {
                 return;
            }
            Controls.Add(GenerateControlPath(frm, null), frm.Name);

            // Only the form's direct children are walked; controls nested inside panels or group
            // boxes are not entered here.
            foreach (Control c in frm.Controls)
            {
                AddControls(frm, c, "");
            }
        }

        public bool AddControls(Form frm, Control ctrl, string image_key)
        {
            string ctrl_path;
            ctrl_path = GenerateControlPath(frm, ctrl);

            if (Controls.ContainsKey( ctrl_path ) )
            {//登録済みだった場合
                return false;
            }

            Controls.Add(ctrl_path, image_key);
            return true;
        }

        public void SetControlImageKey(Form frm, Control ctrl, string image_key)
        {
            string ctrl_path;
            ctrl_path = GenerateControlPath(frm, ctrl);
            SetControlImageKey(ctrl_path, image_key);
        }

        public void SetControlImageSubKey(Form frm, Control ctrl, string sub_key, string image_key )
        {
            string ctrl_path;
            ctrl_path = GenerateControlPath(frm, ctrl);
            // A sub-key adds one more dot segment, e.g. "Form1.button1" with "hover" gives
            // "Form1.button1.hover".
            ctrl_path = string.Format("{0}.{1}", ctrl_path, sub_key);
            SetControlImageKeyForSub(ctrl_path, image_key);
        }

        /// <summary>
        /// Unlike SetControlImageKey(string, string), this adds the entry when missing, since
        /// AddFormControls never enters sub-key paths.
        /// </summary>
        public void SetControlImageKeyForSub(string key,string image_key)
        {
            if( !Controls.ContainsKey( key ))
            {
                Controls.Add(key, image_key);
                return;
            }
            Controls[key] = image_key;
        }

        public void SetControlImageKey(string key, string image_key)
        {
            // Paths not yet registered are ignored, so a key set before AddFormControls runs for
            // that form is dropped.
            if (!Controls.ContainsKey(key))
            {
                return;
            }
            Controls[key] = image_key;
        }

        public string GetImageKey(Form frm, Control ctrl)
        {
            string ctrl_path;
            ctrl_path = GenerateControlPath(frm, ctrl);

            string image_key = GetImageKey(ctrl_path);
            // An empty or missing entry falls back to the path: a control added by AddFormControls
            // with no key set yields "Form1.button1".
            if (image_key == string.Empty)
            {
                return ctrl_path;
            }
            return image_key;
        }

        public string GetImageKey(Form frm, Control ctrl, string sub_key)
        {
            string ctrl_path;
            ctrl_path = GenerateControlPath(frm, ctrl);
            ctrl_path = string.Format("{0}.{1}", ctrl_path, sub_key);

            string image_key = GetImageKey(ctrl_path);
            if (image_key == string.Empty)
            {
                return ctrl_path;
            }
            return image_key;
        }

        public string GetImageKey(string key)
        {
            if (Controls.ContainsKey(key))
            {
                return Controls[key];
            }
            return string.Empty;
        }
        public static string GenerateControlPath(Form frm, Control ctrl)
        {
            // Either name alone is used when the other argument is null.
            if( frm!=null && ctrl!=null )
            {
                return string.Format("{0}.{1}", frm.Name, ctrl.Name);
            }
            else if( frm ==null && ctrl!=null)
            {
                return string.Format("{0}", ctrl.Name);
            }
            else if (frm != null && ctrl == null)
            {
                return string.Format("{0}", frm.Name);
            }
            return string.Empty;
        }
    }
}
