/*
 * Checks CLangController and LcdCaptureComponent directly, with no window: loading, looking up and
 * saving language tokens, and capturing LCD lines.
 */
using System;
using System.IO;
using Xunit;

/// <summary>
/// The language store and the LCD capture, used as the forms use them.
/// </summary>
public class PartsTests
{
	private static readonly string mLanguageFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lang", "english.xml");

	[Fact]
	public void LangStore_LoadsAnswersTokensAndSavesAFileThatLoadsAgain()
	{
		CLangController store = new CLangController();
		// Saving with nothing loaded fails, and an unknown set or token reads as an empty string.
		Assert.False(store.SaveData());
		Assert.Equal("", store.GetItem("main_gui", "L1"));

		store.LoadData(mLanguageFile);
		Assert.Equal("Link to the PBX is lost", store.GetItem("main_gui", "L1"));
		Assert.Equal("", store.GetItem("main_gui", "no such token"));
		Assert.Equal("", store.GetItem("no such set", "L1"));

		// A saved copy must load back with the same entries; a random name in the temp folder
		// keeps runs apart.
		string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
		Assert.True(store.SaveData(copy));
		CLangController reloaded = new CLangController();
		reloaded.LoadData(copy);
		Assert.Equal(store.GetItem("main_gui", "P3"), reloaded.GetItem("main_gui", "P3"));
		Assert.Equal("MPR card of the PBX", reloaded.GetItem("main_gui", "P3"));
		File.Delete(copy);
	}

	[Fact]
	public void LcdCapture_RowsOneToTwoGiveTheFirstTwoLinesInBothOverloads()
	{
		ipptext.LcdMatrix lcd = new ipptext.LcdMatrix();
		lcd.SetText("Line one", 0, 0);
		lcd.SetText("Line two", 0, 1);
		lcd.SetText("Line three", 0, 2);
		// As asserted, character 300 at column 22 adds nothing and 0x7E at column 23 comes out as
		// "→", so the first line is 23 characters and the second 24. Rows are counted from 1, and
		// only the ipptext overload ends each line with "\n".
		lcd.SetText((char)0x7E, 23, 0, false);
		lcd.SetText((char)300, 22, 0, false);
		LcdCaptureComponent capture = new LcdCaptureComponent();

		string first = "Line one".PadRight(22) + "\u2192";
		string second = "Line two".PadRight(24);
		Assert.Equal(first + second, capture.CaptureLcdText(1, 2, (IpptCtrl.Display.LcdMatrix)lcd));
		Assert.Equal(first + "\n" + second + "\n", capture.CaptureLcdText(1, 2, lcd));
	}
}
