/*
 * Shows a modal dialog that takes the clipboard's text as a telephone number, lets the user pick
 * one of three prefixes or none, and on Dial leaves the combined dialable string in the public
 * mDestNum label. Hidden labels carry the prefix choice and the three prefix numbers from one Dial
 * to the next Load, so these settings last only as long as this form instance. Every text or
 * option change runs process_textboxes, which enables Dial only when the number and the selected
 * prefix have acceptable lengths. Prefix boxes drop any character other than digits, * and # as it
 * is entered.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace software_ippt
{
	/// <summary>
	/// Summary description for PasteDial.
	/// </summary>
	public partial class PasteDial : System.Windows.Forms.Form
	{
		private int mFeatureBits;
		private CLangController mLangController;
		private System.Windows.Forms.Button cmdDial;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.GroupBox grpPrefix;
		private System.Windows.Forms.GroupBox grpPhoneNum;
		private System.Windows.Forms.TextBox txtPhoneNum;
		private System.Windows.Forms.RadioButton optPrefixType1;
		private System.Windows.Forms.RadioButton optPrefixType2;
		private System.Windows.Forms.RadioButton optPrefixType3;
		private System.Windows.Forms.RadioButton optPrefixType4;
		private System.Windows.Forms.TextBox txtPrefixNum1;
		private System.Windows.Forms.TextBox txtPrefixNum2;
		private System.Windows.Forms.TextBox txtPrefixNum3;
		/// <summary>
		/// Holds "1", "2" or "3" for the prefix option chosen at the last Dial, or "4" for none.
		/// Load selects option 4 for any other value, including the initial empty text.
		/// </summary>
		private System.Windows.Forms.Label mPrefixType;
		private System.Windows.Forms.Label mPrevPrefixNum1;
		private System.Windows.Forms.Label mPrefixNum1;
		private System.Windows.Forms.Label mPrevPrefixNum2;
		private System.Windows.Forms.Label mPrefixNum2;
		private System.Windows.Forms.Label mPrevPrefixNum3;
		private System.Windows.Forms.Label mPrefixNum3;
		/// <summary>
		/// Public so the caller can read the dial string after the dialog returns OK. Like the
		/// other hidden labels, it is never shown.
		/// </summary>
		public System.Windows.Forms.Label mDestNum;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public PasteDial()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			mLangController = null;
		}

		public void InitializeLanguageSet(CLangController in_lc)
		{
			// With a null controller, the designer's English captions stay in place.
			if(null!=in_lc)
			{
				mLangController = in_lc;
				this.Text                  = in_lc.GetItem("main_gui", "F1");
				this.grpPrefix.Text        = in_lc.GetItem("main_gui", "F2");
				this.grpPhoneNum.Text      = in_lc.GetItem("main_gui", "F3");
				this.optPrefixType4.Text   = in_lc.GetItem("main_gui", "F4");
				this.cmdDial.Text          = in_lc.GetItem("main_gui", "K9");
				this.cmdCancel.Text        = in_lc.GetItem("main_gui", "K2");
			}
		}

		public void SetFeatures(int in_bits)
		{
			mFeatureBits = (in_bits);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.cmdDial = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.grpPrefix = new System.Windows.Forms.GroupBox();
            this.txtPrefixNum3 = new System.Windows.Forms.TextBox();
            this.txtPrefixNum2 = new System.Windows.Forms.TextBox();
            this.txtPrefixNum1 = new System.Windows.Forms.TextBox();
            this.optPrefixType4 = new System.Windows.Forms.RadioButton();
            this.optPrefixType3 = new System.Windows.Forms.RadioButton();
            this.optPrefixType2 = new System.Windows.Forms.RadioButton();
            this.optPrefixType1 = new System.Windows.Forms.RadioButton();
            this.grpPhoneNum = new System.Windows.Forms.GroupBox();
            this.txtPhoneNum = new System.Windows.Forms.TextBox();
            this.mPrefixType = new System.Windows.Forms.Label();
            this.mPrevPrefixNum1 = new System.Windows.Forms.Label();
            this.mPrefixNum1 = new System.Windows.Forms.Label();
            this.mDestNum = new System.Windows.Forms.Label();
            this.mPrevPrefixNum2 = new System.Windows.Forms.Label();
            this.mPrevPrefixNum3 = new System.Windows.Forms.Label();
            this.mPrefixNum2 = new System.Windows.Forms.Label();
            this.mPrefixNum3 = new System.Windows.Forms.Label();
            this.grpPrefix.SuspendLayout();
            this.grpPhoneNum.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdDial
            // 
            this.cmdDial.Location = new System.Drawing.Point(84, 201);
            this.cmdDial.Name = "cmdDial";
            this.cmdDial.Size = new System.Drawing.Size(100, 26);
            this.cmdDial.TabIndex = 2;
            this.cmdDial.Text = "Dial";
            this.cmdDial.Click += new System.EventHandler(this.cmdDial_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(204, 201);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(100, 26);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Cancel";
            // 
            // grpPrefix
            // 
            this.grpPrefix.Controls.Add(this.txtPrefixNum3);
            this.grpPrefix.Controls.Add(this.txtPrefixNum2);
            this.grpPrefix.Controls.Add(this.txtPrefixNum1);
            this.grpPrefix.Controls.Add(this.optPrefixType4);
            this.grpPrefix.Controls.Add(this.optPrefixType3);
            this.grpPrefix.Controls.Add(this.optPrefixType2);
            this.grpPrefix.Controls.Add(this.optPrefixType1);
            this.grpPrefix.Location = new System.Drawing.Point(7, 9);
            this.grpPrefix.Name = "grpPrefix";
            this.grpPrefix.Size = new System.Drawing.Size(375, 102);
            this.grpPrefix.TabIndex = 0;
            this.grpPrefix.TabStop = false;
            this.grpPrefix.Text = "Prefixed number (Max. 8 digits)";
            // 
            // txtPrefixNum3
            // 
            this.txtPrefixNum3.Location = new System.Drawing.Point(238, 28);
            this.txtPrefixNum3.MaxLength = 8;
            this.txtPrefixNum3.Name = "txtPrefixNum3";
            this.txtPrefixNum3.Size = new System.Drawing.Size(120, 22);
            this.txtPrefixNum3.TabIndex = 5;
            this.txtPrefixNum3.Text = "";
            this.txtPrefixNum3.TextChanged += new System.EventHandler(this.txtPrefixNum_TextChanged);
            // 
            // txtPrefixNum2
            // 
            this.txtPrefixNum2.Location = new System.Drawing.Point(43, 65);
            this.txtPrefixNum2.MaxLength = 8;
            this.txtPrefixNum2.Name = "txtPrefixNum2";
            this.txtPrefixNum2.Size = new System.Drawing.Size(120, 22);
            this.txtPrefixNum2.TabIndex = 3;
            this.txtPrefixNum2.Text = "";
            this.txtPrefixNum2.TextChanged += new System.EventHandler(this.txtPrefixNum_TextChanged);
            // 
            // txtPrefixNum1
            // 
            this.txtPrefixNum1.Location = new System.Drawing.Point(43, 28);
            this.txtPrefixNum1.MaxLength = 8;
            this.txtPrefixNum1.Name = "txtPrefixNum1";
            this.txtPrefixNum1.Size = new System.Drawing.Size(120, 22);
            this.txtPrefixNum1.TabIndex = 1;
            this.txtPrefixNum1.Text = "";
            this.txtPrefixNum1.TextChanged += new System.EventHandler(this.txtPrefixNum_TextChanged);
            // 
            // optPrefixType4
            // 
            this.optPrefixType4.Location = new System.Drawing.Point(209, 65);
            this.optPrefixType4.Name = "optPrefixType4";
            this.optPrefixType4.Size = new System.Drawing.Size(155, 23);
            this.optPrefixType4.TabIndex = 6;
            this.optPrefixType4.Text = "None";
            this.optPrefixType4.CheckedChanged += new System.EventHandler(this.optPrefix_CheckedChanged);
            // 
            // optPrefixType3
            // 
            this.optPrefixType3.Location = new System.Drawing.Point(209, 28);
            this.optPrefixType3.Name = "optPrefixType3";
            this.optPrefixType3.Size = new System.Drawing.Size(24, 23);
            this.optPrefixType3.TabIndex = 4;
            this.optPrefixType3.CheckedChanged += new System.EventHandler(this.optPrefix_CheckedChanged);
            // 
            // optPrefixType2
            // 
            this.optPrefixType2.Location = new System.Drawing.Point(14, 65);
            this.optPrefixType2.Name = "optPrefixType2";
            this.optPrefixType2.Size = new System.Drawing.Size(24, 23);
            this.optPrefixType2.TabIndex = 2;
            this.optPrefixType2.CheckedChanged += new System.EventHandler(this.optPrefix_CheckedChanged);
            // 
            // optPrefixType1
            // 
            this.optPrefixType1.Location = new System.Drawing.Point(14, 28);
            this.optPrefixType1.Name = "optPrefixType1";
            this.optPrefixType1.Size = new System.Drawing.Size(24, 23);
            this.optPrefixType1.TabIndex = 0;
            this.optPrefixType1.CheckedChanged += new System.EventHandler(this.optPrefix_CheckedChanged);
            // 
            // grpPhoneNum
            // 
            this.grpPhoneNum.Controls.Add(this.txtPhoneNum);
            this.grpPhoneNum.Location = new System.Drawing.Point(7, 129);
            this.grpPhoneNum.Name = "grpPhoneNum";
            this.grpPhoneNum.Size = new System.Drawing.Size(375, 65);
            this.grpPhoneNum.TabIndex = 1;
            this.grpPhoneNum.TabStop = false;
            this.grpPhoneNum.Text = "Telephone number (Max. 32 digits)";
            // 
            // txtPhoneNum
            // 
            this.txtPhoneNum.Location = new System.Drawing.Point(10, 28);
            this.txtPhoneNum.MaxLength = 32;
            this.txtPhoneNum.Name = "txtPhoneNum";
            this.txtPhoneNum.Size = new System.Drawing.Size(352, 22);
            this.txtPhoneNum.TabIndex = 0;
            this.txtPhoneNum.Text = "";
            this.txtPhoneNum.TextChanged += new System.EventHandler(this.txtPhoneNum_TextChanged);
            // 
            // mPrefixType
            // 
            this.mPrefixType.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mPrefixType.Location = new System.Drawing.Point(432, 18);
            this.mPrefixType.Name = "mPrefixType";
            this.mPrefixType.Size = new System.Drawing.Size(120, 27);
            this.mPrefixType.TabIndex = 4;
            this.mPrefixType.Visible = false;
            // 
            // mPrevPrefixNum1
            // 
            this.mPrevPrefixNum1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mPrevPrefixNum1.Location = new System.Drawing.Point(432, 65);
            this.mPrevPrefixNum1.Name = "mPrevPrefixNum1";
            this.mPrevPrefixNum1.Size = new System.Drawing.Size(120, 26);
            this.mPrevPrefixNum1.TabIndex = 5;
            this.mPrevPrefixNum1.Visible = false;
            // 
            // mPrefixNum1
            // 
            this.mPrefixNum1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mPrefixNum1.Location = new System.Drawing.Point(557, 65);
            this.mPrefixNum1.Name = "mPrefixNum1";
            this.mPrefixNum1.Size = new System.Drawing.Size(120, 26);
            this.mPrefixNum1.TabIndex = 6;
            this.mPrefixNum1.Visible = false;
            // 
            // mDestNum
            // 
            this.mDestNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mDestNum.Location = new System.Drawing.Point(432, 185);
            this.mDestNum.Name = "mDestNum";
            this.mDestNum.Size = new System.Drawing.Size(120, 26);
            this.mDestNum.TabIndex = 7;
            this.mDestNum.Visible = false;
            // 
            // mPrevPrefixNum2
            // 
            this.mPrevPrefixNum2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mPrevPrefixNum2.Location = new System.Drawing.Point(432, 102);
            this.mPrevPrefixNum2.Name = "mPrevPrefixNum2";
            this.mPrevPrefixNum2.Size = new System.Drawing.Size(120, 26);
            this.mPrevPrefixNum2.TabIndex = 8;
            this.mPrevPrefixNum2.Visible = false;
            // 
            // mPrevPrefixNum3
            // 
            this.mPrevPrefixNum3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mPrevPrefixNum3.Location = new System.Drawing.Point(432, 138);
            this.mPrevPrefixNum3.Name = "mPrevPrefixNum3";
            this.mPrevPrefixNum3.Size = new System.Drawing.Size(120, 27);
            this.mPrevPrefixNum3.TabIndex = 9;
            this.mPrevPrefixNum3.Visible = false;
            // 
            // mPrefixNum2
            // 
            this.mPrefixNum2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mPrefixNum2.Location = new System.Drawing.Point(557, 102);
            this.mPrefixNum2.Name = "mPrefixNum2";
            this.mPrefixNum2.Size = new System.Drawing.Size(120, 26);
            this.mPrefixNum2.TabIndex = 10;
            this.mPrefixNum2.Visible = false;
            // 
            // mPrefixNum3
            // 
            this.mPrefixNum3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mPrefixNum3.Location = new System.Drawing.Point(557, 138);
            this.mPrefixNum3.Name = "mPrefixNum3";
            this.mPrefixNum3.Size = new System.Drawing.Size(120, 27);
            this.mPrefixNum3.TabIndex = 11;
            this.mPrefixNum3.Visible = false;
            // 
            // PasteDial
            // 
            this.AcceptButton = this.cmdDial;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(388, 235);
            this.Controls.Add(this.mPrefixNum3);
            this.Controls.Add(this.mPrefixNum2);
            this.Controls.Add(this.mPrevPrefixNum3);
            this.Controls.Add(this.mPrevPrefixNum2);
            this.Controls.Add(this.mDestNum);
            this.Controls.Add(this.mPrefixNum1);
            this.Controls.Add(this.mPrevPrefixNum1);
            this.Controls.Add(this.mPrefixType);
            this.Controls.Add(this.grpPrefix);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdDial);
            this.Controls.Add(this.grpPhoneNum);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasteDial";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dial";
            this.Load += new System.EventHandler(this.PasteDial_Load);
            this.grpPrefix.ResumeLayout(false);
            this.grpPhoneNum.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void InitializeMyComponent()
		{
		}

		private void process_textboxes()
		{
			bool check = true;
			bool enabled = true;
			// MaxLength only limits typing, so clipboard text set in Load can exceed 32
			// characters. This check then keeps Dial disabled, as it does for an empty number.
			if( 0<txtPhoneNum.Text.Length && 32>=txtPhoneNum.Text.Length )
			{
			}
			else
			{
				enabled = false;
			}
			// Only the selected option's prefix box is held to the 1 to 8 length. With option 4,
			// no prefix is required.
			if(check==optPrefixType1.Checked)
			{
				if( 0<txtPrefixNum1.Text.Length && 8>=txtPrefixNum1.Text.Length )
				{
				}
				else
				{
					enabled = false;
				}
			}
			if(check==optPrefixType2.Checked)
			{
				if( 0<txtPrefixNum2.Text.Length && 8>=txtPrefixNum2.Text.Length )
				{
				}
				else
				{
					enabled = false;
				}
			}
			if(check==optPrefixType3.Checked)
			{
				if( 0<txtPrefixNum3.Text.Length && 8>=txtPrefixNum3.Text.Length )
				{
				}
				else
				{
					enabled = false;
				}
			}
			this.cmdDial.Enabled = enabled;
		}

		private void optPrefix_CheckedChanged(object sender, System.EventArgs e)
		{
			bool check = true;
			// All boxes are disabled first because this handler fires both for the button being
			// cleared and for the one being set. Option 4 leaves all three disabled.
			this.txtPrefixNum1.Enabled = false;
			this.txtPrefixNum2.Enabled = false;
			this.txtPrefixNum3.Enabled = false;
			if(check==optPrefixType1.Checked)
			{
				this.txtPrefixNum1.Enabled = true;
			}
			else if(check==optPrefixType2.Checked)
			{
				this.txtPrefixNum2.Enabled = true;
			}
			else if(check==optPrefixType3.Checked)
			{
				this.txtPrefixNum3.Enabled = true;
			}
			process_textboxes();
		}

		private void txtPhoneNum_TextChanged(object sender, System.EventArgs e)
		{
			process_textboxes();
		}

		private void txtPrefixNum_TextChanged(object sender, System.EventArgs e)
		{
			bool check = true;
			int pos2 = -1;
			int pos1 = 0;
			int pos3 = 0;
			if(check==optPrefixType1.Checked)
			{
				pos1 = validate_string( txtPrefixNum1.Text );
				if (pos1 != (-1))
				{
					// Setting Text raises TextChanged again, so this handler re-enters and drops
					// one bad character per pass. For example, pasting "12a3#b" ends as "123#".
					// The caret goes back to where the character was removed.
					txtPrefixNum1.Text = (txtPrefixNum1.Text.Remove( pos1, 1 ));
					txtPrefixNum1.SelectionStart = pos1;
					txtPrefixNum1.SelectionLength = 0;
				}
			}
			else if (check==optPrefixType2.Checked)
			{
				pos3 = validate_string( txtPrefixNum2.Text );
				if (pos3 != (-1))
				{
					txtPrefixNum2.Text = (txtPrefixNum2.Text.Remove( pos3, 1 ));
					txtPrefixNum2.SelectionStart = pos3;
					txtPrefixNum2.SelectionLength = 0;
				}
			}
			else if (check==optPrefixType3.Checked)
			{
				pos2 = validate_string( txtPrefixNum3.Text );
				if (pos2 != (-1))
				{
					txtPrefixNum3.Text = (txtPrefixNum3.Text.Remove( pos2, 1 ));
					txtPrefixNum3.SelectionStart = pos2;
					txtPrefixNum3.SelectionLength = 0;
				}
			}
			process_textboxes();
		}

		/// <summary>
		/// Index of the first character that is not 0-9, * or #; -1 when there is none.
		/// </summary>
		private int validate_string(string in_text)
		{
			for (int i = 0; i < in_text.Length; i++)
			{
				if ("0123456789*#".IndexOf(in_text[i]) < 0)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// The clipboard's text becomes the phone number; the hidden labels give back the prefix
		/// choice and numbers of the last Dial ("None" before any).
		/// </summary>
		private void PasteDial_Load(object sender, System.EventArgs e)
		{
			// The options are set after the texts so that CheckedChanged, which enables the
			// matching box and recomputes Dial, sees the restored prefixes.
			txtPrefixNum1.Text = mPrefixNum1.Text;
			txtPrefixNum2.Text = mPrefixNum2.Text;
			txtPrefixNum3.Text = mPrefixNum3.Text;
			optPrefixType1.Checked = (mPrefixType.Text == "1");
			optPrefixType2.Checked = (mPrefixType.Text == "2");
			optPrefixType3.Checked = (mPrefixType.Text == "3");
			optPrefixType4.Checked = !(optPrefixType1.Checked || optPrefixType2.Checked || optPrefixType3.Checked);
			// Clipboard content that is not text gives an empty number, which leaves Dial
			// disabled.
			txtPhoneNum.Text = Clipboard.GetText();
			process_textboxes();
		}

		/// <summary>
		/// mDestNum becomes the checked prefix followed by the number's dialable characters.
		/// </summary>
		private void cmdDial_Click(object sender, System.EventArgs e)
		{
			string prefix = "";
			// Defaults to "4" when none of options 1 to 3 is selected, matching Load's fallback to
			// option 4.
			mPrefixType.Text = "4";
			if (optPrefixType1.Checked)
			{
				prefix = txtPrefixNum1.Text;
				mPrefixType.Text = "1";
			}
			else if (optPrefixType2.Checked)
			{
				prefix = txtPrefixNum2.Text;
				mPrefixType.Text = "2";
			}
			else if (optPrefixType3.Checked)
			{
				prefix = txtPrefixNum3.Text;
				mPrefixType.Text = "3";
			}
			// All three prefixes are saved, not just the chosen one, so the next Load restores
			// every box.
			mPrefixNum1.Text = txtPrefixNum1.Text;
			mPrefixNum2.Text = txtPrefixNum2.Text;
			mPrefixNum3.Text = txtPrefixNum3.Text;

			string number = txtPhoneNum.Text;
			// Each pass removes the first character other than 0-9, * or #, so "03-1234 5678"
			// becomes "0312345678", and with prefix "0" under option 1 mDestNum is "00312345678".
			// A number with no dialable characters leaves only the prefix.
			for (int pos = validate_string(number); pos != -1; pos = validate_string(number))
			{
				number = number.Remove(pos, 1);
			}
			mDestNum.Text = prefix + number;
			// Setting DialogResult closes a dialog shown with ShowDialog and returns OK. Cancel
			// returns through the button's own DialogResult without touching the hidden labels.
			this.DialogResult = DialogResult.OK;
		}
	}
}
