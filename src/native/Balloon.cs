using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// The tray icon and its balloon, held by a handle so the caller keeps a plain pointer.
/// </summary>
public struct notifyBalloon
{
	public IntPtr mIcon;
	public IntPtr mOwner;
	public int mTimeout;
}

public static unsafe partial class NativeMethods
{
	/// <summary>
	/// Raised with the owner window's handle when the tray icon is clicked.
	/// </summary>
	public static event Action<IntPtr> BalloonClick;

	public static notifyBalloon* NotifyBalloonCreate(notifyBalloon* in_memory)
	{
		in_memory->mIcon = IntPtr.Zero;
		in_memory->mOwner = IntPtr.Zero;
		in_memory->mTimeout = 0;
		return in_memory;
	}

	/// <summary>
	/// Creates the icon; in_timeout is how long a balloon shows, in ms (0: the system's default).
	/// </summary>
	public static void BalloonInit(notifyBalloon* in_balloon, int in_timeout)
	{
		NotifyIcon icon = new NotifyIcon();
		icon.Icon = SystemIcons.Application;
		IntPtr balloon = new IntPtr(in_balloon);
		icon.MouseClick += delegate
		{
			if (BalloonClick != null)
				BalloonClick(((notifyBalloon*)balloon.ToPointer())->mOwner);
		};
		Application.ApplicationExit += delegate { icon.Dispose(); };
		in_balloon->mIcon = GCHandle.ToIntPtr(GCHandle.Alloc(icon));
		in_balloon->mTimeout = in_timeout;
	}

	public static void BalloonRegister(notifyBalloon* in_balloon, HWND__* in_owner, string in_title, string in_tooltip)
	{
		NotifyIcon icon = BalloonIcon(in_balloon);
		icon.BalloonTipTitle = in_title;
		icon.Text = in_tooltip.Length > 63 ? in_tooltip.Substring(0, 63) : in_tooltip;
		icon.Visible = true;
		BalloonAttach(in_balloon, in_owner);
	}

	public static void BalloonAttach(notifyBalloon* in_balloon, HWND__* in_owner)
	{
		in_balloon->mOwner = new IntPtr(in_owner);
	}

	public static void BalloonShowText(notifyBalloon* in_balloon, string in_text)
	{
		NotifyIcon icon = BalloonIcon(in_balloon);
		icon.BalloonTipText = in_text;
		// Showing the balloon takes the keyboard focus; the control that had it gets it back.
		Form active = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.ContainsFocus);
		Control focused = active == null || active.Focused ? active : active.ActiveControl;
		icon.ShowBalloonTip(in_balloon->mTimeout);
		if (focused != null)
			focused.Focus();
	}

	public static void BalloonHide(notifyBalloon* in_balloon)
	{
		// A balloon goes with its icon; showing the icon again brings no balloon back.
		NotifyIcon icon = BalloonIcon(in_balloon);
		icon.Visible = false;
		icon.Visible = true;
	}

	public static void BalloonReset(notifyBalloon* in_balloon)
	{
		BalloonIcon(in_balloon).BalloonTipText = string.Empty;
	}

	private static NotifyIcon BalloonIcon(notifyBalloon* in_balloon)
	{
		return (NotifyIcon)GCHandle.FromIntPtr(in_balloon->mIcon).Target;
	}
}
