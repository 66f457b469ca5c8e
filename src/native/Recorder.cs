/*
 * Records a call to a WAV file. RecorderStart creates a uniquely named file, writes a header with
 * a zero data length and keeps the stream behind a GCHandle in the struct. RecorderStop asks the
 * engine for as many samples as the elapsed time implies, appends them and rewrites the header
 * with the real length.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// A call recording: a WAV file (8 kHz, 16-bit, mono) open from RecorderStart to RecorderStop.
/// </summary>
public struct CRecorder
{
	public IntPtr mFile;
	public long mStartTicks;
}

public static unsafe partial class NativeMethods
{
	private const int mSampleRate = 8000;

	/// <summary>
	/// Opens a new file in in_folder.
	/// </summary>
	public static void RecorderStart(CRecorder* in_recorder, string in_folder)
	{
		Directory.CreateDirectory(in_folder);
		string name = "rec_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
		string path = Path.Combine(in_folder, name + ".wav");
		// If the name stamped to the second exists, _1, _2 and so on are tried until one is free.
		for (int count = 1; File.Exists(path); count++)
			path = Path.Combine(in_folder, name + "_" + count + ".wav");

		FileStream file = new FileStream(path, FileMode.CreateNew);
		WriteWavHeader(file, 0);
		in_recorder->mFile = GCHandle.ToIntPtr(GCHandle.Alloc(file));
		in_recorder->mStartTicks = DateTime.UtcNow.Ticks;
	}

	/// <summary>
	/// Writes the engine's audio for the recorded time and completes the header.
	/// </summary>
	public static void RecorderStop(CRecorder* in_recorder)
	{
		if (in_recorder->mFile == IntPtr.Zero)
			return;
		GCHandle handle = GCHandle.FromIntPtr(in_recorder->mFile);
		FileStream file = (FileStream)handle.Target;
		// Elapsed ticks become samples: 2.5 s is 25,000,000 ticks, giving 20,000 samples.
		long samples = (DateTime.UtcNow.Ticks - in_recorder->mStartTicks) * mSampleRate / TimeSpan.TicksPerSecond;
		byte[] audio = SoftphoneEngine.ReadAudio((int)samples);
		file.Write(audio, 0, audio.Length);
		file.Position = 0;
		// Rewinding to offset 0 overwrites the placeholder header in place with the final sizes.
		WriteWavHeader(file, audio.Length);
		file.Close();
		handle.Free();
		in_recorder->mFile = IntPtr.Zero;
	}

	private static void WriteWavHeader(Stream in_file, int in_dataLength)
	{
		BinaryWriter header = new BinaryWriter(in_file);
		header.Write(new[] { 'R', 'I', 'F', 'F' });
		// The RIFF size counts everything after this field: 36 more header bytes plus the data.
		header.Write(36 + in_dataLength);
		header.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
		header.Write(16);
		header.Write((short)1);
		header.Write((short)1);
		header.Write(mSampleRate);
		// Byte rate for 16-bit mono: 2 bytes per sample, 16,000 bytes a second.
		header.Write(mSampleRate * 2);
		header.Write((short)2);
		header.Write((short)16);
		header.Write(new[] { 'd', 'a', 't', 'a' });
		header.Write(in_dataLength);
		header.Flush();
	}
}
