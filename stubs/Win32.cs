// Stand-in for the Win32 window calls that the main window makes (user32/kernel32). Each is done
// with Windows Forms on the form that a handle belongs to; thread input cannot be attached there.
using System;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// A window handle, as the Win32 headers name it.
/// </summary>
public struct HWND__
{
}

public static unsafe partial class NativeMethods
{
	public static HWND__* GetForegroundWindow()
	{
		Form active = Form.ActiveForm;
		return active == null ? null : (HWND__*)active.Handle.ToPointer();
	}

	/// <summary>
	/// The managed id of the thread that runs the window (0 for no window).
	/// </summary>
	public static uint GetWindowThreadProcessId(HWND__* in_window, uint* out_processId)
	{
		Control window = Control.FromHandle(new IntPtr(in_window));
		if (window == null)
			return 0;
		return (uint)(int)window.Invoke(new Func<int>(delegate { return Thread.CurrentThread.ManagedThreadId; }));
	}

	public static int AttachThreadInput(uint in_attach, uint in_attachTo, int in_doAttach)
	{
		return 1;
	}

	public static int SetForegroundWindow(HWND__* in_window)
	{
		Form window = Control.FromHandle(new IntPtr(in_window)) as Form;
		if (window == null)
			return 0;
		window.Activate();
		return 1;
	}

	/// <summary>
	/// 9 (SW_RESTORE) shows the window in its normal state; others are not used.
	/// </summary>
	public static int ShowWindow(HWND__* in_window, int in_command)
	{
		Form window = Control.FromHandle(new IntPtr(in_window)) as Form;
		if (window == null || in_command != 9)
			return 0;
		window.Visible = true;
		window.WindowState = FormWindowState.Normal;
		window.BringToFront();
		return 1;
	}

	public static void Sleep(uint in_milliseconds)
	{
		Thread.Sleep((int)in_milliseconds);
	}
}
