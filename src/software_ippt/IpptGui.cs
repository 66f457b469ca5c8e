/*
 * Runs the window of a desk-phone style client: a dial pad, status and function keys, line keys,
 * an LCD matrix and a hook, shown in either a normal or a compact layout. Callbacks from the
 * native engine arrive as numeric key codes and states. They are marshalled to the UI thread,
 * mapped to controls and turned into LED colours and blink rates, and a ringing state on key 3584
 * can raise the window or show a tray balloon. The flags mDc, mConnecting, mIsReadyToShutdown and
 * mKeyBlock are shared by the input handlers and the timer ticks. DcTimerTick tears down and
 * re-creates the engine module, and it can restart mStateTimer so that OnStateTriggered reloads on
 * the UI thread.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IpptCtrl.Display;
using IpptCtrl.Buttons;
using IpptCtrl.FlexibleKey;

namespace software_ippt
{
	public partial class IpptGui : System.Windows.Forms.Form
	{
		/// <summary>
		/// Tray balloon object that RunOnce builds in natively allocated memory; StateLed attaches
		/// it to this form, fills it with LCD text and hides it again as ringing starts and stops.
		/// </summary>
		public unsafe notifyBalloon* mSoftPhoneIcon;

		/// <summary>
		/// This form's window handle as a native pointer, registered with the balloon in RunOnce.
		/// </summary>
		public unsafe HWND__* notifyBalloonHWND;

		protected unsafe HINSTANCE__* mhDll;

		protected unsafe void* mPlaybackHandle = null;

		protected uint mPlaybackID;

		/// <summary>
		/// OnStateTriggered minimizes the window in hidden mode only once this is true.
		/// </summary>
		protected static bool mIsEngineReady;

		/// <summary>
		/// While true, the engine callbacks return at once and key, click and ping handlers do
		/// nothing; DcTimerTick holds it true while the module is torn down.
		/// </summary>
		protected bool mIsReadyToShutdown;

		protected bool mIsCallInProgress;

		protected unsafe CNavState* mLcdNavigation;

		/// <summary>
		/// Character drawn at column 0 of the selected LCD line by SetLcdCursorPos.
		/// </summary>
		protected sbyte mLcdCursor;
		protected unsafe sbyte* mLcdDigits = null;

		protected unsafe CDtmState* mDtmStatus;

		protected CLinekeySerializer mSerializer;

		protected System.Timers.Timer mDcTimer;

		protected System.Timers.Timer mWatchTimer;

		/// <summary>
		/// SyncThreadFunction restarts this UI timer; OnStateTriggered switches it off as its first
		/// step, so each restart gives a single pass.
		/// </summary>
		protected System.Windows.Forms.Timer mStateTimer;

		/// <summary>
		/// True until the first OnStateTriggered pass, which runs RunOnce and the load handler.
		/// </summary>
		protected bool mFirstRun = true;

		/// <summary>
		/// Set by DcTimerTick on a type fault; OnStateTriggered then uninitializes the module and
		/// runs the load handler again.
		/// </summary>
		protected bool mBootPhase;

		protected Point mPrevLocation;

		/// <summary>
		/// Request to reconnect, consumed by DcTimerTick. It is set when the user answers Yes to
		/// error 26, when WatchTimerTick gets a ping reply, or by DcTimerTick itself when
		/// mReconnect is set. While true, user input is ignored.
		/// </summary>
		protected bool mDc;

		/// <summary>
		/// True while DcTimerTick rebuilds the module; it blocks input and ping updates.
		/// </summary>
		protected bool mConnecting;

		/// <summary>
		/// When set, DcTimerTick uninitializes the module and closes the application instead of
		/// reconnecting.
		/// </summary>
		protected bool mClose;

		/// <summary>
		/// Set by error 24; WatchTimerTick pings the PBX only while this is true, and DcTimerTick
		/// clears it before reconnecting.
		/// </summary>
		protected bool mDisconnected;

		/// <summary>
		/// Address that WatchTimerTick pings with a 2000 timeout.
		/// </summary>
		protected uint mPbxIp;

		protected bool mPingEnabled;

		protected System.Timers.Timer mDtmTimer;

		protected System.Timers.Timer mPingTimer;

		protected System.Windows.Forms.Timer mCallStateTimer;

		protected System.Windows.Forms.Timer mExpiryTimer;

		protected QuickDialUI mQuickDial;

		protected CLangController mLangController;

		protected bool mDtmEnabled;

		protected LoggingUI mLogging;

		protected PasteDial mPasteDial;

		/// <summary>
		/// Shared instance handed out by GetInstance; it stays null until assigned.
		/// </summary>
		protected static IpptGui mpSelf = null;

		private unsafe CPingAgent* mPing = null;

		private bool muteFlag;

		/// <summary>
		/// Turning the WinForms timer off and on restarts its interval from now. DcTimerTick runs
		/// this through mLcdMatrix.Invoke because its own tick comes from a System.Timers.Timer,
		/// which is not on the UI thread.
		/// </summary>
		protected void SyncThreadFunction()
		{
			mStateTimer.Enabled = false;
			mStateTimer.Enabled = true;
		}

		/// <summary>
		/// Ping agent used only by WatchTimerTick, kept apart from mPing, which PingTimerTick
		/// reads.
		/// </summary>
		private unsafe CPingAgent* mWatchTimerPing;

		/// <summary>
		/// Maps engine key codes to the fixed LED-bearing controls. Codes 2566 and 3584 both
		/// resolve to diodeMW. Any other code gives null, and StateLed then tries the line-key
		/// range.
		/// </summary>
		private ipptext.IBaseControl GetControlRef(uint key)
		{
			switch (key)
			{
				case 2560: return statAutoAns;
				case 2561: return funcSpphone;
				case 2562: return statConf;
				case 2563: return statFwdDnd;
				case 2564: return statAutoDial;
				case 2565: return statIntercom;
				case 2566: return diodeMW;
				case 3584: return diodeMW;
			}

			return null;
		}

		/// <summary>
		/// Line keys occupy codes 3072 through 3119 (0x2F is 47), so 3075 gives index 3. Anything
		/// outside that range gives -1.
		/// </summary>
		private int GetLineControlRef(uint key)
		{
			if (key >= 3072 && key <= 3072 + 0x2F)
				return (int)key - 3072;

			return -1;
		}

		/// <summary>
		/// Inverse of GetLineControlRef: index 5 gives 3077, and an index outside the accepted
		/// range gives 0.
		/// </summary>
		private uint GetLineControlKey(int in_index)
		{
			if (in_index >= 0 && in_index <= flexibleKeys.MaxKeyCount)
				return (uint)(in_index + 3072);

			return 0;
		}

		private int mRecordingMode;

		/// <summary>
		/// Recorder instance that gui_stop_recording stops.
		/// </summary>
		private unsafe CRecorder* mRecorder = null;

		private bool mSendBeepEnabled = false;

		private unsafe sbyte* mRecNotification = null;

		private int mRecNotificationLen;

		private int mRecCount;

		private unsafe sbyte* mRecFilename = null;

		private unsafe sbyte* mRecFolder = null;

		private unsafe sbyte* mDefaultFolder = null;

		/// <summary>
		/// Set by UpdateFeatureHandlers from the feature bits.
		/// </summary>
		private bool mIsTrialLicense = false;

		private bool mRecDisabled = false;

		private bool mRecForceStop = false;

		private bool mAutoRecDisabled = false;

		private bool mRecFileGenerated;

		/// <summary>
		/// Raised only while EnforceKeyLimitation shows its warning for a hook click.
		/// </summary>
		private bool mHookBlocked;

		private int mRecordingTrigger;

		private unsafe CParamConfig* mParamConfig = null;

		/// <summary>
		/// Chooses how a ring on key 3584 is signalled: true raises and focuses the window, false
		/// shows the tray balloon.
		/// </summary>
		private bool mIsPopUpOrBalloon = false;

		/// <summary>
		/// Set by Window_Minimize and cleared when the window is restored or raised by a ring; a
		/// ring raises the window when this is true, even if the window has focus.
		/// </summary>
		private bool mIsMinimize;

		private unsafe HMENU__* hMenu;

		private bool mIsConfigOpen = false;

		private bool mIsExit = false;

		private LcdCaptureComponent mlcdCapture;

		private bool mIsDialPasteShow;

		/// <summary>
		/// Bit 0x8000 turns on the click limit in EnforceKeyLimitation.
		/// </summary>
		private int mFeatureBits;

		/// <summary>
		/// Counts clicks for EnforceKeyLimitation and stops rising at 27.
		/// </summary>
		private int mClickCount;

		private int mPbxType;

		private bool mIsCodecKnown = false;

		private String mCodecString;

		private int mLastRtt;

		private VolController mVolController;

		/// <summary>
		/// Keeps the balloon from being shown again while one ring lasts; it is cleared when key
		/// 3584 returns to state 0 or 8.
		/// </summary>
		private bool mIsBalloonShow = false;

		private bool mRecording_Mute = false;

		/// <summary>
		/// Set when a ring raises the window; it blocks Events_CommonKeyPress until
		/// KeyBlockTimerTick clears it, so typing that was aimed elsewhere does not reach the
		/// phone.
		/// </summary>
		private bool mKeyBlock = false;

		private System.Timers.Timer mKeyBlockTimer;

		private System.Threading.Thread mdeviceChangedThread = null;

		private static bool mdeviceChanged = false;

		private bool mHeadSetMode = false;

		private bool mEngineInitialize = false;

		/// <summary>
		/// In DcTimerTick, suppresses the connecting message and, when InitializeMcsModule returns
		/// 0, sets mDc again so the next tick repeats the cycle; any other return clears it.
		/// </summary>
		private bool mReconnect = false;

		/// <summary>
		/// When InitializeMcsModule returns 0, this cancels any pending reconnect and hands
		/// recovery to OnStateTriggered through mBootPhase.
		/// </summary>
		private bool mTypeFault = false;

		/// <summary>
		/// Selects which background, region and control set the Refresh methods apply.
		/// </summary>
		private bool mNormalLayout = true;

		private string mNormalLangIndex = string.Empty;

		/// <summary>
		/// Cached window shapes for each layout; RefreshRegion gives the form a clone, so the
		/// cached copy stays reusable for the next switch.
		/// </summary>
		private Region mNormalLayoutRegion = null;

		private Region mCompactLayoutRegion = null;

		private Image mNormalLayoutBackground = null;

		private Image mCompactLayoutBackground = null;

		/// <summary>
		/// When set, the next key press is swallowed, only clearing the flag, so the key that
		/// answered a call does not also act as a keypad key.
		/// </summary>
		private bool mAnyKeyAnswer = false;

		/// <summary>
		/// Tracks ringing on key 3584, and only when NativeMethods.mKeyAnswerMode is nonzero.
		/// </summary>
		private bool mPhoneRing = false;

		private LcdMatrix mLcdMatrix;
		private ipptext.RoundButtonMini userOptions;
		private ipptext.RectButtonDial1 keyDial1;
		private ipptext.RectButtonDial2 keyDial2;
		private ipptext.RectButtonDial3 keyDial3;
		private ipptext.RectButtonDial4 keyDial4;
		private ipptext.RectButtonDial5 keyDial5;
		private ipptext.RectButtonDial6 keyDial6;
		private ipptext.RectButtonDial7 keyDial7;
		private ipptext.RectButtonDial8 keyDial8;
		private ipptext.RectButtonDial9 keyDial9;
		private ipptext.RectButtonDialAsterisk keyDialAsterisk;
		private ipptext.RectButtonDial0 keyDial0;
		private ipptext.RectButtonDialHash keyDialHash;
		private ipptext.RectButtonLamp diodeMW;
		private ipptext.RectButtonEx funcMessage;
		private ipptext.RectButton funcRedial;
		private ipptext.RectButton funcTransfer;
		private ipptext.RectButton funcRecall;
		private ipptext.RectButton funcHold;
		private ipptext.RectButtonEx funcSpphone;
		private ipptext.RoundButtonEx statConf;
		private ipptext.RoundButtonEx statFwdDnd;
		private ipptext.RoundButtonEx statIntercom;
		private ipptext.RoundButtonEx statAutoAns;
		private ipptext.RoundButtonEx statAutoDial;
		private ipptext.RoundButton statPause;
		private ipptext.NavKeyNorth navUp;
		private ipptext.NavKeyEast navRight;
		private ipptext.NavKeySouth navDown;
		private ipptext.NavKeyWest navLeft;
		private ipptext.NavEnter navEnter;
		private ipptext.NavCancel navCancel;
		private ipptext.RectButtonThin softKey0;
		private ipptext.RectButtonThin softKey1;
		private ipptext.RectButtonThin softKey2;
		private ipptext.RectButtonThin softKey3;
		private IpptCtrl.FlexibleKey.FKeyGroup flexibleKeys;
		private ipptext.HookHandle phoneHook;
		private ipptext.PingLevel indicatorPing;
		private ipptext.RoundButtonMini userPaste;
		private ipptext.SystemMinimize sysMinimize;
		private ipptext.SystemClose sysClose;
		private ipptext.RectButtonEx userRecord;
		private IpptCtrl.Buttons.StandardButton sysToLayoutNormal;
		private IpptCtrl.Buttons.StandardButton sysToLayoutCompact;
		private IpptCtrl.Buttons.StandardButton keyDial1c;
		private IpptCtrl.Buttons.StandardButton keyDial2c;
		private IpptCtrl.Buttons.StandardButton keyDial3c;
		private IpptCtrl.Buttons.StandardButton keyDial4c;
		private IpptCtrl.Buttons.StandardButton keyDial5c;
		private IpptCtrl.Buttons.StandardButton keyDial6c;
		private IpptCtrl.Buttons.StandardButton keyDial7c;
		private IpptCtrl.Buttons.StandardButton keyDial8c;
		private IpptCtrl.Buttons.StandardButton keyDial9c;
		private IpptCtrl.Buttons.StandardButton keyDial0c;
		private IpptCtrl.Buttons.StandardButton keyDialAsteriskc;
		private IpptCtrl.Buttons.StandardButton keyDialHashc;
		private IpptCtrl.Buttons.StandardButton funcTransferc;
		private IpptCtrl.Buttons.MultiStateButton funcMessagec;
		private IpptCtrl.Buttons.StandardButton funcOnHook;
		private IpptCtrl.Buttons.StandardButton funcOffHook;
		private System.Windows.Forms.ContextMenu mContextMenu;
		private System.Windows.Forms.MenuItem mContext_Settings;
		private System.Windows.Forms.ToolTip mTooltip;
		private System.Windows.Forms.MenuItem mContext_Reconnect;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds a window shape from an image by scanning each row for horizontal runs of pixels
		/// that differ from the colour key. Each run becomes a one-pixel-tall rectangle, shifted by
		/// *oX and *oY and unioned into the region. For example, in a row 10 wide whose key pixels
		/// are at x 0-2 and 7-9, the run starts at 3 and closes at 7, giving a rectangle of width 4
		/// at x 3.
		/// </summary>
		private unsafe Region CreateRegion(Bitmap in_image, Color in_colorKey, int* oX, int* oY)
		{
			uint _width = (uint)in_image.Width;
			uint _height = (uint)in_image.Height;

			// The key is rebuilt with full alpha, so only opaque pixels of the same RGB count as
			// transparent; a semi-transparent pixel is kept in the shape.
			Color _colorKey = Color.FromArgb(in_colorKey.R, in_colorKey.G, in_colorKey.B);
			Region region = new Region();
			region.MakeEmpty();

			Rectangle line = new Rectangle(0, 0, 0, 0);
			Color pixel = new Color();
			// 0 while outside a run, 1 while inside one.
			uint process = 0;

			for (uint y = 0; y < _height; y++)
			{
				for (uint x = 0; x < _width; x++)
				{
					pixel = (Color)(in_image.GetPixel((int)x, (int)y));

					if (process == 0)
					{
						if (pixel != _colorKey)
						{
							process = 1;

							line.X = (int)x;
							line.Y = (int)y;
							line.Height = 1;
						}
					}
					else
					{
						if (pixel == _colorKey)
						{
							process = 0;

							line.Width = (int)x - line.X;
							// Offset changes line in place. The shift does not pile up, because X
							// and Y are set afresh whenever a new run starts.
							line.Offset((int)*oX, (int)*oY);

							region.Union(line);
						}
					}
				}

				// A run still open at the end of the row closes at the image width; in a row of
				// width 10 whose run starts at 6, the width is 4.
				if (process != 0)
				{
					process = 0;

					line.Width = (int)_width - line.X;
					line.Offset((int)*oX, (int)*oY);

					region.Union(line);
				}
			}

			return region;
		}

		/// <summary>
		/// The window is parked at (-1000, -1000) while background, shape and controls change, then
		/// put back at its saved location, so the in-between states are drawn off screen.
		/// </summary>
		private void RefreshLayout()
		{
			Point center = this.Location;
			Location = new Point(-1000, -1000);

			this.RefreshBackground();
			this.RefreshRegion();
			this.RefreshControls();

			this.Location = center;
		}

		private void RefreshBackground()
		{
			if (mNormalLayout)
			{
				if (mNormalLayoutBackground != null)
					this.BackgroundImage = mNormalLayoutBackground;
			}
			else
			{
				if (mCompactLayoutBackground != null)
					this.BackgroundImage = mCompactLayoutBackground;
			}
		}

		private void RefreshRegion()
		{
			if (mNormalLayout)
			{
				if (mNormalLayoutRegion != null)
					this.Region = mNormalLayoutRegion.Clone();
			}
			else
			{
				if (mCompactLayoutRegion != null)
					this.Region = mCompactLayoutRegion.Clone();
			}
		}

		private void RefreshControls()
		{
			// Only the button that switches to the other layout is shown.
			sysToLayoutNormal.Visible = !mNormalLayout;
			sysToLayoutCompact.Visible = mNormalLayout;

			if (mNormalLayout)
				this.NormalLayout();
			else
				this.CompactLayout();
		}

		/// <summary>
		/// Shows the full key set and hides the compact keys; the LCD sits at (176, 45) with six
		/// rows. SuspendLayout and ResumeLayout make the changes take effect as one batch.
		/// </summary>
		private void NormalLayout()
		{
			this.SuspendLayout();

			phoneHook.Visible = true;

			statConf.Visible = true;
			statFwdDnd.Visible = true;
			statIntercom.Visible = true;
			statAutoAns.Visible = true;
			statAutoDial.Visible = true;
			statPause.Visible = true;

			softKey0.Visible = true;
			softKey1.Visible = true;
			softKey2.Visible = true;
			softKey3.Visible = true;

			keyDial1.Visible = true;
			keyDial2.Visible = true;
			keyDial3.Visible = true;
			keyDial4.Visible = true;
			keyDial5.Visible = true;
			keyDial6.Visible = true;
			keyDial7.Visible = true;
			keyDial8.Visible = true;
			keyDial9.Visible = true;
			keyDialAsterisk.Visible = true;
			keyDial0.Visible = true;
			keyDialHash.Visible = true;

			keyDial1c.Visible = false;
			keyDial2c.Visible = false;
			keyDial3c.Visible = false;
			keyDial4c.Visible = false;
			keyDial5c.Visible = false;
			keyDial6c.Visible = false;
			keyDial7c.Visible = false;
			keyDial8c.Visible = false;
			keyDial9c.Visible = false;
			keyDialAsteriskc.Visible = false;
			keyDial0c.Visible = false;
			keyDialHashc.Visible = false;

			funcMessagec.Visible = false;
			funcTransferc.Visible = false;
			funcOffHook.Visible = false;
			funcOnHook.Visible = false;

			mLcdMatrix.Location = new Point(176, 45);
			mLcdMatrix.RowCount = 6;
			sysToLayoutCompact.Location = new Point(440, 19);
			sysMinimize.Location = new Point(478, 19);
			sysClose.Location = new Point(494, 19);

			this.ResumeLayout();
		}

		/// <summary>
		/// Mirror of NormalLayout: only the compact dial, message, transfer and hook buttons stay,
		/// and the LCD shrinks to two rows at (17, 43).
		/// </summary>
		private void CompactLayout()
		{
			this.SuspendLayout();

			phoneHook.Visible = false;

			statConf.Visible = false;
			statFwdDnd.Visible = false;
			statIntercom.Visible = false;
			statAutoAns.Visible = false;
			statAutoDial.Visible = false;
			statPause.Visible = false;

			softKey0.Visible = false;
			softKey1.Visible = false;
			softKey2.Visible = false;
			softKey3.Visible = false;

			keyDial1.Visible = false;
			keyDial2.Visible = false;
			keyDial3.Visible = false;
			keyDial4.Visible = false;
			keyDial5.Visible = false;
			keyDial6.Visible = false;
			keyDial7.Visible = false;
			keyDial8.Visible = false;
			keyDial9.Visible = false;
			keyDialAsterisk.Visible = false;
			keyDial0.Visible = false;
			keyDialHash.Visible = false;

			keyDial1c.Visible = true;
			keyDial2c.Visible = true;
			keyDial3c.Visible = true;
			keyDial4c.Visible = true;
			keyDial5c.Visible = true;
			keyDial6c.Visible = true;
			keyDial7c.Visible = true;
			keyDial8c.Visible = true;
			keyDial9c.Visible = true;
			keyDialAsteriskc.Visible = true;
			keyDial0c.Visible = true;
			keyDialHashc.Visible = true;

			funcMessagec.Visible = true;
			funcTransferc.Visible = true;
			funcOnHook.Visible = true;
			funcOffHook.Visible = true;

			mLcdMatrix.Location = new Point(17, 43);
			mLcdMatrix.RowCount = 2;
			sysToLayoutNormal.Location = new Point(244, 19);
			sysMinimize.Location = new Point(263, 19);
			sysClose.Location = new Point(279, 19);

			this.ResumeLayout();
		}

		public static IpptGui GetInstance()
		{
			return mpSelf;
		}

		protected delegate void LcdBlinkDel(uint type, uint param1, uint param2, uint param3);

		/// <summary>
		/// Engine error callback that always returns 0. Error 24 shows the L1 text and sets
		/// mDisconnected, so WatchTimerTick starts pinging. Error 26 shows the same text and asks
		/// the user; a Yes answer sets mDc, so DcTimerTick reconnects. Other codes are ignored.
		/// </summary>
		public uint cb_func_state_error(uint in_error, uint in_reserve1, uint in_reserve2)
		{
			if (mIsReadyToShutdown)
				return 0;

			if (in_error == 24)
			{
				mLcdMatrix.ClearAll();
				mLcdMatrix.SetText(mLangController.GetItem("main_gui", "L1"), 0, 1);
				mDisconnected = true;
			}
			else if (in_error == 26)
			{
				mLcdMatrix.ClearAll();
				mLcdMatrix.SetText(mLangController.GetItem("main_gui", "L1"), 0, 1);

				if (System.Windows.Forms.MessageBox.Show(this, 
					"Forced Disconnection from PBX.\nWould you like to reconnect to PBX?",
					"Link to PBX Disconnected", MessageBoxButtons.YesNo, MessageBoxIcon.Error) ==
					DialogResult.Yes)
				{
					mDc = true;
				}
			}

			return 0;
		}

		protected delegate void StateLedDel(uint key, uint state);

		/// <summary>
		/// Runs StateLed on the UI thread through Invoke, which waits until StateLed has finished;
		/// the return value is always 0.
		/// </summary>
		public uint cb_func_state_led(uint key, uint state)
		{
			if (mIsReadyToShutdown)
				return 0;

			if (funcSpphone.InvokeRequired)
			{
				StateLedDel sle = new StateLedDel(StateLed);
				Object []oArgs = new Object[] {key, state};
				funcSpphone.Invoke(sle, oArgs);
			}

			return 0;
		}

		/// <summary>
		/// Turns an engine LED state into a colour and blink: 0 off, 1 steady green, 2-7 green at
		/// rising blink categories, 8 steady amber, 9-14 the same blinks in amber. The key is
		/// looked up first among the fixed controls and then among the line keys. A code matching
		/// neither turns every LED off through LedSetAll(false).
		/// </summary>
		public unsafe void StateLed(uint key, uint state)
		{
			ipptext.IBaseControl control = GetControlRef(key);
			if (control != null)
			{
				switch (state)
				{
					case 0:
						control.StopBlink(ipptext.IBaseControl.ELedColors.LED_OFF);
						break;

					case 1:
						control.StopBlink(ipptext.IBaseControl.ELedColors.LED_GREEN);
						break;

					case 2:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_GREEN,
							ipptext.IBaseControl.EBlinkCategory.BLINK_08HZ);
						break;

					case 3:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_GREEN,
							ipptext.IBaseControl.EBlinkCategory.BLINK_04HZ);
						break;

					case 4:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_GREEN,
							ipptext.IBaseControl.EBlinkCategory.BLINK_15HZ);
						break;

					case 5:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_GREEN,
							ipptext.IBaseControl.EBlinkCategory.BLINK_25HZ);
						break;

					case 6:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_GREEN,
							ipptext.IBaseControl.EBlinkCategory.BLINK_FAST);
						break;

					case 7:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_GREEN,
							ipptext.IBaseControl.EBlinkCategory.BLINK_RAPID);
						break;

					case 8:
						control.StopBlink(ipptext.IBaseControl.ELedColors.LED_AMBER);
						break;

					case 9:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_AMBER,
							ipptext.IBaseControl.EBlinkCategory.BLINK_08HZ);
						break;

					case 10:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_AMBER,
							ipptext.IBaseControl.EBlinkCategory.BLINK_04HZ);
						break;

					case 11:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_AMBER,
							ipptext.IBaseControl.EBlinkCategory.BLINK_15HZ);
						break;

					case 12:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_AMBER,
							ipptext.IBaseControl.EBlinkCategory.BLINK_25HZ);
						break;

					case 13:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_AMBER,
							ipptext.IBaseControl.EBlinkCategory.BLINK_FAST);
						break;

					case 14:
						control.StartBlink(ipptext.IBaseControl.ELedColors.LED_AMBER,
							ipptext.IBaseControl.EBlinkCategory.BLINK_RAPID);
						break;
				}

				// Key 3584 resolves to diodeMW. State 8 on it makes both message buttons blink
				// amber in the 25HZ category; any other state, including the blinking ones,
				// switches them off.
				if (control == diodeMW)
				{
					if (state == 8)
					{
						((ipptext.IBaseControl)funcMessage).StartBlink(ipptext.IBaseControl.ELedColors.LED_AMBER,
							ipptext.IBaseControl.EBlinkCategory.BLINK_25HZ);

						funcMessagec.StartBlink(MultiStateButton.ELedColors.LED_AMBER,
							MultiStateButton.EBlinkModes.BLINKTYPE_00_25HZ);
					}
					else
					{
						((ipptext.IBaseControl)funcMessage).StopBlink(ipptext.IBaseControl.ELedColors.LED_OFF);
						funcMessagec.StopBlink(MultiStateButton.ELedColors.LED_OFF);
					}
				}
				else if (control == funcSpphone)
				{
					// State 8 on the speaker key enables the on-hook button and disables off-hook,
					// state 0 does the reverse, and other states leave both as they are.
					if (state == 8)
					{
						this.funcOnHook.Enabled = true;
						this.funcOffHook.Enabled = false;

						this.funcOnHook.Capture = true;
						this.funcOnHook.Capture = false;
					}
					else if(state == 0)
					{
						this.funcOnHook.Enabled = false;
						this.funcOffHook.Enabled = true;

						this.funcOffHook.Capture = true;
						this.funcOffHook.Capture = false;
					}
				}
			}
			else
			{
				int lineIndex = GetLineControlRef(key);
				if (lineIndex != -1)
				{
					switch (state)
					{
						case 0:
							flexibleKeys.SetButtonStopBlink(lineIndex, MultiStateButton.ELedColors.LED_OFF);
							break;

						case 1:
							flexibleKeys.SetButtonStopBlink(lineIndex, MultiStateButton.ELedColors.LED_GREEN);
							break;

						case 2:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_GREEN,
								MultiStateButton.EBlinkModes.BLINKTYPE_00_08HZ);
							break;

						case 3:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_GREEN,
								MultiStateButton.EBlinkModes.BLINKTYPE_00_04HZ);
							break;

						case 4:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_GREEN,
								MultiStateButton.EBlinkModes.BLINKTYPE_00_15HZ);
							break;

						case 5:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_GREEN,
								MultiStateButton.EBlinkModes.BLINKTYPE_00_25HZ);
							break;

						case 6:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_GREEN,
								MultiStateButton.EBlinkModes.BLINKTYPE_FAST);
							break;

						case 7:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_GREEN,
								MultiStateButton.EBlinkModes.BLINKTYPE_RAPID);
							break;

						case 8:
							flexibleKeys.SetButtonStopBlink(lineIndex, MultiStateButton.ELedColors.LED_AMBER);
							break;

						case 9:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_AMBER,
								MultiStateButton.EBlinkModes.BLINKTYPE_00_08HZ);
							break;

						case 10:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_AMBER,
								MultiStateButton.EBlinkModes.BLINKTYPE_00_04HZ);
							break;

						case 11:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_AMBER,
								MultiStateButton.EBlinkModes.BLINKTYPE_00_15HZ);
							break;

						case 12:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_AMBER,
								MultiStateButton.EBlinkModes.BLINKTYPE_00_25HZ);
							break;

						case 13:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_AMBER,
								MultiStateButton.EBlinkModes.BLINKTYPE_FAST);
							break;

						case 14:
							flexibleKeys.SetButtonStartBlink(lineIndex, MultiStateButton.ELedColors.LED_AMBER,
								MultiStateButton.EBlinkModes.BLINKTYPE_RAPID);
							break;
					}
				}
				else
				{
					LedSetAll(false);
				}
			}

			// These are the 15HZ, 25HZ and RAPID blinks in either colour; on key 3584 they are
			// treated as ringing.
			if (state == 4 || state == 5 || state == 7 ||
				state == 11 || state == 12 || state == 14)
			{
				if (key == 3584)
				{
					if (NativeMethods.mKeyAnswerMode != 0 && this.mPhoneRing == false)
					{
						mPhoneRing = true;
					}

					if (!NativeMethods.IsHiddenMode(NativeMethods.GetAppSettings()))
					{
						if (mIsPopUpOrBalloon == true)
						{
							HWND__* hWndActive = NativeMethods.GetForegroundWindow();
							IntPtr ipHwnd = this.Handle;
							unsafe
							{
								HWND__* fromHwnd = (HWND__*)ipHwnd.ToPointer();
								HWND__* toHwnd = hWndActive;

								// The window is raised only when it lacks focus or is minimized.
								// Joining the input queues of the foreground thread and this
								// thread lets SetForegroundWindow take effect. The queues are
								// detached again, and ShowWindow with 9 (SW_RESTORE) un-minimizes
								// the window.
								if (!this.ContainsFocus || mIsMinimize)
								{
									uint val1 = NativeMethods.GetWindowThreadProcessId(toHwnd, null);
									uint val2 = NativeMethods.GetWindowThreadProcessId(fromHwnd, null);

									NativeMethods.AttachThreadInput((uint)val2, (uint)val1, 1);
									NativeMethods.SetForegroundWindow((HWND__*)fromHwnd);
									NativeMethods.AttachThreadInput((uint)val2, (uint)val1, 0);

									NativeMethods.ShowWindow((HWND__*)fromHwnd, 9);
									mIsMinimize = false;

									if (mKeyBlockTimer == null)
									{
										mKeyBlockTimer = new System.Timers.Timer();
										mKeyBlockTimer.Elapsed += new System.Timers.ElapsedEventHandler(KeyBlockTimerTick);
									}

									// mKeyBlockTimeout is in milliseconds. Zero disables the
									// block, so key presses are accepted at once.
									if (NativeMethods.mKeyBlockTimeout != 0)
									{
										mKeyBlockTimer.Interval = NativeMethods.mKeyBlockTimeout;
										mKeyBlockTimer.Enabled = true;
										mKeyBlock = true;
									}
									else
									{
										mKeyBlockTimer.Enabled = false;
										mKeyBlock = false;
									}
								}

								IntPtr ipHwnd2 = this.Handle;
								NativeMethods.BalloonAttach(mSoftPhoneIcon, ((HWND__*)ipHwnd2.ToPointer()));
							}
						}
						else if (!mIsPopUpOrBalloon && !mIsBalloonShow)
						{
							IntPtr ipHwnd = this.Handle;
							unsafe
							{
								NativeMethods.BalloonAttach(mSoftPhoneIcon, ((HWND__*)ipHwnd.ToPointer()));
							}

							NativeMethods.BalloonShowText(mSoftPhoneIcon, mlcdCapture.CaptureLcdText(1, 2, mLcdMatrix));
							mIsBalloonShow = true;
						}
					}
				}
			}

			// Steady off or steady amber on key 3584 ends the ring: the ring flag is cleared, and
			// the balloon is hidden and reset if it was shown.
			if (state == 0 || state == 8)
			{
				if (key == 3584)
				{
					if (NativeMethods.mKeyAnswerMode != 0 && this.mPhoneRing == true)
					{
						mPhoneRing = false;
					}

					if (mIsBalloonShow == true)
					{
						NativeMethods.BalloonHide(mSoftPhoneIcon);
						NativeMethods.BalloonReset(mSoftPhoneIcon);
						mIsBalloonShow = false;
					}
				}	
			}
		}

		/// <summary>
		/// Type 0 stops all LCD blinking, type 1 blinks an area given by all three parameters, and
		/// types 2 and 3 start or stop blinking for param2 alone. Other types are ignored.
		/// </summary>
		public void LcdBlink(uint type, uint param1, uint param2, uint param3)
		{
			switch (type)
			{
				case 0:
					mLcdMatrix.BlinkStop();
					break;

				case 1:
					mLcdMatrix.Blink((int)param1, (int)param2, (int)param3);
					break;

				case 2:
					mLcdMatrix.Blink((int)param2);
					break;

				case 3:
					mLcdMatrix.BlinkStop((int)param2);
					break;
			}
		}

		public unsafe void SetLcdCursorPos(int* in_newLine)
		{
			////Clear Cursor on Old Line
			if (NativeMethods.mLcdCursorLine >= 0)
				mLcdMatrix.SetText(' ', 0, NativeMethods.mLcdCursorLine, true);

			////Set Cursor on New Line	
			mLcdMatrix.SetText((char)mLcdCursor, 0, *in_newLine, true);
			NativeMethods.mLcdCursorLine = * in_newLine;
		}

		/// <summary>
		/// Stops the native recorder, ends the record button's blink with the amber colour and
		/// plays key-click tone 30.
		/// </summary>
		private unsafe void gui_stop_recording()
		{
			NativeMethods.RecorderStop(mRecorder);
			((ipptext.IBaseControl)userRecord).StopBlink(ipptext.IBaseControl.ELedColors.LED_AMBER);
			play_keyclick_tone(30);
		}

		/// <summary>
		/// The first pass builds the tray balloon and runs the load handler. A later pass in boot
		/// phase uninitializes the module and reloads it. mBootPhase is not cleared here.
		/// </summary>
		private unsafe void OnStateTriggered(object sender, EventArgs eArgs)
		{	
			mStateTimer.Enabled = false;

			if (mFirstRun == true)
			{
				mFirstRun = false;

				RunOnce();
				Event_OnLoad(null, null);
			}
			else if (mBootPhase == true)
			{
				UninitializeMcsModule();
				Event_OnLoad(null, null);
			}

			if (NativeMethods.IsHiddenMode(NativeMethods.GetAppSettings()) && mIsEngineReady == true)
				this.Window_Minimize();
		}

		/// <summary>
		/// Allocates 984 bytes and builds the balloon in them. The finally block frees the memory
		/// only if construction threw, because constructed is still false then. A failed allocation
		/// leaves the balloon null. The form handle and two localized strings are then registered
		/// with the balloon.
		/// </summary>
		private unsafe bool RunOnce()
		{
			notifyBalloon* balloonMemory = (notifyBalloon*)NativeMethods.Allocate(984);
			bool constructed = false;
			notifyBalloon* balloon;
			try
			{
				if (balloonMemory != null)
					balloon = NativeMethods.NotifyBalloonCreate(balloonMemory);
				else
					balloon = null;

				constructed = true;
			}
			finally
			{
				if (!constructed)
					NativeMethods.Free(balloonMemory);
			}
			this.mSoftPhoneIcon = balloon;

			NativeMethods.BalloonInit(mSoftPhoneIcon, 0);

			IntPtr ipHwnd = this.Handle;
			this.notifyBalloonHWND = (HWND__*)ipHwnd.ToPointer();

			NativeMethods.BalloonRegister(mSoftPhoneIcon, notifyBalloonHWND, mLangController.GetItem("main_gui", "X1"), mLangController.GetItem("main_gui", "Y7"));

			return true;
		}

		/// <summary>
		/// Each handler is removed before it is added, so repeated calls leave one subscription
		/// each; removing a handler that is not attached has no effect. Every branch enables
		/// mCallStateTimer and wires the record button. Only mIsTrialLicense differs: 0x8001 and
		/// 0x0001 give false, 0x0000 gives true.
		/// </summary>
		private void UpdateFeatureHandlers(int in_bits)
		{
			this.userPaste.Click -= new System.EventHandler(this.Events_OptionClick);
			this.userRecord.Click -= new System.EventHandler(this.Events_OptionClick);

			this.userPaste.Click += new System.EventHandler(this.Events_OptionClick);		

			if ((in_bits & 0x8000) != 0)
			{
				mIsTrialLicense = false;
				mCallStateTimer.Enabled = true;
				this.userRecord.Click += new System.EventHandler(this.Events_OptionClick);
			}
			else
			{
				if ((in_bits & 0x1) == 0)
				{
					mIsTrialLicense = true;
					mCallStateTimer.Enabled = true;
					this.userRecord.Click += new System.EventHandler(this.Events_OptionClick);
				}
				else
				{
					mIsTrialLicense = false;
					mCallStateTimer.Enabled = true;
					this.userRecord.Click += new System.EventHandler(this.Events_OptionClick);
				}
			}
		}

		/// <summary>
		/// The warning appears only while connected and idle, not during reconnects or shutdown.
		/// </summary>
		private void EventsCommon_BlockedClick(object sender, EventArgs e)
		{
			if (mDc == false && mIsReadyToShutdown == false && mConnecting == false)
			{
				System.Windows.Forms.MessageBox.Show(this,
					mLangController.GetItem("main_gui", "J5"),
					mLangController.GetItem("main_gui", "J3"),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// The level from the agent is clamped to at least 0 before it is cast to the indicator's
		/// level enum. The RTT text, built with two localized strings, goes into the tooltip.
		/// </summary>
		protected unsafe void PingTimerTick(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (mDc == false && mIsReadyToShutdown == false && mConnecting == false)
			{
				int rtt;
				int level;

				rtt = NativeMethods.PingGetRtt(mPing);
				level = NativeMethods.PingGetLevel(mPing, rtt);

				if (level < 0)
					level = 0;

				String strRtt = NativeMethods.PingFormatRtt(mPing, rtt, mLangController.GetItem("main_gui", "A83"), mLangController.GetItem("main_gui", "A91"));
				AdjustPingTooltip(strRtt);
				
				indicatorPing.CurrentLevel = (ipptext.PingLevel.ELevel)level;
			}
		}

		/// <summary>
		/// Runs only after error 24 and while pinging is enabled; any RTT other than -1 counts as a
		/// reply and requests a reconnect through mDc.
		/// </summary>
		protected unsafe void WatchTimerTick(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (mDisconnected && mPingEnabled)
			{
				NativeMethods.PingHost(mWatchTimerPing, mPbxIp, 2000);

				if (NativeMethods.PingGetRtt(mWatchTimerPing) != -1)
					mDc = true;
			}
		}

		/// <summary>
		/// Runs on a timer thread. It clears the LCD and sets mIsReadyToShutdown so callbacks and
		/// input are ignored, waits, then either reconnects or, when mClose is set, uninitializes
		/// and closes. mIsReadyToShutdown is cleared before InitializeMcsModule, so callbacks
		/// raised during initialization are handled. The Sleep calls block only this thread.
		/// </summary>
		protected void DcTimerTick(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (mDc && mIsReadyToShutdown == false)
			{
				mDtmTimer.Enabled = false;

				mDc = false;
				mConnecting = true;
				mLcdMatrix.ClearAll();

				mIsReadyToShutdown = true;
				NativeMethods.Sleep(300);

				if (mClose == false)
				{
					mDisconnected = false;

					if (mReconnect == false)
						mLcdMatrix.SetText(mLangController.GetItem("main_gui", "M1"), 0, 1);
			
					NativeMethods.Sleep(1000);
				
					UninitializeMcsModule();
					mIsReadyToShutdown = false;

					if (this.InitializeMcsModule() == 0)
					{
						mLcdMatrix.ClearAll();

						if (mReconnect == true)
							mDc = true;
						if (mTypeFault == true)
						{
							mDc = false;
							mBootPhase = true;

							// mStateTimer is a UI timer, so it is restarted through Invoke on the
							// LCD's thread.
							if (mLcdMatrix.InvokeRequired)
							{
								SyncThreadFuncDel sle = new SyncThreadFuncDel(SyncThreadFunction);
								mLcdMatrix.Invoke(sle, null);
							}
						}
						
					}
					else
					{
						mReconnect = false;
					}
			
					mConnecting = false;
				}
				else
				{
					UninitializeMcsModule();
					CloseApp();
				}
			}
		}

		/// <summary>
		/// Keyboard shortcuts: digits, * and # press dial keys, Enter and Escape press the
		/// navigation keys, space presses the speaker key, and letters press status and function
		/// keys in either case. Nothing happens while disconnected, connecting, shutting down or
		/// key-blocked.
		/// </summary>
		protected unsafe void Events_CommonKeyPress(object sender, KeyPressEventArgs e)
		{
			if (mDc == false && mIsReadyToShutdown == false && mConnecting == false && mKeyBlock == false)
			{
				//Prevents generation of other events
				if (mAnyKeyAnswer == true)
				{
					mAnyKeyAnswer = false;
					return;
				}

				switch(e.KeyChar)
				{
					case '\r':	// Enter
						EventsCommon_NavClick(navEnter, null);
						break;

					case '\x1B':	// Escape
						EventsCommon_NavClick(navCancel, null);
						break;

					case ' ':
						EventsCommon_FuncClick(funcSpphone, null);
						break;

					case '#':
						EventsCommon_DialPadClick(keyDialHash, null);
						break;


					case '*':
						EventsCommon_DialPadClick(keyDialAsterisk, null);
						break;

					case '0':
						EventsCommon_DialPadClick(keyDial0, null);
						break;

					case '1':
						EventsCommon_DialPadClick(keyDial1, null);
						break;

					case '2':
						EventsCommon_DialPadClick(keyDial2, null);
						break;

					case '3':
						EventsCommon_DialPadClick(keyDial3, null);
						break;

					case '4':
						EventsCommon_DialPadClick(keyDial4, null);
						break;

					case '5':
						EventsCommon_DialPadClick(keyDial5, null);
						break;

					case '6':
						EventsCommon_DialPadClick(keyDial6, null);
						break;

					case '7':
						EventsCommon_DialPadClick(keyDial7, null);
						break;

					case '8':
						EventsCommon_DialPadClick(keyDial8, null);
						break;

					case '9':
						EventsCommon_DialPadClick(keyDial9, null);
						break;

					case 'a':		// Autoanswer
					case 'A':
						EventsCommon_StatClick(statAutoAns, null);
						break;

					case 'c':		// Conference single or dual pad
					case 'C':
						EventsCommon_StatClick(statConf, null);
						break;

					case 'd':		// Forward&DND
					case 'D':
						EventsCommon_StatClick(statFwdDnd, null);
						break;

					case 'f':		// Recall single or dual pad
					case 'F':
						EventsCommon_FuncClick(funcRecall, null);
						break;

					case 'h':		// Hold single or dual pad
					case 'H':
						EventsCommon_FuncClick(funcHold, null);
						break;

					case 'i':		// Intercom
					case 'I':
						EventsCommon_StatClick(statIntercom, null);
						break;

					case 'o':		// User Options
					case 'O':
						Events_OptionClick(userOptions, null);
						break;

					case 'p':
					case 'P':
					case 'w':
					case 'W':
						EventsCommon_StatClick(statPause, null);
						break;

					case 'r':		// Redial
					case 'R':
						EventsCommon_FuncClick(funcRedial, null);
						break;

					case 's':		// Outline auto dial
					case 'S':
						EventsCommon_StatClick(statAutoDial, null);
						break;

					case 't':		// Transfer
					case 'T':
						EventsCommon_FuncClick(funcTransfer, null);
						break;

					default:
						return;
				}
			}
		}

		/// <summary>
		/// With no modifier, every key counts except the lock, print, pause, Windows and menu keys.
		/// With Alt, Shift or Control held, only digits, keypad digits and letters count; Ctrl+C is
		/// accepted and Alt+F4 is not.
		/// </summary>
		protected unsafe bool CheckValidKey(KeyEventArgs e)
		{
			if (!e.Alt && !e.Shift && !e.Control)
			{
				if (e.KeyCode == Keys.PrintScreen || e.KeyCode == Keys.CapsLock || e.KeyCode == Keys.NumLock ||
					e.KeyCode == Keys.Scroll || e.KeyCode == Keys.Pause || e.KeyCode == Keys.LWin ||
					e.KeyCode == Keys.RWin || e.KeyCode == Keys.Apps)
				{
					return false;
				}

				return true;
			}
			else if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
			{
				return true;
			}
			else if (e.KeyCode >= Keys.NumPad0 && e.KeyCode <= Keys.NumPad9)
			{
				return true;
			}
			else if (e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The LCD is split into four column regions, and clicks on them act as soft keys 0-3;
		/// other regions are ignored.
		/// </summary>
		protected void EventsLcd_ColumnClick(LcdMatrix.LcdColumnClickArgs eArgs)
		{
			switch(eArgs.Region)
			{
				case 0:
					EventsCommon_NavClick(softKey0, null);
					break;

				case 1:
					EventsCommon_NavClick(softKey1, null);
					break;

				case 2:
					EventsCommon_NavClick(softKey2, null);
					break;

				case 3:
					EventsCommon_NavClick(softKey3, null);
					break;
			}
		}

		/// <summary>
		/// Keys.Left through Keys.Down covers the four arrow keys. Treating them as input keys
		/// routes them to the key handlers instead of moving focus between controls.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			if (keyData >= Keys.Left && keyData <= Keys.Down)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Joins the foreground thread's input queue so this window can take the foreground, then
		/// shows and restores it.
		/// </summary>
		protected unsafe void Window_Restore()
		{
			int foreThreadID;
			int thisThreadID;

			foreThreadID = (int)NativeMethods.GetWindowThreadProcessId(NativeMethods.GetForegroundWindow(), null);
			
			IntPtr ipHwndThis = this.Handle;
			unsafe{thisThreadID = (int)NativeMethods.GetWindowThreadProcessId((HWND__*)ipHwndThis.ToPointer(), null);}

			NativeMethods.AttachThreadInput((uint)thisThreadID, (uint)foreThreadID, 1);

			IntPtr ipHwnd = this.Handle;
			unsafe{NativeMethods.SetForegroundWindow((HWND__*)ipHwnd.ToPointer());}

			NativeMethods.AttachThreadInput((uint)thisThreadID, (uint)foreThreadID, 0);

			
			// Visibility is restored only when mMinimizeMode is 0; other modes leave Visible as it
			// is.
			if (NativeMethods.mMinimizeMode == 0)
				this.Visible = true;

			this.WindowState = FormWindowState.Normal;

			IntPtr ipHwnd2 = this.Handle;
			unsafe
			{
				NativeMethods.ShowWindow((HWND__*)ipHwnd2.ToPointer(), 9);
			}

			mIsMinimize = false;
		}

		/// <summary>
		/// When bit 0x8000 is set, each click from the 21st on shows the warning; the count stops
		/// rising at 27.
		/// </summary>
		protected void EnforceKeyLimitation(object sender)
		{
			if (mClickCount < 27)
				mClickCount++;

			if ((mFeatureBits & 0x8000) != 0 && mClickCount > 20)
			{
				if (sender == phoneHook)
					mHookBlocked = true;

				System.Windows.Forms.MessageBox.Show(this, mLangController.GetItem("main_gui", "J5"), mLangController.GetItem("main_gui", "J3"), MessageBoxButtons.OK, MessageBoxIcon.Warning);

				if (sender == phoneHook)
					mHookBlocked = false;
			}
		}

		/// <summary>
		/// Ends the key block started by a ring; the timer is switched off, so it fires once.
		/// </summary>
		protected void KeyBlockTimerTick(object sender, System.Timers.ElapsedEventArgs e)
		{
			mKeyBlockTimer.Enabled = false;
			mKeyBlock = false;
		}

		/// <summary>
		/// Hides the window as well as minimizing it, and records the state that the ring handling
		/// reads.
		/// </summary>
		protected void Window_Minimize()
		{		
			this.Visible = false;
			this.WindowState = FormWindowState.Minimized;

			mIsMinimize = true;
		}

		protected delegate void SyncThreadFuncDel();
	}
}
