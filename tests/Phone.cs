/*
 * Runs the real window against a TCP listener on loopback. FakePbx accepts the engine's
 * connections one after another, queues every line it receives and answers each HELLO with Answer.
 * Phone writes the settings, starts IpptGui on its own STA thread, and provides helpers that run
 * work on that thread through Invoke or BeginInvoke or poll until a condition holds. Tests run one
 * at a time because the settings and key modes are process-wide.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using software_ippt;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The far end of the engine's line protocol: answers HELLO with Answer and keeps what it gets.
/// </summary>
public sealed class FakePbx : IDisposable
{
	/// <summary>
	/// Port 0 lets the system choose a free port, which Port reads back.
	/// </summary>
	private readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);
	private readonly BlockingCollection<string> mLines = new BlockingCollection<string>();
	private TcpClient mClient;
	private StreamWriter mWriter;
	public volatile string Answer = "OK";

	public FakePbx()
	{
		mListener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public int Port => ((IPEndPoint)mListener.LocalEndpoint).Port;

	private void Serve()
	{
		try
		{
			// After a dropped link the loop accepts the next connection, so a reconnect reaches
			// the same queue; Stop ends the loop through the caught exception.
			while (true)
			{
				mClient = mListener.AcceptTcpClient();
				StreamReader reader = new StreamReader(mClient.GetStream());
				mWriter = new StreamWriter(mClient.GetStream()) { AutoFlush = true, NewLine = "\n" };
				try
				{
					for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
					{
						mLines.Add(line);
						if (line.StartsWith("HELLO"))
							mWriter.WriteLine(Answer);
					}
				}
				catch (IOException) { }
			}
		}
		catch (Exception e) when (e is SocketException || e is ObjectDisposedException) { }
	}

	/// <summary>
	/// Lines go to the most recent connection only.
	/// </summary>
	public void Send(params string[] lines)
	{
		foreach (string line in lines)
			mWriter.WriteLine(line);
	}

	/// <summary>
	/// Closing the socket ends the engine's reader loop, which then reports error 24.
	/// </summary>
	public void Drop() => mClient.Close();

	public string Next(int timeout = 5000)
	{
		Assert.True(mLines.TryTake(out string line, timeout), "the PBX got no line");
		return line;
	}

	public void Dispose() => mListener.Stop();
}

/// <summary>
/// The program as a user starts it, on its own UI thread, with the settings pointed at a FakePbx.
/// </summary>
public sealed unsafe class Phone : IDisposable
{
	public delegate void Settings(CParamConfig* config);

	public readonly FakePbx Pbx = new FakePbx();
	public IpptGui Gui;
	private readonly Thread mThread;

	public Phone(Settings in_settings = null, bool in_connect = true)
	{
		// The settings are written before the window exists because its constructor and OnLoad
		// read them; in_settings may change them last.
		CParamConfig* config = NativeMethods.GetAppSettings();
		config->mPbxIp = BitConverter.ToUInt32(IPAddress.Loopback.GetAddressBytes(), 0);
		config->mPbxPort = Pbx.Port;
		config->mPbxType = 1;
		config->mShowTypeSelection = 0;
		config->mPingEnabled = 1;
		config->mPopUpOnRing = 0;
		config->mHiddenMode = 0;
		NativeMethods.mKeyAnswerMode = 0;
		NativeMethods.mKeyBlockTimeout = 0;
		in_settings?.Invoke(config);

		ManualResetEvent shown = new ManualResetEvent(false);
		mThread = new Thread(() =>
		{
			Gui = new IpptGui();
			Gui.Shown += delegate { shown.Set(); };
			Application.Run(Gui);
		});
		// Windows Forms needs an STA thread, and a background thread cannot keep the test process
		// alive.
		mThread.SetApartmentState(ApartmentState.STA);
		mThread.IsBackground = true;
		mThread.Start();
		Assert.True(shown.WaitOne(30000), "the window did not open");
		if (in_connect)
		{
			// Extension type 1, set above, must be the first thing the PBX hears.
			Assert.Equal("HELLO 1", Pbx.Next());
			// The connect runs on the UI thread; this returns once it has finished.
			Ui(() => 0);
		}
	}

	public T Ui<T>(Func<T> in_action) => (T)Gui.Invoke(in_action);

	public void Ui(Action in_action) => Gui.Invoke(in_action);

	public T Find<T>(string in_name) where T : Control => (T)Gui.Controls.Find(in_name, true)[0];

	/// <summary>
	/// The first one-parameter method of that name, public or not, is called, so protected handlers
	/// such as OnClick can be raised.
	/// </summary>
	public static void Raise(object in_target, string in_method, object in_args)
	{
		MethodInfo method = in_target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
			.First(m => m.Name == in_method && m.GetParameters().Length == 1);
		method.Invoke(in_target, new[] { in_args });
	}

	/// <summary>A mouse click on a face control; Post for one that opens a modal window.</summary>
	public void Click(string in_name) => Ui(() => Raise(Find<Control>(in_name), "OnClick", EventArgs.Empty));

	/// <summary>
	/// BeginInvoke returns at once, so a ShowDialog inside the handler does not block the test.
	/// </summary>
	public void Post(string in_name) => Gui.BeginInvoke(new Action(() => Raise(Find<Control>(in_name), "OnClick", EventArgs.Empty)));

	public void Type(char in_key) => Ui(() => Raise(Gui, "OnKeyPress", new KeyPressEventArgs(in_key)));

	public void Press(Keys in_key) => Ui(() => Raise(Gui, "OnKeyDown", new KeyEventArgs(in_key)));

	/// <summary>The open modal window of type T (a message box: a form whose Text is in_text).</summary>
	public Form Modal(Func<Form, bool> in_match)
	{
		Form found = null;
		// Application.OpenForms is searched on the UI thread until a form matches.
		Until(() => (found = Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(in_match))) != null);
		return found;
	}

	public static void Until(Func<bool> in_condition, int in_timeout = 10000)
	{
		DateTime end = DateTime.Now.AddMilliseconds(in_timeout);
		while (!in_condition())
		{
			Assert.True(DateTime.Now < end, "timed out");
			Thread.Sleep(50);
		}
	}

	public bool Ended(int in_timeout) => mThread.Join(in_timeout);

	public void Dispose()
	{
		// Closing is posted so that Application.Run returns; the join waits up to 10 s.
		if (mThread.IsAlive)
			Gui.BeginInvoke(new Action(() => Gui.Close()));
		mThread.Join(10000);
		Pbx.Dispose();
	}
}
