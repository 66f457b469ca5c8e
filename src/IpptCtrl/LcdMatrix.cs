using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace IpptCtrl.Display
{
	/// <summary>
	/// The phone's LCD: 24 columns by RowCount rows of display codes, drawn through the display
	/// character table of LcdCaptureComponent. Cells may blink; a click on the bottom row reports
	/// the soft-key region under it.
	/// </summary>
	public class LcdMatrix : System.Windows.Forms.Control
	{
		private const int mColumns = 24;
		private const int mMaxRows = 6;
		private const int mCellWidth = 11;
		private const int mCellHeight = 18;

		/// <summary>Display codes by [column, row].</summary>
		public char[,] mMatrixGrid = new char[mColumns, mMaxRows];

		internal readonly bool[,] mBlinkGrid = new bool[mColumns, mMaxRows];
		private bool mBlinkHidden;
		private int mRowCount = mMaxRows;
		private readonly Timer mBlinkTimer = new Timer();
		private static readonly LcdCaptureComponent mCharacters = new LcdCaptureComponent();

		public class LcdColumnClickArgs : EventArgs
		{
			/// <summary>The soft-key region 0..3 under the click.</summary>
			public readonly int Region;

			public LcdColumnClickArgs(int in_region)
			{
				Region = in_region;
			}
		}

		public delegate void LcdColumnClickHandler(LcdColumnClickArgs eArgs);

		public event LcdColumnClickHandler ColumnClick;

		public LcdMatrix()
		{
			DoubleBuffered = true;
			SetStyle(ControlStyles.Selectable, false);
			BackColor = Color.FromArgb(180, 200, 160);
			ForeColor = Color.Black;
			Font = new Font(FontFamily.GenericMonospace, 9f, FontStyle.Bold);
			Size = new Size(mColumns * mCellWidth, mMaxRows * mCellHeight);
			ClearAll();
			// The timer always runs, so blinking can be set from any thread.
			mBlinkTimer.Interval = 500;
			mBlinkTimer.Tick += delegate { mBlinkHidden = !mBlinkHidden; Invalidate(); };
			mBlinkTimer.Enabled = true;
		}

		public int RowCount
		{
			get { return mRowCount; }
			set
			{
				mRowCount = value;
				Size = new Size(mColumns * mCellWidth, value * mCellHeight);
				Redraw();
			}
		}

		public void ClearAll()
		{
			for (int row = 0; row < mMaxRows; row++)
				for (int col = 0; col < mColumns; col++)
					mMatrixGrid[col, row] = ' ';
			BlinkStop();
		}

		public void SetText(string in_text, int in_col, int in_row)
		{
			for (int i = 0; i < in_text.Length && in_col + i < mColumns; i++)
				mMatrixGrid[in_col + i, in_row] = in_text[i];
			Redraw();
		}

		public void SetText(char in_code, int in_col, int in_row, bool in_redraw)
		{
			mMatrixGrid[in_col, in_row] = in_code;
			if (in_redraw)
				Redraw();
		}

		/// <summary>
		/// in_length codes from (in_col, in_row) on, row by row; it ends at the last cell.
		/// </summary>
		public string GetText(int in_col, int in_row, int in_length)
		{
			StringBuilder text = new StringBuilder();
			for (int cell = in_row * mColumns + in_col; cell < in_row * mColumns + in_col + in_length && cell < mColumns * mMaxRows; cell++)
				text.Append(mMatrixGrid[cell % mColumns, cell / mColumns]);
			return text.ToString();
		}

		public void Blink(int in_row, int in_col, int in_length)
		{
			for (int cell = in_row * mColumns + in_col; cell < in_row * mColumns + in_col + in_length && cell < mColumns * mMaxRows; cell++)
				mBlinkGrid[cell % mColumns, cell / mColumns] = true;
			Redraw();
		}

		public void Blink(int in_line)
		{
			Blink(in_line, 0, mColumns);
		}

		public void BlinkStop()
		{
			Array.Clear(mBlinkGrid, 0, mBlinkGrid.Length);
			Redraw();
		}

		public void BlinkStop(int in_line)
		{
			for (int col = 0; col < mColumns; col++)
				mBlinkGrid[col, in_line] = false;
			Redraw();
		}

		// Callers write from the engine's and the timers' threads.
		private void Redraw()
		{
			if (InvokeRequired)
				BeginInvoke(new MethodInvoker(Invalidate));
			else
				Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				for (int row = 0; row < mRowCount; row++)
					for (int col = 0; col < mColumns; col++)
						if (!(mBlinkHidden && mBlinkGrid[col, row]))
							e.Graphics.DrawString(mCharacters.SPCharToUnicode(mMatrixGrid[col, row]), Font, brush, col * mCellWidth, row * mCellHeight + 2);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Y / mCellHeight == mRowCount - 1 && ColumnClick != null)
				ColumnClick(new LcdColumnClickArgs(Math.Min(3, e.X * 4 / Width)));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				mBlinkTimer.Dispose();
			base.Dispose(disposing);
		}
	}
}
