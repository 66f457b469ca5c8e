// Stand-in for the softphone engine and its PBX link. It speaks a line protocol over TCP: it sends
// "HELLO <pbxType>" and waits for "OK" or "TYPEFAULT", then "KEY <code>" for each key; it reads
// "LED <key> <state>", "LCD <row> <col> <text>", "BLINK <type> <p1> <p2> <p3>", "CURSOR <line>" and
// "ERROR <code>" and hands each to the GUI from its own thread. A closed link is ERROR 24. It
// reports no licence (feature bits 0x8000) and has no audio device: tones go nowhere, and the
// recorder gets silence.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using software_ippt;

public class SoftphoneEngine
{
	public const int CONNECTED = 0;
	public const int NO_ANSWER = 1;
	public const int TYPE_FAULT = 2;

	public const int FeatureBits = 0x8000;

	private const int mAnswerTimeout = 5000;

	private readonly IpptGui mGui;
	private TcpClient mClient;
	private StreamWriter mWriter;
	private volatile bool mClosing;

	public SoftphoneEngine(IpptGui in_gui)
	{
		mGui = in_gui;
	}

	/// <summary>The last tone asked for (-1: none).</summary>
	public int LastTone { get; private set; } = -1;

	public int Connect(string in_host, int in_port, int in_pbxType)
	{
		try
		{
			mClient = new TcpClient();
			if (!mClient.ConnectAsync(in_host, in_port).Wait(mAnswerTimeout))
			{
				Close();
				return NO_ANSWER;
			}
			NetworkStream stream = mClient.GetStream();
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			mWriter = new StreamWriter(stream, Encoding.ASCII);
			mWriter.NewLine = "\n";
			mWriter.AutoFlush = true;
			mWriter.WriteLine("HELLO " + in_pbxType);

			mClient.ReceiveTimeout = mAnswerTimeout;
			string answer = (reader.ReadLine() ?? string.Empty).Trim();
			mClient.ReceiveTimeout = 0;
			if (answer == "OK")
			{
				Thread thread = new Thread(delegate () { ReadLines(reader); });
				thread.IsBackground = true;
				thread.Start();
				return CONNECTED;
			}
			Close();
			return answer == "TYPEFAULT" ? TYPE_FAULT : NO_ANSWER;
		}
		catch (Exception e) when (e is SocketException || e is IOException || e is AggregateException)
		{
			Close();
			return NO_ANSWER;
		}
	}

	public void SendKey(uint in_code)
	{
		try
		{
			if (mWriter != null && !mClosing)
				mWriter.WriteLine("KEY " + in_code);
		}
		catch (IOException)
		{
			// The reader reports the closed link.
		}
	}

	public void PlayTone(int in_tone)
	{
		LastTone = in_tone;
	}

	/// <summary>The call's audio for in_samples samples of 16-bit PCM: silence.</summary>
	public static byte[] ReadAudio(int in_samples)
	{
		return new byte[in_samples * 2];
	}

	/// <summary>Closes the link without reporting an error.</summary>
	public void Close()
	{
		mClosing = true;
		if (mClient != null)
			mClient.Close();
	}

	private void ReadLines(StreamReader in_reader)
	{
		try
		{
			string line;
			while ((line = in_reader.ReadLine()) != null)
				Dispatch(line.TrimEnd('\r').Split(' '));
		}
		catch (Exception e) when (e is IOException || e is ObjectDisposedException)
		{
		}
		if (!mClosing)
			mGui.cb_func_state_error(24, 0, 0);
	}

	private unsafe void Dispatch(string[] in_words)
	{
		try
		{
			switch (in_words[0])
			{
				case "LED":
					mGui.cb_func_state_led(uint.Parse(in_words[1]), uint.Parse(in_words[2]));
					break;
				case "LCD":
					mGui.cb_func_lcd_text(int.Parse(in_words[1]), int.Parse(in_words[2]), string.Join(" ", in_words, 3, in_words.Length - 3));
					break;
				case "BLINK":
					mGui.cb_func_lcd_blink(uint.Parse(in_words[1]), uint.Parse(in_words[2]), uint.Parse(in_words[3]), uint.Parse(in_words[4]));
					break;
				case "CURSOR":
					int line = int.Parse(in_words[1]);
					mGui.SetLcdCursorPos(&line);
					break;
				case "ERROR":
					mGui.cb_func_state_error(uint.Parse(in_words[1]), 0, 0);
					break;
			}
		}
		catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			// A line that does not fit the protocol is dropped.
		}
	}
}
