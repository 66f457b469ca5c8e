using System;
using System.Drawing;
using System.Windows.Forms;

namespace IpptCtrl.Buttons
{
	/// <summary>
	/// A key of the phone face: a flat button that shows its caption.
	/// </summary>
	public class StandardButton : System.Windows.Forms.Button
	{
		private static readonly Font mKeyFont = new Font(FontFamily.GenericSansSerif, 6.5f);

		public StandardButton()
		{
			FlatStyle = FlatStyle.Flat;
			BackColor = Color.Gainsboro;
			// Keys never take the focus, so Enter and Space reach the window's own handlers.
			SetStyle(ControlStyles.Selectable, false);
			Font = mKeyFont;
		}

		protected override void Dispose(bool disposing)
		{
			// A round key's region is its own; Mono's finalizer thread must not be left to free it.
			if (disposing && Region != null)
				Region.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// A key with an LED at its top: dark, lit in a colour, or blinking at a rate.
	/// </summary>
	public class MultiStateButton : StandardButton
	{
		public enum ELedColors { LED_OFF, LED_GREEN, LED_AMBER }

		public enum EBlinkModes { BLINKTYPE_00_08HZ, BLINKTYPE_00_04HZ, BLINKTYPE_00_15HZ, BLINKTYPE_00_25HZ, BLINKTYPE_FAST, BLINKTYPE_RAPID }

		// Blink rates in tenths of a hertz, in the order of EBlinkModes.
		private static readonly int[] mBlinkRates = { 8, 4, 15, 25, 40, 80 };

		internal ELedColors mLedColor = ELedColors.LED_OFF;
		internal bool mLedLit;
		internal readonly Timer mBlinkTimer = new Timer();

		public MultiStateButton()
		{
			mBlinkTimer.Tick += delegate { mLedLit = !mLedLit; Invalidate(); };
		}

		public void StartBlink(ELedColors in_color, EBlinkModes in_mode)
		{
			mLedColor = in_color;
			mLedLit = true;
			// The LED toggles twice a period.
			mBlinkTimer.Interval = 5000 / mBlinkRates[(int)in_mode];
			mBlinkTimer.Enabled = true;
			Invalidate();
		}

		public void StopBlink(ELedColors in_color)
		{
			mBlinkTimer.Enabled = false;
			mLedColor = in_color;
			mLedLit = true;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Color led = Color.DimGray;
			if (mLedLit && mLedColor == ELedColors.LED_GREEN)
				led = Color.LimeGreen;
			else if (mLedLit && mLedColor == ELedColors.LED_AMBER)
				led = Color.Orange;
			using (SolidBrush brush = new SolidBrush(led))
				e.Graphics.FillRectangle(brush, Width / 2 - 5, 3, 10, 4);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				mBlinkTimer.Dispose();
			base.Dispose(disposing);
		}
	}
}
