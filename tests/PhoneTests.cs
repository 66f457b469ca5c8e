/*
 * Runs each job of the main window end to end through Phone. Clicks, typed and pressed keys, and
 * LCD or flexible-key clicks must reach the fake PBX as KEY lines in order. LED, LCD, BLINK and
 * CURSOR lines from the PBX must show on the face, in the tray balloon or as a pop-up. The link
 * tests drop the connection or answer TYPEFAULT and follow the recovery. The rest cover layouts,
 * the licence warning, paste dial, the type dialog, recording, the tray and the ping indicator.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using IpptCtrl.Buttons;
using software_ippt;
using Xunit;

/// <summary>
/// The jobs of the main window, run as a user runs them against a PBX on this machine.
/// </summary>
public unsafe class PhoneTests
{
	/// <summary>
	/// mTooltip is private, so it is read by reflection.
	/// </summary>
	private static ToolTip Tooltip(Phone in_phone) =>
		(ToolTip)typeof(IpptGui).GetField("mTooltip", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(in_phone.Gui);

	[Fact]
	public void Start_OpensNormalLayoutWithLanguageCaptionsAndConnects()
	{
		using (Phone phone = new Phone())
		{
			Assert.Equal("Softphone", phone.Ui(() => phone.Gui.Text));
			Assert.Equal("REDIAL", phone.Ui(() => phone.Find<Control>("funcRedial").Text));
			Assert.True(phone.Ui(() => phone.Find<Control>("keyDial1").Visible && !phone.Find<Control>("keyDial1c").Visible));
			phone.Click("keyDial5");
			Assert.Equal("KEY 53", phone.Pbx.Next());
		}
	}

	[Fact]
	public void Layout_CompactAndBackSwitchesRegionControlsAndLcdRows()
	{
		using (Phone phone = new Phone())
		{
			Func<SizeF> regionSize = () => phone.Ui(() =>
			{
				using (Graphics graphics = phone.Gui.CreateGraphics())
					return phone.Gui.Region.GetBounds(graphics).Size;
			});
			// The normal face clips the window to 520 by 480 with six LCD rows; compact gives 300
			// by 200 with two rows.
			Assert.Equal(new SizeF(520, 480), regionSize());

			phone.Click("sysToLayoutCompact");
			Assert.Equal(new SizeF(300, 200), regionSize());
			Assert.True(phone.Ui(() => phone.Find<Control>("keyDial1c").Visible && !phone.Find<Control>("keyDial1").Visible));
			Assert.Equal(2, phone.Ui(() => phone.Find<IpptCtrl.Display.LcdMatrix>("mLcdMatrix").RowCount));

			phone.Click("sysToLayoutNormal");
			Assert.Equal(new SizeF(520, 480), regionSize());
			Assert.Equal(6, phone.Ui(() => phone.Find<IpptCtrl.Display.LcdMatrix>("mLcdMatrix").RowCount));
		}
	}

	[Fact]
	public void Keys_FaceKeyboardLcdAndFlexibleKeysSendTheirCodes()
	{
		using (Phone phone = new Phone())
		{
			phone.Click("statConf");
			phone.Click("funcRedial");
			phone.Type('h');
			phone.Type('#');
			phone.Press(Keys.Up);
			// A left click on the LCD at (140, 100) is expected to send 2580, the code mKeyCodes
			// gives softKey2.
			phone.Ui(() => Phone.Raise(phone.Find<Control>("mLcdMatrix"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 140, 100, 0)));
			phone.Ui(() => Phone.Raise(phone.Find<IpptCtrl.FlexibleKey.FKeyGroup>("flexibleKeys").mKeys[2], "OnClick", EventArgs.Empty));
			phone.Click("funcOffHook");

			// In order: statConf 2562, REDIAL 2567, 'h' sends nothing, '#' 35, Up 2572, the LCD
			// click 2580, flexible key 2 gives 3074, and off-hook 2561.
			foreach (string code in new[] { "2562", "2567", "2570", "35", "2572", "2580", "3074", "2561" })
				Assert.Equal("KEY " + code, phone.Pbx.Next());
			SoftphoneEngine engine = (SoftphoneEngine)typeof(IpptGui).GetField("mEngine", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(phone.Gui);
			Assert.Equal(30, engine.LastTone);
		}
	}

	[Fact]
	public void Licence_TheTwentyFirstPressShowsTheDemoWarning()
	{
		using (Phone phone = new Phone())
		{
			// Twenty presses pass without a warning; the 21st is posted because the warning it
			// opens is modal.
			for (int i = 0; i < 20; i++)
				phone.Click("keyDial1");
			Assert.DoesNotContain(phone.Ui(() => Application.OpenForms.Cast<Form>().ToArray()), f => f.Text == "Demo Version");

			phone.Post("keyDial2");
			Form warning = phone.Modal(f => f.Text == "Demo Version");
			phone.Ui(() => warning.Close());
		}
	}

	[Fact]
	public void Leds_PbxStatesLightAndBlinkKeys()
	{
		using (Phone phone = new Phone())
		{
			// "LED x 1" does not parse and row 9 is off the display, yet the LED lines after them
			// must still apply. funcOnHook becoming enabled shows that the last line has arrived.
			phone.Pbx.Send("LED x 1", "LCD 9 0 off the display", "LED 2562 2", "LED 3074 8", "LED 2566 8", "LED 2561 8");
			MultiStateButton conf = phone.Find<MultiStateButton>("statConf");
			MultiStateButton line = phone.Find<IpptCtrl.FlexibleKey.FKeyGroup>("flexibleKeys").mKeys[2];
			Phone.Until(() => phone.Ui(() => phone.Find<Control>("funcOnHook").Enabled));

			// As asserted, state 2 blinks statConf green, state 8 gives the line key steady amber,
			// and 2566 blinks both message keys.
			Assert.True(phone.Ui(() => conf.mBlinkTimer.Enabled && conf.mLedColor == MultiStateButton.ELedColors.LED_GREEN));
			Assert.True(phone.Ui(() => !line.mBlinkTimer.Enabled && line.mLedColor == MultiStateButton.ELedColors.LED_AMBER));
			Assert.True(phone.Ui(() => phone.Find<MultiStateButton>("funcMessage").mBlinkTimer.Enabled && phone.Find<MultiStateButton>("funcMessagec").mBlinkTimer.Enabled));
			Assert.False(phone.Ui(() => phone.Find<Control>("funcOffHook").Enabled));

			phone.Pbx.Send("LED 2562 0");
			// State 0 turns the LED off and stops the blinking.
			Phone.Until(() => phone.Ui(() => conf.mLedColor == MultiStateButton.ELedColors.LED_OFF && !conf.mBlinkTimer.Enabled));
		}
	}

	[Fact]
	public void Lcd_PbxWritesBlinksAndMovesTheCursor()
	{
		using (Phone phone = new Phone())
		{
			IpptCtrl.Display.LcdMatrix lcd = phone.Find<IpptCtrl.Display.LcdMatrix>("mLcdMatrix");
			phone.Pbx.Send("LCD 0 3 Hello PBX", "BLINK 2 0 1 0", "CURSOR 2", "CURSOR 4");
			// Waiting on the cursor, which is sent last, also covers the earlier lines. Moving
			// from 2 to 4 leaves the marker only at 4.
			Phone.Until(() => lcd.mMatrixGrid[0, 4] == 0x7E);
			Assert.Equal("Hello PBX", lcd.GetText(3, 0, 9));
			Assert.Equal(' ', lcd.mMatrixGrid[0, 2]);
			Assert.True(lcd.mBlinkGrid[5, 1] && !lcd.mBlinkGrid[5, 0]);

			phone.Pbx.Send("BLINK 0 0 0 0");
			Phone.Until(() => !lcd.mBlinkGrid[5, 1]);
		}
	}

	[Fact]
	public void Ringing_BalloonShowsTheFirstTwoLcdLinesAndHidesWhenRingingEnds()
	{
		using (Phone phone = new Phone())
		{
			NotifyIcon icon = (NotifyIcon)GCHandle.FromIntPtr(phone.Gui.mSoftPhoneIcon->mIcon).Target;
			phone.Pbx.Send("LCD 0 0 Incoming call", "LCD 1 0 From 201", "LED 3584 4");
			Phone.Until(() => phone.Ui(() => icon.BalloonTipText) != "");
			// The balloon joins the first two LCD lines, each padded to 24 characters.
			Assert.Equal("Incoming call".PadRight(24) + "From 201".PadRight(24), phone.Ui(() => icon.BalloonTipText));

			phone.Pbx.Send("LED 3584 0");
			Phone.Until(() => phone.Ui(() => icon.BalloonTipText) == "");
			phone.Pbx.Send("LED 3584 4");
			Phone.Until(() => phone.Ui(() => icon.BalloonTipText) != "");
		}
	}

	[Fact]
	public void Ringing_KeyAnswerInBalloonModeSendsSpPhoneOnceAndDropsOnlyTheAnsweringKey()
	{
		using (Phone phone = new Phone(config => NativeMethods.mKeyAnswerMode = 1))
		{
			MultiStateButton ring = phone.Find<MultiStateButton>("diodeMW");
			phone.Ui(() => phone.Gui.Focus());
			phone.Pbx.Send("LED 3584 4");
			Phone.Until(() => phone.Ui(() => ring.mBlinkTimer.Enabled));
			// The balloon leaves the keyboard with the phone.
			Assert.True(phone.Ui(() => phone.Gui.Focused));
			// First ring: Up answers (2561) without moving; D5 sends nothing by itself, and the
			// typed '5' sends 53.
			phone.Press(Keys.Up);
			phone.Press(Keys.D5);
			phone.Type('5');

			phone.Pbx.Send("LED 3584 0");
			Phone.Until(() => phone.Ui(() => !ring.mBlinkTimer.Enabled));
			phone.Pbx.Send("LED 3584 4");
			Phone.Until(() => phone.Ui(() => ring.mBlinkTimer.Enabled));
			// Second ring: A answers, its typed 'a' is dropped, and the later '5' sends 53.
			phone.Press(Keys.A);
			phone.Type('a');
			phone.Press(Keys.D5);
			phone.Type('5');
			foreach (string code in new[] { "2561", "53", "2561", "53" })
				Assert.Equal("KEY " + code, phone.Pbx.Next());
		}
	}

	[Fact]
	public void Ringing_PopUpBringsBackAMinimizedWindowAndBlocksKeysForAWhile()
	{
		using (Phone phone = new Phone(config => { config->mPopUpOnRing = 1; NativeMethods.mKeyBlockTimeout = 1500; }))
		{
			// The user works in the phone's window, then minimizes it.
			phone.Ui(() => phone.Gui.Focus());
			phone.Click("sysMinimize");
			Assert.False(phone.Ui(() => phone.Gui.Visible));
			phone.Pbx.Send("LED 3584 4");
			Phone.Until(() => phone.Ui(() => phone.Gui.Visible));

			// The '5' falls inside the 1500 ms key block after the pop-up and is dropped; the '6'
			// after it sends 54.
			phone.Type('5');
			Thread.Sleep(2500);
			phone.Type('6');
			Assert.Equal("KEY 54", phone.Pbx.Next());
		}
	}

	[Fact]
	public void Link_ALostPbxShowsL1AndTheWatchTimerReconnects()
	{
		using (Phone phone = new Phone())
		{
			IpptCtrl.Display.LcdMatrix lcd = phone.Find<IpptCtrl.Display.LcdMatrix>("mLcdMatrix");
			// The dropped link shows L1's text on row 1, and the reconnect's HELLO 1 must follow
			// within 15 s.
			phone.Pbx.Drop();
			Phone.Until(() => lcd.GetText(0, 1, 23) == "Link to the PBX is lost");
			Assert.Equal("HELLO 1", phone.Pbx.Next(15000));
			// Waiting here lets the reconnect on the UI thread finish before dialing.
			phone.Ui(() => 0);
			phone.Click("keyDial7");
			Assert.Equal("KEY 55", phone.Pbx.Next());
		}
	}

	[Fact]
	public void Link_ATypeFaultBringsTheTypeDialogBack()
	{
		using (Phone phone = new Phone())
		{
			// Every HELLO now gets TYPEFAULT. ERROR 26 brings up a disconnect box whose Yes
			// reconnects, and the fault opens the type dialog. Type 0 with the answer back to OK
			// reconnects as HELLO 0.
			phone.Pbx.Answer = "TYPEFAULT";
			phone.Pbx.Send("ERROR 26");
			phone.Modal(f => f.Text == "Link to PBX Disconnected").DialogResult = DialogResult.Yes;
			Assert.Equal("HELLO 1", phone.Pbx.Next(10000));

			ExtTypeSelection selection = (ExtTypeSelection)phone.Modal(f => f is ExtTypeSelection);
			phone.Pbx.Answer = "OK";
			phone.Ui(() => { selection.PbxType = 0; selection.DialogResult = DialogResult.OK; });
			Assert.Equal("HELLO 0", phone.Pbx.Next(10000));
		}
	}

	[Fact]
	public void Link_WithoutAPbxShowsL1()
	{
		// Nothing listens on port 1, so the connect fails and L1 shows; no HELLO is awaited.
		using (Phone phone = new Phone(config => config->mPbxPort = 1, false))
		{
			IpptCtrl.Display.LcdMatrix lcd = phone.Find<IpptCtrl.Display.LcdMatrix>("mLcdMatrix");
			Phone.Until(() => lcd.GetText(0, 1, 23) == "Link to the PBX is lost");
			ipptext.PingLevel indicator = phone.Find<ipptext.PingLevel>("indicatorPing");
			Phone.Until(() => phone.Ui(() => Tooltip(phone).GetToolTip(indicator)) == "The PBX does not answer the ping.");
			Assert.Equal(ipptext.PingLevel.ELevel.LEVEL_0, indicator.CurrentLevel);
		}
	}

	[Fact]
	public void Close_EndsTheProgram()
	{
		using (Phone phone = new Phone())
		{
			// sysClose only sets flags, yet the UI thread must end within 10 s.
			phone.Click("sysClose");
			Assert.True(phone.Ended(10000));
		}
	}

	[Fact]
	public void Ping_IndicatorShowsBarsAndTheRoundTrip()
	{
		using (Phone phone = new Phone())
		{
			ipptext.PingLevel indicator = phone.Find<ipptext.PingLevel>("indicatorPing");
			Phone.Until(() => indicator.CurrentLevel > ipptext.PingLevel.ELevel.LEVEL_0);
			Phone.Until(() => phone.Ui(() => Tooltip(phone).GetToolTip(indicator)).StartsWith("Round trip to the PBX: "));
			Assert.EndsWith(" ms", phone.Ui(() => Tooltip(phone).GetToolTip(indicator)));
		}
	}

	[Fact]
	public void PasteDial_DialsThePrefixAndTheNumbersDigits()
	{
		using (Phone phone = new Phone())
		{
			phone.Ui(() => Clipboard.SetText("030-1234 5678"));
			phone.Post("userPaste");
			PasteDial dial = (PasteDial)phone.Modal(f => f is PasteDial);
			phone.Ui(() =>
			{
				// The clipboard number appears in the dialog. Prefix type 1 with no prefix keeps
				// Dial disabled, and "9a" keeps only the 9.
				Assert.Equal("030-1234 5678", dial.Controls.Find("txtPhoneNum", true)[0].Text);
				((RadioButton)dial.Controls.Find("optPrefixType1", true)[0]).Checked = true;
				Assert.False(dial.Controls.Find("cmdDial", true)[0].Enabled);
				dial.Controls.Find("txtPrefixNum1", true)[0].Text = "9a";
				Assert.Equal("9", dial.Controls.Find("txtPrefixNum1", true)[0].Text);
				((Button)dial.Controls.Find("cmdDial", true)[0]).PerformClick();
			});
			Assert.Equal("KEY 2561", phone.Pbx.Next());
			// After 2561 come twelve keys, each code a character: 9 followed by the number's
			// digits without '-' or spaces.
			Assert.Equal("9030 1234 5678".Replace(" ", ""), string.Concat(Enumerable.Range(0, 12).Select(i => (char)int.Parse(phone.Pbx.Next().Substring(4)))));

			phone.Post("userPaste");
			dial = (PasteDial)phone.Modal(f => f is PasteDial && f.Visible);
			// The prefix is kept when the dialog opens again.
			Assert.Equal("9", phone.Ui(() => dial.Controls.Find("txtPrefixNum1", true)[0].Text));
			phone.Ui(() => dial.Close());
		}
	}

	[Fact]
	public void ExtensionType_TheStartDialogStoresTheChoiceAndConnectsWithIt()
	{
		// No connect is awaited because the dialog comes before any HELLO.
		using (Phone phone = new Phone(config => config->mShowTypeSelection = 1, false))
		{
			ExtTypeSelection selection = (ExtTypeSelection)phone.Modal(f => f is ExtTypeSelection);
			phone.Ui(() => { selection.PbxType = 0; selection.ShowAgain = false; selection.DialogResult = DialogResult.OK; });
			Assert.Equal("HELLO 0", phone.Pbx.Next());
			Assert.Equal(0, NativeMethods.GetAppSettings()->mShowTypeSelection);
			// The choice must reach both the settings and the application config file.
			Assert.Contains("<add key=\"PbxType\" value=\"0\" />", File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile));
		}
	}

	[Fact]
	public void Recording_TheRecordButtonWritesAWavFileOfTheRecordedTime()
	{
		// Old recordings are removed so exactly two new files are counted.
		string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "recordings");
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
		using (Phone phone = new Phone())
		{
			MultiStateButton record = phone.Find<MultiStateButton>("userRecord");
			phone.Click("userRecord");
			Assert.True(phone.Ui(() => record.mBlinkTimer.Enabled));
			Thread.Sleep(1000);
			phone.Click("userRecord");
			Assert.False(phone.Ui(() => record.mBlinkTimer.Enabled));
			// A second start and stop makes the second file.
			phone.Click("userRecord");
			phone.Click("userRecord");

			string[] files = Directory.GetFiles(folder).OrderBy(f => f).ToArray();
			Assert.Equal(2, files.Length);
			byte[] wav = File.ReadAllBytes(files[0]);
			Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
			// The 44-byte header holds the data length at byte 40, and that length must fit the
			// one-second gap between the clicks.
			Assert.Equal(wav.Length - 44, BitConverter.ToInt32(wav, 40));
			Assert.InRange(wav.Length - 44, 16000, 24000);
		}
	}

	[Fact]
	public void Window_MinimizeHidesAndTheTrayIconRestores()
	{
		using (Phone phone = new Phone())
		{
			phone.Click("sysMinimize");
			Assert.False(phone.Ui(() => phone.Gui.Visible));
			// The tray's NotifyIcon is reached through the GCHandle stored in mIcon.
			NotifyIcon icon = (NotifyIcon)GCHandle.FromIntPtr(phone.Gui.mSoftPhoneIcon->mIcon).Target;
			phone.Ui(() => Phone.Raise(icon, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)));
			Assert.True(phone.Ui(() => phone.Gui.Visible));
		}
	}

	[Fact]
	public void Window_HiddenModeStartsInTheTray()
	{
		using (Phone phone = new Phone(config => config->mHiddenMode = 1))
		{
			Phone.Until(() => !phone.Ui(() => phone.Gui.Visible));
		}
	}
}
