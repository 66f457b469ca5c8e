using System;
using System.Drawing;
using System.Windows.Forms;
using IpptCtrl.Display;

namespace software_ippt
{
	public partial class IpptGui
	{
		/// <summary>
		/// The phone face. The normal layout is 520 x 480; the compact one is its top left 300 x 200,
		/// so the normal layout's keys outside it are cut off by the compact region.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mTooltip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();

			this.userOptions = Place(new ipptext.RoundButtonMini(), "userOptions", 20, 16, 20, 20, this.Events_OptionClick);
			this.userPaste = Place(new ipptext.RoundButtonMini(), "userPaste", 44, 16, 20, 20, null);
			this.userRecord = Place(new ipptext.RectButtonEx(), "userRecord", 68, 16, 40, 20, null);
			this.indicatorPing = Place(new ipptext.PingLevel(), "indicatorPing", 114, 18, 24, 16, null);
			this.diodeMW = Place(new ipptext.RectButtonLamp(), "diodeMW", 144, 18, 16, 16, null);
			this.sysToLayoutNormal = Place(new IpptCtrl.Buttons.StandardButton(), "sysToLayoutNormal", 244, 19, 16, 16, this.EventsSys_LayoutClick);
			this.sysToLayoutCompact = Place(new IpptCtrl.Buttons.StandardButton(), "sysToLayoutCompact", 440, 19, 16, 16, this.EventsSys_LayoutClick);
			this.sysMinimize = Place(new ipptext.SystemMinimize(), "sysMinimize", 478, 19, 15, 16, this.EventsSys_MinimizeClick);
			this.sysClose = Place(new ipptext.SystemClose(), "sysClose", 494, 19, 16, 16, this.EventsSys_CloseClick);
			this.sysToLayoutNormal.Text = "+";
			this.sysToLayoutCompact.Text = "-";

			this.mLcdMatrix = Place(new LcdMatrix(), "mLcdMatrix", 176, 45, 264, 108, null);
			this.mLcdMatrix.ColumnClick += new LcdMatrix.LcdColumnClickHandler(this.EventsLcd_ColumnClick);
			this.softKey0 = Place(new ipptext.RectButtonThin(), "softKey0", 176, 158, 64, 18, this.EventsCommon_NavClick);
			this.softKey1 = Place(new ipptext.RectButtonThin(), "softKey1", 242, 158, 64, 18, this.EventsCommon_NavClick);
			this.softKey2 = Place(new ipptext.RectButtonThin(), "softKey2", 308, 158, 64, 18, this.EventsCommon_NavClick);
			this.softKey3 = Place(new ipptext.RectButtonThin(), "softKey3", 374, 158, 64, 18, this.EventsCommon_NavClick);

			this.phoneHook = Place(new ipptext.HookHandle(), "phoneHook", 10, 45, 156, 60, this.EventsCommon_HookClick);
			this.statConf = Place(new ipptext.RoundButtonEx(), "statConf", 10, 112, 48, 48, this.EventsCommon_StatClick);
			this.statFwdDnd = Place(new ipptext.RoundButtonEx(), "statFwdDnd", 64, 112, 48, 48, this.EventsCommon_StatClick);
			this.statIntercom = Place(new ipptext.RoundButtonEx(), "statIntercom", 118, 112, 48, 48, this.EventsCommon_StatClick);
			this.statAutoAns = Place(new ipptext.RoundButtonEx(), "statAutoAns", 10, 164, 48, 48, this.EventsCommon_StatClick);
			this.statAutoDial = Place(new ipptext.RoundButtonEx(), "statAutoDial", 64, 164, 48, 48, this.EventsCommon_StatClick);
			this.statPause = Place(new ipptext.RoundButton(), "statPause", 118, 164, 48, 48, this.EventsCommon_StatClick);

			this.flexibleKeys = Place(new IpptCtrl.FlexibleKey.FKeyGroup(), "flexibleKeys", 10, 220, 160, 250, null);
			this.flexibleKeys.KeyClick += new IpptCtrl.FlexibleKey.FKeyGroup.KeyClickHandler(this.EventsFlexible_KeyClick);

