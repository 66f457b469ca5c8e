/*
 * Reads appSettings once into a zeroed block of unmanaged memory, which GetAppSettings caches and
 * returns on later calls. A missing or non-numeric number takes its default, and three static key
 * and window modes are set in the same pass. Strings are kept as null-terminated UTF-8 in fixed
 * 260-byte buffers, which ReadString turns back into text. SetTypeSelection changes both the
 * cached block and the config file on disk.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// The settings of the exe's config file (appSettings), read once.
/// </summary>
public unsafe struct CParamConfig
{
	public uint mPbxIp;
	public int mPbxPort;
	public int mPbxType;
	public int mShowTypeSelection;
	public int mHiddenMode;
	public int mPingEnabled;
	public int mPopUpOnRing;
	public fixed sbyte mLanguageFile[260];
	public fixed sbyte mRecordingFolder[260];
}

/// <summary>
/// The program's own native part: memory, settings, tray balloon, ping agent and recorder.
/// </summary>
public static unsafe partial class NativeMethods
{
	public static int mKeyAnswerMode;
	public static int mMinimizeMode;
	public static int mKeyBlockTimeout;
	public static int mLcdCursorLine = -1;

	private static CParamConfig* mAppSettings = null;

	public static void* Allocate(int in_size)
	{
		IntPtr memory = Marshal.AllocHGlobal(in_size);
		// Zeroed byte by byte, so fields that callers such as PingCreate leave unset start at
		// zero; PingStop relies on a zero timer handle.
		for (int i = 0; i < in_size; i++)
			((byte*)memory)[i] = 0;
		return memory.ToPointer();
	}

	public static void Free(void* in_memory)
	{
		Marshal.FreeHGlobal(new IntPtr(in_memory));
	}

	public static CParamConfig* GetAppSettings()
	{
		if (mAppSettings == null)
		{
			NameValueCollection settings = ConfigurationManager.AppSettings;
			CParamConfig* config = (CParamConfig*)Allocate(sizeof(CParamConfig));
			// The address bytes, in network order, are read as a uint in the machine's byte order.
			// The default applies only when the key is absent; an unparsable address throws.
			config->mPbxIp = BitConverter.ToUInt32(IPAddress.Parse(settings["PbxAddress"] ?? "127.0.0.1").GetAddressBytes(), 0);
			config->mPbxPort = ReadNumber(settings, "PbxPort", 5060);
			config->mPbxType = ReadNumber(settings, "PbxType", 1);
			config->mShowTypeSelection = ReadNumber(settings, "ShowTypeSelection", 1);
			config->mHiddenMode = ReadNumber(settings, "HiddenMode", 0);
			config->mPingEnabled = ReadNumber(settings, "PingEnabled", 1);
			config->mPopUpOnRing = ReadNumber(settings, "PopUpOnRing", 0);
			WriteString(settings["LanguageFile"] ?? "lang/english.xml", config->mLanguageFile, 260);
			WriteString(settings["RecordingFolder"] ?? "recordings", config->mRecordingFolder, 260);
			mKeyAnswerMode = ReadNumber(settings, "KeyAnswerMode", 0);
			mKeyBlockTimeout = ReadNumber(settings, "KeyBlockTimeout", 0);
			mMinimizeMode = ReadNumber(settings, "MinimizeMode", 0);
			// The cache is assigned last, so it is marked filled only after every field is
			// written.
			mAppSettings = config;
		}
		return mAppSettings;
	}

	public static bool IsHiddenMode(CParamConfig* in_config)
	{
		return in_config->mHiddenMode != 0;
	}

	/// <summary>
	/// Keeps the extension-type choice in the settings and in the config file.
	/// </summary>
	public static void SetTypeSelection(int in_pbxType, bool in_showAgain)
	{
		CParamConfig* config = GetAppSettings();
		config->mPbxType = in_pbxType;
		config->mShowTypeSelection = in_showAgain ? 1 : 0;

		ExeConfigurationFileMap map = new ExeConfigurationFileMap();
		map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
		Configuration file = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
		// Remove then Add replaces the value, and also adds the key when the file lacks it.
		file.AppSettings.Settings.Remove("PbxType");
		file.AppSettings.Settings.Add("PbxType", in_pbxType.ToString());
		file.AppSettings.Settings.Remove("ShowTypeSelection");
		file.AppSettings.Settings.Add("ShowTypeSelection", config->mShowTypeSelection.ToString());
		file.Save(ConfigurationSaveMode.Modified);
	}

	public static string ReadString(sbyte* in_text)
	{
		int length = 0;
		// Scans up to the terminator that WriteString always writes; a buffer without one would be
		// read past its end.
		while (in_text[length] != 0)
			length++;
		return new string(in_text, 0, length, Encoding.UTF8);
	}

	private static void WriteString(string in_text, sbyte* out_buffer, int in_size)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(in_text);
		// One byte is kept for the terminator: a 300-byte text keeps its first 259 bytes, which
		// may split a multi-byte character.
		int length = Math.Min(bytes.Length, in_size - 1);
		Marshal.Copy(bytes, 0, new IntPtr(out_buffer), length);
		out_buffer[length] = 0;
	}

	private static int ReadNumber(NameValueCollection in_settings, string in_key, int in_default)
	{
		int value;
		// A missing key yields null, which TryParse rejects, so missing and non-numeric values
		// both take the default.
		return int.TryParse(in_settings[in_key], out value) ? value : in_default;
	}
}
