/*
 * Shows a fixed-size dialog where the user picks one of two extension types with radio buttons,
 * plus a check box exposed through ShowAgain. A caller constructs it, may call
 * InitializeLanguageSet to replace the built-in English texts, then shows it. The caller reads
 * DialogResult, which is OK from the OK button or Enter and Cancel from the Cancel button or
 * Escape, then reads PbxType and ShowAgain.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace software_ippt {
	/// <summary>
	/// Dialog for selecting the IP extension type.
	/// </summary>
	public class ExtTypeSelection : System.Windows.Forms.Form
	{
		// Language controller for this GUI
		private CLangController mLangController;

		private System.Windows.Forms.GroupBox grpSelection;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.CheckBox chkHide;
		private System.Windows.Forms.Label lblMprTde;
		private System.Windows.Forms.RadioButton rdoIpExt;
		private System.Windows.Forms.RadioButton rdoTdeMpr;
		private System.Windows.Forms.Label lblIpExt;
		private System.ComponentModel.Container components = null;

		public ExtTypeSelection() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// A null controller leaves the designer's English texts and mLangController unchanged;
		/// otherwise every caption, including the title, is replaced by main_gui entries.
		/// </summary>
		public void InitializeLanguageSet(CLangController in_lc) {
		
			// Check for NULL pointer
			if ( in_lc == null )
				return ;

			// Initialize language controller for this GUI
			mLangController = in_lc;

			// Update language settings
			this.Text = in_lc.GetItem("main_gui","P6");
			lblMprTde.Text = in_lc.GetItem("main_gui","P1");
			rdoIpExt.Text = in_lc.GetItem("main_gui","P2");
			rdoTdeMpr.Text = in_lc.GetItem("main_gui","P3");
			lblIpExt.Text = in_lc.GetItem("main_gui","P4");
			chkHide.Text = in_lc.GetItem("main_gui","P5");
			btnOk.Text = in_lc.GetItem("main_gui","K1");
			btnCancel.Text = in_lc.GetItem("main_gui","K2");

		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.grpSelection = new System.Windows.Forms.GroupBox();
			this.lblMprTde = new System.Windows.Forms.Label();
			this.rdoIpExt = new System.Windows.Forms.RadioButton();
			this.rdoTdeMpr = new System.Windows.Forms.RadioButton();
			this.lblIpExt = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.chkHide = new System.Windows.Forms.CheckBox();
			this.grpSelection.SuspendLayout();
			this.SuspendLayout();

			// grpSelection

			this.grpSelection.Controls.AddRange( new System.Windows.Forms.Control[] {
																						this.lblMprTde,
																						this.rdoIpExt,
																						this.rdoTdeMpr,
																						this.lblIpExt
																					});
			this.grpSelection.Location = new System.Drawing.Point( 8, 4 );
			this.grpSelection.Name = "grpSelection";
			this.grpSelection.Size = new System.Drawing.Size( 370, 136 );
			this.grpSelection.TabIndex = 0;
			this.grpSelection.TabStop = false;

			// lblMprTde - tde가 설치된 PC에만 license 사용가능 하다라는 텍스트
			this.lblMprTde.Location = new System.Drawing.Point( 26, 42 );
			this.lblMprTde.Name = "lblMprTde";
			this.lblMprTde.Size = new System.Drawing.Size( 328, 23 );
			this.lblMprTde.TabIndex = 1;
			this.lblMprTde.Text = "(License is required in the KX-TDE)";

			// rdoIpExt - "IP Extension card installed in KX-TDA/KX-TDE" 라고 표시되는 버튼
			this.rdoIpExt.Location = new System.Drawing.Point( 10, 70 );
			this.rdoIpExt.Name = "rdoIpExt";
			this.rdoIpExt.Size = new System.Drawing.Size( 344, 26 );
			this.rdoIpExt.TabIndex = 2;
			this.rdoIpExt.Text = "IP Extension card installed in KX-TDA/KX-TDE";

			// rdoTdeMpr - "MPR card of KX-TDE" 라고 표시되는 버튼
			this.rdoTdeMpr.Checked = true;
			this.rdoTdeMpr.Location = new System.Drawing.Point( 10, 14 );
			this.rdoTdeMpr.Name = "rdoTdeMpr";
			this.rdoTdeMpr.Size = new System.Drawing.Size( 300, 24 );
			this.rdoTdeMpr.TabIndex = 0;
			this.rdoTdeMpr.TabStop = true;
			this.rdoTdeMpr.Text = "MPR card of KX-TDE";

			// lblIpExt - 이 PC에 license가 필요하다라는 텍스트
			this.lblIpExt.Location = new System.Drawing.Point( 26, 98 );
			this.lblIpExt.Name = "lblIpExt";
			this.lblIpExt.Size = new System.Drawing.Size( 328, 23 );
			this.lblIpExt.TabIndex = 3;
			this.lblIpExt.Text = "(License is required in this PC)";

			// btnOk
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point( 208, 174 );
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size( 80, 23 );
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "&OK";

			// btnCancel
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point( 296, 174 );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size( 80, 23 );
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";

			// chkHide
			this.chkHide.Location = new System.Drawing.Point( 8, 146 );
			this.chkHide.Name = "chkHide";
			this.chkHide.Size = new System.Drawing.Size( 372, 24 );
			this.chkHide.TabIndex = 1;
			this.chkHide.Text = "Do not show this again";

			//frm
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size( 388, 206 );
			this.ControlBox = false;
			this.Controls.AddRange( new System.Windows.Forms.Control[] {
																		   this.chkHide,
																		   this.btnCancel,
																		   this.btnOk,
																		   this.grpSelection
																	   } );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ExtTypeSelection";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "IP Extension Type Selection";
			this.grpSelection.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion

		//라디오 버튼 선택되었는지 확인 후 된  경우 0인지 1인지 값 return 해준다
		public int PbxType {
			// Returns 1 while rdoTdeMpr is checked, which it is by default, and 0 otherwise.
			get {
				return ( rdoTdeMpr.Checked == false )
						   ? 0
						   : 1;
			}
			// Only 1 selects rdoTdeMpr; 0 and any other value select rdoIpExt, so setting 7 then
			// reading gives 0. Both buttons share grpSelection, so checking one unchecks the
			// other.
			set {
				switch ( value ) {
					case 0:
						rdoIpExt.Checked = true;
						break;
					case 1:
						rdoTdeMpr.Checked = true;
						break;
					default:
						rdoIpExt.Checked = true;
						break;
				}
			}
		}
		/// <summary>
		/// The inverse of chkHide: ticking the box makes ShowAgain false, and setting ShowAgain
		/// true clears it.
		/// </summary>
		public bool ShowAgain {
			get {
				return !chkHide.Checked;
			}
			set {
				chkHide.Checked = !value;
			}
		}
	} //class
}