			this.keyDial1 = Place(new ipptext.RectButtonDial1(), "keyDial1", 180, 225, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDial2 = Place(new ipptext.RectButtonDial2(), "keyDial2", 228, 225, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDial3 = Place(new ipptext.RectButtonDial3(), "keyDial3", 276, 225, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDial4 = Place(new ipptext.RectButtonDial4(), "keyDial4", 180, 259, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDial5 = Place(new ipptext.RectButtonDial5(), "keyDial5", 228, 259, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDial6 = Place(new ipptext.RectButtonDial6(), "keyDial6", 276, 259, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDial7 = Place(new ipptext.RectButtonDial7(), "keyDial7", 180, 293, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDial8 = Place(new ipptext.RectButtonDial8(), "keyDial8", 228, 293, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDial9 = Place(new ipptext.RectButtonDial9(), "keyDial9", 276, 293, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDialAsterisk = Place(new ipptext.RectButtonDialAsterisk(), "keyDialAsterisk", 180, 327, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDial0 = Place(new ipptext.RectButtonDial0(), "keyDial0", 228, 327, 44, 30, this.EventsCommon_DialPadClick);
			this.keyDialHash = Place(new ipptext.RectButtonDialHash(), "keyDialHash", 276, 327, 44, 30, this.EventsCommon_DialPadClick);

			this.funcMessage = Place(new ipptext.RectButtonEx(), "funcMessage", 330, 225, 86, 24, this.EventsCommon_FuncClick);
			this.funcRedial = Place(new ipptext.RectButton(), "funcRedial", 330, 253, 86, 24, this.EventsCommon_FuncClick);
			this.funcTransfer = Place(new ipptext.RectButton(), "funcTransfer", 330, 281, 86, 24, this.EventsCommon_FuncClick);
			this.funcRecall = Place(new ipptext.RectButton(), "funcRecall", 330, 309, 86, 24, this.EventsCommon_FuncClick);
			this.funcHold = Place(new ipptext.RectButton(), "funcHold", 330, 337, 86, 24, this.EventsCommon_FuncClick);
			this.funcSpphone = Place(new ipptext.RectButtonEx(), "funcSpphone", 330, 365, 86, 24, this.EventsCommon_FuncClick);

			this.navUp = Place(new ipptext.NavKeyNorth(), "navUp", 455, 225, 30, 26, this.EventsCommon_NavClick);
			this.navLeft = Place(new ipptext.NavKeyWest(), "navLeft", 425, 255, 30, 26, this.EventsCommon_NavClick);
			this.navEnter = Place(new ipptext.NavEnter(), "navEnter", 455, 255, 30, 26, this.EventsCommon_NavClick);
			this.navRight = Place(new ipptext.NavKeyEast(), "navRight", 485, 255, 30, 26, this.EventsCommon_NavClick);
			this.navDown = Place(new ipptext.NavKeySouth(), "navDown", 455, 285, 30, 26, this.EventsCommon_NavClick);
			this.navCancel = Place(new ipptext.NavCancel(), "navCancel", 425, 320, 90, 24, this.EventsCommon_NavClick);

			this.keyDial1c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial1c", 17, 88, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial2c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial2c", 65, 88, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial3c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial3c", 113, 88, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial4c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial4c", 17, 116, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial5c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial5c", 65, 116, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial6c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial6c", 113, 116, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial7c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial7c", 17, 144, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial8c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial8c", 65, 144, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial9c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial9c", 113, 144, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDialAsteriskc = Place(new IpptCtrl.Buttons.StandardButton(), "keyDialAsteriskc", 17, 172, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial0c = Place(new IpptCtrl.Buttons.StandardButton(), "keyDial0c", 65, 172, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDialHashc = Place(new IpptCtrl.Buttons.StandardButton(), "keyDialHashc", 113, 172, 44, 24, this.EventsCommon_DialPadClick);
			this.keyDial1c.Text = "1";
			this.keyDial2c.Text = "2";
			this.keyDial3c.Text = "3";
			this.keyDial4c.Text = "4";
			this.keyDial5c.Text = "5";
			this.keyDial6c.Text = "6";
			this.keyDial7c.Text = "7";
			this.keyDial8c.Text = "8";
			this.keyDial9c.Text = "9";
			this.keyDialAsteriskc.Text = "*";
			this.keyDial0c.Text = "0";
			this.keyDialHashc.Text = "#";
			this.funcMessagec = Place(new IpptCtrl.Buttons.MultiStateButton(), "funcMessagec", 170, 88, 110, 24, this.EventsCommon_FuncClick);
			this.funcTransferc = Place(new IpptCtrl.Buttons.StandardButton(), "funcTransferc", 170, 116, 110, 24, this.EventsCommon_FuncClick);
			this.funcOffHook = Place(new IpptCtrl.Buttons.StandardButton(), "funcOffHook", 170, 144, 110, 24, this.EventsCommon_FuncClick);
			this.funcOnHook = Place(new IpptCtrl.Buttons.StandardButton(), "funcOnHook", 170, 172, 110, 24, this.EventsCommon_FuncClick);
			this.funcOnHook.Enabled = false;

			this.BackColor = Color.FromArgb(64, 64, 72);
			this.ClientSize = new Size(520, 480);
			this.FormBorderStyle = FormBorderStyle.None;
			this.KeyPreview = true;
			this.Name = "IpptGui";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.KeyPress += new KeyPressEventHandler(this.Events_CommonKeyPress);
			this.KeyDown += new KeyEventHandler(this.Events_KeyDown);
			this.ResumeLayout(false);
		}

		private T Place<T>(T in_control, string in_name, int in_x, int in_y, int in_width, int in_height, EventHandler in_click) where T : Control
		{
			in_control.Name = in_name;
			in_control.Bounds = new Rectangle(in_x, in_y, in_width, in_height);
			if (in_click != null)
				in_control.Click += in_click;
			this.Controls.Add(in_control);
			return in_control;
		}

		/// <summary>
		/// Captions and tooltips of the face from the "main_gui" set.
		/// </summary>
		private void InitializeLanguageSet()
		{
			this.Text = mLangController.GetItem("main_gui", "G1");
			funcMessage.Text = funcMessagec.Text = mLangController.GetItem("main_gui", "G2");
			funcRedial.Text = mLangController.GetItem("main_gui", "G3");
			funcTransfer.Text = funcTransferc.Text = mLangController.GetItem("main_gui", "G4");
			funcRecall.Text = mLangController.GetItem("main_gui", "G5");
			funcHold.Text = mLangController.GetItem("main_gui", "G6");
			funcSpphone.Text = mLangController.GetItem("main_gui", "G7");
			statConf.Text = mLangController.GetItem("main_gui", "G8");
			statFwdDnd.Text = mLangController.GetItem("main_gui", "G9");
			statIntercom.Text = mLangController.GetItem("main_gui", "G10");
			statAutoAns.Text = mLangController.GetItem("main_gui", "G11");
			statAutoDial.Text = mLangController.GetItem("main_gui", "G12");
			statPause.Text = mLangController.GetItem("main_gui", "G13");
			navEnter.Text = mLangController.GetItem("main_gui", "G14");
			navCancel.Text = mLangController.GetItem("main_gui", "G15");
			funcOnHook.Text = mLangController.GetItem("main_gui", "G16");
			funcOffHook.Text = mLangController.GetItem("main_gui", "G17");
			phoneHook.Text = mLangController.GetItem("main_gui", "G18");
			userRecord.Text = mLangController.GetItem("main_gui", "G19");
			mTooltip.SetToolTip(userOptions, mLangController.GetItem("main_gui", "G20"));
			mTooltip.SetToolTip(userPaste, mLangController.GetItem("main_gui", "G21"));
			mTooltip.SetToolTip(sysMinimize, mLangController.GetItem("main_gui", "G22"));
			mTooltip.SetToolTip(sysClose, mLangController.GetItem("main_gui", "G23"));
			mTooltip.SetToolTip(sysToLayoutCompact, mLangController.GetItem("main_gui", "G24"));
			mTooltip.SetToolTip(sysToLayoutNormal, mLangController.GetItem("main_gui", "G25"));
		}

		protected override unsafe void Dispose(bool disposing)
		{
			if (disposing)
			{
				NativeMethods.BalloonClick -= this.EventsTray_Click;
				mDcTimer.Dispose();
				mWatchTimer.Dispose();
				mPingTimer.Dispose();
				mDtmTimer.Dispose();
				mEngine.Close();
				NativeMethods.PingStop(mPing);
				mNormalLayoutRegion.Dispose();
				mCompactLayoutRegion.Dispose();
				Region.Dispose();
				mNormalLayoutBackground.Dispose();
				mCompactLayoutBackground.Dispose();
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
