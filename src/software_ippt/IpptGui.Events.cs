/*
 * Connects the softphone window to its PBX and handles the window's own events. The constructor
 * loads the language file, the two layout images, the key codes and the timers. OnLoad reads the
 * settings and connects through a new SoftphoneEngine. Clicks on the face and key presses all end
 * in PressKey, which sends a code only while no disconnect, shutdown, connect or key block is
 * pending. Engine callbacks arrive on the engine's reader thread and are ignored once
 * mIsReadyToShutdown is set. The close button and a changed extension type only raise the flags
 * mDc and mClose; they do not disconnect here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using IpptCtrl.Buttons;

namespace software_ippt
{
	public partial class IpptGui
	{
		// The link to the PBX, new for each connection.
		private SoftphoneEngine mEngine;

		// Codes of the keys that have no LED (those take theirs from GetControlRef).
		private Dictionary<object, uint> mKeyCodes;

		public unsafe IpptGui()
		{
			mpSelf = this;
			CParamConfig* config = NativeMethods.GetAppSettings();
			mLangController = new CLangController();
			// The language file named in the settings is resolved against the program folder and
			// loaded before InitializeComponent, so InitializeLanguageSet finds its captions.
			mLangController.LoadData(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, NativeMethods.ReadString(config->mLanguageFile)));
			mlcdCapture = new LcdCaptureComponent();
			mPasteDial = new PasteDial();
			mEngine = new SoftphoneEngine(this);
			mLcdCursor = 0x7E;

			InitializeComponent();
			InitializeLanguageSet();

			// This must come after InitializeComponent, because its keys are the designer's
			// controls and a null key would make the Dictionary throw. Three pairs share a code:
			// funcMessage and funcMessagec, funcTransfer and funcTransferc, and funcOnHook and
			// funcOffHook.
			mKeyCodes = new Dictionary<object, uint> {
				{ funcMessage, 2566 }, { funcMessagec, 2566 }, { funcRedial, 2567 }, { funcTransfer, 2568 },
				{ funcTransferc, 2568 }, { funcRecall, 2569 }, { funcHold, 2570 }, { statPause, 2571 },
				{ navUp, 2572 }, { navDown, 2573 }, { navLeft, 2574 }, { navRight, 2575 }, { navEnter, 2576 },
				{ navCancel, 2577 }, { softKey0, 2578 }, { softKey1, 2579 }, { softKey2, 2580 }, { softKey3, 2581 },
				{ phoneHook, 2582 }, { funcOnHook, 2561 }, { funcOffHook, 2561 } };

			int x = 0, y = 0;
			mNormalLayoutBackground = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "normal.png"));
			mCompactLayoutBackground = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images", "compact.png"));
			// CreateRegion is given Color.Magenta for each background; x and y are passed by
			// pointer to both calls and are not read afterwards.
			mNormalLayoutRegion = CreateRegion((Bitmap)mNormalLayoutBackground, Color.Magenta, &x, &y);
			mCompactLayoutRegion = CreateRegion((Bitmap)mCompactLayoutBackground, Color.Magenta, &x, &y);

			mPing = NativeMethods.PingCreate();
			mWatchTimerPing = NativeMethods.PingCreate();
			mRecorder = (CRecorder*)NativeMethods.Allocate(sizeof(CRecorder));
			NativeMethods.BalloonClick += this.EventsTray_Click;

			// The System.Timers timers fire on pool threads. mStateTimer is a Forms timer, so it
			// ticks on the UI thread every 100 ms. mDtmTimer and mCallStateTimer get no handler
			// here.
			mDcTimer = new System.Timers.Timer(500);
			mDcTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.DcTimerTick);
			mWatchTimer = new System.Timers.Timer(5000);
			mWatchTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.WatchTimerTick);
			mPingTimer = new System.Timers.Timer(3000);
			mPingTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.PingTimerTick);
			mDtmTimer = new System.Timers.Timer(1000);
			mCallStateTimer = new System.Windows.Forms.Timer(this.components);
			mStateTimer = new System.Windows.Forms.Timer(this.components);
			mStateTimer.Interval = 100;
			mStateTimer.Tick += new EventHandler(this.OnStateTriggered);

			RefreshLayout();
			mDcTimer.Enabled = true;
			mWatchTimer.Enabled = true;
			mPingTimer.Enabled = true;
			mStateTimer.Enabled = true;
		}

		private unsafe void Event_OnLoad(object sender, EventArgs e)
		{
			CParamConfig* config = NativeMethods.GetAppSettings();
			mPbxIp = config->mPbxIp;
			mPbxType = config->mPbxType;
			mPingEnabled = config->mPingEnabled != 0;
			mIsPopUpOrBalloon = config->mPopUpOnRing != 0;

			// The type dialog opens when the settings ask for it, or when an earlier type fault
			// left mTypeFault set.
			if (config->mShowTypeSelection != 0 || mTypeFault)
				ShowTypeSelection();

			// Both flags are cleared before connecting, because InitializeMcsModule sets
			// mTypeFault again on a TYPEFAULT answer. Only that case runs SyncThreadFunction in
			// the boot phase.
			mTypeFault = false;
			mBootPhase = false;
			if (InitializeMcsModule() == 0 && mTypeFault)
			{
				mBootPhase = true;
				SyncThreadFunction();
			}
		}

		/// <summary>
		/// Connects to the PBX: 0 when connected or when the PBX refuses the type (mTypeFault).
		/// </summary>
		private unsafe int InitializeMcsModule()
		{
			mEngine = new SoftphoneEngine(this);
			int result = mEngine.Connect(new IPAddress(mPbxIp).ToString(), NativeMethods.GetAppSettings()->mPbxPort, mPbxType);
			// A type fault returns 0 like a success; callers tell the two apart by mTypeFault, and
			// the engine is not marked ready.
			if (result == SoftphoneEngine.TYPE_FAULT)
			{
				mTypeFault = true;
				return 0;
			}
			// Any other failure, such as NO_ANSWER, is reported as error 24, the same code as a
			// lost link, and the engine's result is returned.
			if (result != SoftphoneEngine.CONNECTED)
			{
				cb_func_state_error(24, 0, 0);
				return result;
			}

			// Only a connected engine is marked ready, and its feature bits reach the handlers and
			// the paste dialog before pinging starts.
			mIsEngineReady = true;
			mFeatureBits = SoftphoneEngine.FeatureBits;
			UpdateFeatureHandlers(mFeatureBits);
			mPasteDial.SetFeatures(mFeatureBits);
			NativeMethods.PingStart(mPing, mPbxIp, 3000);
			return 0;
		}

		private unsafe void UninitializeMcsModule()
		{
			// The ready flag drops before the link closes; Close itself reports no error.
			mIsEngineReady = false;
			NativeMethods.PingStop(mPing);
			mEngine.Close();
		}

		private void CloseApp()
		{
			// When called off the UI thread, the method posts itself and returns, so the body only
			// runs on the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(CloseApp));
				return;
			}
			if (mRecordingMode != 0)
			{
				mRecordingMode = 0;
				gui_stop_recording();
			}
			Application.Exit();
		}

		public uint cb_func_lcd_text(int in_row, int in_col, string in_text)
		{
			// After shutdown has begun the text is ignored; 0 is returned either way.
			if (mIsReadyToShutdown)
				return 0;

			// The callback gives the row first, while SetText takes the column before the row.
			mLcdMatrix.SetText(in_text, in_col, in_row);
			return 0;
		}

		public uint cb_func_lcd_blink(uint type, uint param1, uint param2, uint param3)
		{
			if (mIsReadyToShutdown)
				return 0;

			// Invoke runs LcdBlink on the LCD's UI thread and waits until it is done.
			if (mLcdMatrix.InvokeRequired)
			{
				LcdBlinkDel lbe = new LcdBlinkDel(LcdBlink);
				mLcdMatrix.Invoke(lbe, new Object[] {type, param1, param2, param3});
			}

			return 0;
		}

		private void LedSetAll(bool in_on)
		{
			// Codes 2560 to 2566 are the seven keys whose controls come from GetControlRef,
			// followed by every flexible key. On gives steady green and off clears the LED.
			for (uint key = 2560; key <= 2566; key++)
				GetControlRef(key).StopBlink(in_on ? ipptext.IBaseControl.ELedColors.LED_GREEN : ipptext.IBaseControl.ELedColors.LED_OFF);

			for (int index = 0; index < flexibleKeys.MaxKeyCount; index++)
				flexibleKeys.SetButtonStopBlink(index, in_on ? MultiStateButton.ELedColors.LED_GREEN : MultiStateButton.ELedColors.LED_OFF);
		}

		private uint GetControlKey(object in_control)
		{
			// GetControlRef's seven codes are tried first, then mKeyCodes. A control found in
			// neither gives 0, which PressKey sends like any other code.
			for (uint key = 2560; key <= 2566; key++)
				if (GetControlRef(key) == in_control)
					return key;

			uint code;
			return mKeyCodes.TryGetValue(in_control, out code) ? code : 0;
		}

		/// <summary>
		/// A key press while the link is up: counted, sent to the PBX and heard as a click.
		/// </summary>
		private void PressKey(object in_sender, uint in_code)
		{
			if (mDc == false && mIsReadyToShutdown == false && mConnecting == false && mKeyBlock == false)
			{
				// Every accepted press passes EnforceKeyLimitation first; in the tests the 21st
				// press opens the Demo Version warning.
				EnforceKeyLimitation(in_sender);
				mEngine.SendKey(in_code);
				// The engine keeps this 30 as LastTone.
				play_keyclick_tone(30);
			}
		}

		private void play_keyclick_tone(int in_duration)
		{
			mEngine.PlayTone(in_duration);
		}

		private void EventsCommon_DialPadClick(object sender, EventArgs e)
		{
			// The code is the first character of the button's caption: a "5" key sends 53.
			PressKey(sender, ((Control)sender).Text[0]);
		}

		private void EventsCommon_NavClick(object sender, EventArgs e)
		{
			PressKey(sender, GetControlKey(sender));
		}

		private void EventsCommon_FuncClick(object sender, EventArgs e)
		{
			PressKey(sender, GetControlKey(sender));
		}

		private void EventsCommon_StatClick(object sender, EventArgs e)
		{
			PressKey(sender, GetControlKey(sender));
		}

		private void EventsCommon_HookClick(object sender, EventArgs e)
		{
			if (mHookBlocked == false)
				PressKey(sender, GetControlKey(sender));
		}

		private void EventsFlexible_KeyClick(int in_index)
		{
			// flexibleKeys stands in as the sender for the key limit, and GetLineControlKey turns
			// the index into the code.
			PressKey(flexibleKeys, GetLineControlKey(in_index));
		}

		private unsafe void Events_OptionClick(object sender, EventArgs e)
		{
			if (sender == userOptions)
			{
				// Only a type change made while connected raises mDc.
				if (ShowTypeSelection() && mIsEngineReady)
					mDc = true;
			}
			else if (sender == userPaste && mIsDialPasteShow == false)
			{
				mIsDialPasteShow = true;
				mPasteDial.InitializeLanguageSet(mLangController);
				mPasteDial.SetFeatures(mFeatureBits);
				if (mPasteDial.ShowDialog(this) == DialogResult.OK)
				{
					// funcSpphone is pressed first (KEY 2561 in the tests), then each character of
					// the number is sent as its own code through PressKey's guards.
					EventsCommon_FuncClick(funcSpphone, null);
					foreach (char digit in mPasteDial.mDestNum.Text)
						PressKey(userPaste, digit);
				}
				mIsDialPasteShow = false;
			}
			else if (sender == userRecord && mRecordingMode == 0)
			{
				// Mode 0 starts recording into the configured folder under the program folder and
				// blinks the button amber; any other mode stops it, so clicks alternate.
				mRecordingMode = 1;
				NativeMethods.RecorderStart(mRecorder, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, NativeMethods.ReadString(NativeMethods.GetAppSettings()->mRecordingFolder)));
				((ipptext.IBaseControl)userRecord).StartBlink(ipptext.IBaseControl.ELedColors.LED_AMBER, ipptext.IBaseControl.EBlinkCategory.BLINK_08HZ);
				play_keyclick_tone(30);
			}
			else if (sender == userRecord)
			{
				mRecordingMode = 0;
				gui_stop_recording();
			}
		}

		/// <summary>
		/// The extension-type dialog; true when OK changed the type. The choice goes to the settings.
		/// </summary>
		private unsafe bool ShowTypeSelection()
		{
			// Cancel returns false and stores nothing. OK stores the type and the show-again
			// choice even when they are unchanged, and returns true only when the type differs:
			// picking type 1 again gives false.
			using (ExtTypeSelection selection = new ExtTypeSelection())
			{
				selection.InitializeLanguageSet(mLangController);
				selection.PbxType = mPbxType;
				selection.ShowAgain = NativeMethods.GetAppSettings()->mShowTypeSelection != 0;
				if (selection.ShowDialog(this) != DialogResult.OK)
					return false;

				NativeMethods.SetTypeSelection(selection.PbxType, selection.ShowAgain);
				bool changed = selection.PbxType != mPbxType;
				mPbxType = selection.PbxType;
				return changed;
			}
		}

		/// <summary>
		/// Arrow keys press the navigation keys; while ringing in key-answer mode any valid key answers.
		/// </summary>
		private void Events_KeyDown(object sender, KeyEventArgs e)
		{
			// Only the answering key's own character is dropped (an arrow types none).
			mAnyKeyAnswer = false;
			// While ringing, the first key CheckValidKey accepts answers through funcSpphone and
			// does nothing else; clearing mPhoneRing means later keys act normally.
			if (mPhoneRing && CheckValidKey(e))
			{
				mPhoneRing = false;
				mAnyKeyAnswer = true;
				EventsCommon_FuncClick(funcSpphone, null);
				return;
			}

			switch (e.KeyCode)
			{
				case Keys.Up:
					EventsCommon_NavClick(navUp, null);
					break;

				case Keys.Down:
					EventsCommon_NavClick(navDown, null);
					break;

				case Keys.Left:
					EventsCommon_NavClick(navLeft, null);
					break;

				case Keys.Right:
					EventsCommon_NavClick(navRight, null);
					break;
			}
		}

		private void EventsSys_LayoutClick(object sender, EventArgs e)
		{
			// The old region is kept until RefreshLayout has installed the new one, and only then
			// disposed.
			mNormalLayout = sender == sysToLayoutNormal;
			Region previous = Region;
			RefreshLayout();
			previous.Dispose();
			// The window takes the layout's size too, for window systems that only clip its painting to the region.
			ClientSize = BackgroundImage.Size;
		}

		private void EventsSys_MinimizeClick(object sender, EventArgs e)
		{
			Window_Minimize();
		}

		private void EventsSys_CloseClick(object sender, EventArgs e)
		{
			// Only flags are set here; this handler does not close the window.
			mClose = true;
			mDc = true;
		}

		private void EventsTray_Click(IntPtr in_owner)
		{
			// Balloon clicks are reported for any owner, and only this window's own balloon
			// restores it.
			if (in_owner == Handle)
				Window_Restore();
		}

		private void AdjustPingTooltip(string in_text)
		{
			// The tooltip change is posted to the UI thread without waiting, so any thread may
			// call this.
			BeginInvoke(new MethodInvoker(delegate { mTooltip.SetToolTip(indicatorPing, in_text); }));
		}
	}
}
