/*
 * Builds a scrolling panel of 48 LED keys captioned CO 1 to CO 48 in two columns. A click raises
 * KeyClick with that key's index, and blink start and stop requests for an index are passed on to
 * that key's MultiStateButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IpptCtrl.Buttons;

namespace IpptCtrl.FlexibleKey
{
	/// <summary>
	/// The flexible (line) keys: MaxKeyCount keys with LEDs in a scrolling column.
	/// </summary>
	public class FKeyGroup : System.Windows.Forms.Panel
	{
		public delegate void KeyClickHandler(int in_index);

		/// <summary>Raised with the index of the key that was clicked.</summary>
		public event KeyClickHandler KeyClick;

		internal readonly MultiStateButton[] mKeys = new MultiStateButton[48];

		public FKeyGroup()
		{
			AutoScroll = true;
			for (int i = 0; i < mKeys.Length; i++)
			{
				// A fresh copy is taken on each pass, so each click delegate reports its own key's
				// index rather than the loop's final value.
				int index = i;
				mKeys[i] = new MultiStateButton();
				mKeys[i].Text = "CO " + (i + 1);
				// Two keys to a row, 68 px apart across and 26 px down: key 5 is column 1, row 2,
				// so its bounds start at (70, 54).
				mKeys[i].Bounds = new Rectangle(2 + (i % 2) * 68, 2 + (i / 2) * 26, 66, 24);
				mKeys[i].Click += delegate { if (KeyClick != null) KeyClick(index); };
				Controls.Add(mKeys[i]);
			}
		}

		public int MaxKeyCount
		{
			get { return mKeys.Length; }
		}

		public void SetButtonStartBlink(int in_index, MultiStateButton.ELedColors in_color, MultiStateButton.EBlinkModes in_mode)
		{
			// An index outside 0..MaxKeyCount-1 is ignored without error; the same holds for
			// stopping.
			if (in_index >= 0 && in_index < mKeys.Length)
				mKeys[in_index].StartBlink(in_color, in_mode);
		}

		public void SetButtonStopBlink(int in_index, MultiStateButton.ELedColors in_color)
		{
			if (in_index >= 0 && in_index < mKeys.Length)
				mKeys[in_index].StopBlink(in_color);
		}
	}
}
