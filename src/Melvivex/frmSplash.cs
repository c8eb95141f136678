/*
 * A borderless splash window that shows the School text over a background image and closes itself
 * when a timer fires after Wait milliseconds. ShowSplash builds it and shows it modally, so the
 * caller waits until it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melvivex {
	public partial class frmSplash : Form {
		private string _School = string.Empty;
		private int _Wait = 2000;

		public string School {
			get {
				return this._School;
			}
			set {
				SetSchool(value);
			}
		}
		public int Wait {
			get {
				return this._Wait;
			}
			set {
				this._Wait = value;
			}
		}
		public static frmSplash Form {
			get {
				return _form;
			}
		}
		private void SetSchool(string value) {
			this._School = value;
			this.lbSchool.Text = value;
		}
		public frmSplash() {
			InitializeComponent();
			MelvivexResource.AddForm(this);
			MelvivexResource.SetControlImageKey( this, null, "splash_back" );
			this.BackgroundImage = Resource.Manager.Instance.GetImage(this, null);
		}
		void FormSplash_Load(object sender, EventArgs e) {
			this.TopMost = true;
			// The window takes the size of the background image loaded in the constructor.
			this.ClientSize = new System.Drawing.Size(this.BackgroundImage.Width, this.BackgroundImage.Height);
			this.timerClose.Interval = this._Wait;
			this.timerClose.Start();
			// TopMost is set only briefly around the timer start and is then turned off.
			this.TopMost = false;
		}
		/// <summary>
		/// _form is never set back to null, so only the first ShowSplash call shows a window.
		/// </summary>
		static frmSplash _form = null;
		public static void ShowSplash(string title, int wait = 2000) {
			if (frmSplash._form == null) {
				frmSplash._form = new frmSplash();
				frmSplash._form.School = title;
				frmSplash._form.Wait = wait;
				frmSplash._form.ShowDialog();
			}
		}
		private void timerClose_Tick(object sender, EventArgs e) {
			this.timerClose.Stop();
			this.Close();
		}
	}
} 
