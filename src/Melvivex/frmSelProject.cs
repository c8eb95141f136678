/*
 * Asks whether to continue an earlier Scratch project, start a new one or go back, and returns
 * Yes, No or Cancel. ProjectInfo shows its text centred.
 */
using System;
using System.Windows.Forms;

namespace Melvivex {
	public partial class frmSelProject : Form {
		private string _ProjectInfo;
		public string ProjectInfo {
			get {
				return this._ProjectInfo;
			}
			set {
				SetProjectInfo(value);
			}
		}
		private void SetProjectInfo( string value ){
			this._ProjectInfo = value;
			this.lbProjectInfo.Text = this._ProjectInfo;

			// Centring uses the label's width, e.g. a client width of 320 and a label width of 280
			// give Left 20; a label wider than the form is pinned to 0.
			int x= this.ClientSize.Width - this.lbProjectInfo.Width;
			if( x<0 ){
				this.lbProjectInfo.Left= 0;
			}else{
				this.lbProjectInfo.Left = x/2;
			}
		}
		public frmSelProject() {
			InitializeComponent();
			MelvivexResource.AddForm(this);
		}
		void fmSelProject_Load(object sender, EventArgs e) {
			this.btLoad.Focus();
		}
		private void btQuit_Click(object sender, EventArgs e) {
			base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}
		private void btNew_Click(object sender, EventArgs e) {
			base.DialogResult = System.Windows.Forms.DialogResult.No;
		}
		private void btLoad_Click(object sender, EventArgs e) {
			base.DialogResult = System.Windows.Forms.DialogResult.Yes;
		}
	}
}
