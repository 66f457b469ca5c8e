/*
 * Supplies the key and indicator classes of the phone face, mostly thin subclasses of
 * StandardButton and MultiStateButton that fix a caption, a round shape or an LED. IBaseControl
 * lets a caller light or blink an LED key with its own enums, which RectButtonEx maps onto
 * MultiStateButton's by casting. Round keys rebuild an elliptic region on each resize. PingLevel
 * draws up to four bars and may be set from another thread.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using IpptCtrl.Buttons;

namespace ipptext
{
	/// <summary>
	/// A face control with an LED that the PBX lights and blinks.
	/// </summary>
	public interface IBaseControl
	{
		enum ELedColors { LED_OFF, LED_GREEN, LED_AMBER }

		enum EBlinkCategory { BLINK_08HZ, BLINK_04HZ, BLINK_15HZ, BLINK_25HZ, BLINK_FAST, BLINK_RAPID }

		void StartBlink(ELedColors in_color, EBlinkCategory in_category);

		void StopBlink(ELedColors in_color);
	}

	public class RectButton : StandardButton
	{
	}

	public class RectButtonThin : RectButton
	{
	}

	/// <summary>
	/// A key with an LED; the colours and rates of IBaseControl are those of MultiStateButton.
	/// </summary>
	public class RectButtonEx : MultiStateButton, IBaseControl
	{
		void IBaseControl.StartBlink(IBaseControl.ELedColors in_color, IBaseControl.EBlinkCategory in_category)
		{
			// The casts keep the numeric value, so BLINK_15HZ becomes BLINKTYPE_00_15HZ and
			// LED_AMBER becomes LED_AMBER only because both pairs of enums list their members in
			// the same order; reordering either one breaks the mapping.
			StartBlink((ELedColors)in_color, (EBlinkModes)in_category);
		}

		void IBaseControl.StopBlink(IBaseControl.ELedColors in_color)
		{
			StopBlink((ELedColors)in_color);
		}
	}

	/// <summary>
	/// The message-waiting lamp: an LED alone.
	/// </summary>
	public class RectButtonLamp : RectButtonEx
	{
		public RectButtonLamp()
		{
			// Without a border the lamp shows as its LED strip and background rather than as a
			// framed key.
			FlatAppearance.BorderSize = 0;
		}
	}

	public class RoundButton : RectButton
	{
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Reshapes on each size change so the ellipse always fills the current client area.
			Round(this);
		}

		internal static void Round(Control in_key)
		{
			// The old region is kept until the new one is set, so the control never holds a
			// disposed region; the last one is freed by StandardButton.Dispose.
			Region previous = in_key.Region;
			using (GraphicsPath outline = new GraphicsPath())
			{
				outline.AddEllipse(in_key.ClientRectangle);
				in_key.Region = new Region(outline);
			}
			if (previous != null)
				previous.Dispose();
		}
	}

	public class RoundButtonMini : RoundButton
	{
	}

	public class RoundButtonEx : RectButtonEx
	{
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// RoundButtonEx derives from the LED key, not from RoundButton, so it calls the shared
			// shaping helper directly.
			RoundButton.Round(this);
		}
	}

	public class RectButtonDial1 : RectButton { public RectButtonDial1() { Text = "1"; } }
	public class RectButtonDial2 : RectButton { public RectButtonDial2() { Text = "2"; } }
	public class RectButtonDial3 : RectButton { public RectButtonDial3() { Text = "3"; } }
	public class RectButtonDial4 : RectButton { public RectButtonDial4() { Text = "4"; } }
	public class RectButtonDial5 : RectButton { public RectButtonDial5() { Text = "5"; } }
	public class RectButtonDial6 : RectButton { public RectButtonDial6() { Text = "6"; } }
	public class RectButtonDial7 : RectButton { public RectButtonDial7() { Text = "7"; } }
	public class RectButtonDial8 : RectButton { public RectButtonDial8() { Text = "8"; } }
	public class RectButtonDial9 : RectButton { public RectButtonDial9() { Text = "9"; } }
	public class RectButtonDial0 : RectButton { public RectButtonDial0() { Text = "0"; } }
	public class RectButtonDialAsterisk : RectButton { public RectButtonDialAsterisk() { Text = "*"; } }
	public class RectButtonDialHash : RectButton { public RectButtonDialHash() { Text = "#"; } }

	public class NavKeyNorth : RectButton { public NavKeyNorth() { Text = "\u25B2"; } }
	public class NavKeyEast : RectButton { public NavKeyEast() { Text = "\u25BA"; } }
	public class NavKeySouth : RectButton { public NavKeySouth() { Text = "\u25BC"; } }
	public class NavKeyWest : RectButton { public NavKeyWest() { Text = "\u25C4"; } }
	public class NavEnter : RectButton { }
	public class NavCancel : RectButton { }
	public class HookHandle : RectButton { }
	public class SystemMinimize : RectButton { public SystemMinimize() { Text = "_"; } }
	public class SystemClose : RectButton { public SystemClose() { Text = "x"; } }

	/// <summary>
	/// The ipptext name of the LCD.
	/// </summary>
	public class LcdMatrix : IpptCtrl.Display.LcdMatrix
	{
	}

	/// <summary>
	/// The link-quality indicator: CurrentLevel bars out of four.
	/// </summary>
	public class PingLevel : System.Windows.Forms.Control
	{
		public enum ELevel { LEVEL_0, LEVEL_1, LEVEL_2, LEVEL_3, LEVEL_4 }

		private ELevel mCurrentLevel = ELevel.LEVEL_0;

		public PingLevel()
		{
			SetStyle(ControlStyles.Selectable, false);
		}

		public ELevel CurrentLevel
		{
			get { return mCurrentLevel; }
			set
			{
				mCurrentLevel = value;
				// The ping timer sets it from its own thread.
				if (InvokeRequired)
					BeginInvoke(new MethodInvoker(Invalidate));
				else
					Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			for (int bar = 0; bar < 4; bar++)
			{
				// Each bar is a quarter of the height taller than the last: with Height 16 the
				// bars are 4, 8, 12 and 16 px high.
				int height = (bar + 1) * Height / 4;
				// A bar is lit when its index is below the level, so LEVEL_2 lights the two
				// shortest bars and LEVEL_0 lights none; the width minus one leaves a 1 px gap.
				e.Graphics.FillRectangle(bar < (int)mCurrentLevel ? Brushes.LimeGreen : Brushes.DimGray,
					bar * Width / 4, Height - height, Width / 4 - 1, height);
			}
		}
	}
}
