using System;
using System.Data;
using System.Windows.Forms;
	
// CLangController manages the container for data and localization tokens.
	
public class CLangController
{

	private DataSet mDataContainer;
	private String mDataFilename;
	private DataSet mListContainer;
	private String mListFilename;
	private bool mIsInitialized;

	public CLangController()
	{
		mIsInitialized = false;
	}

	// public db access: reads a language file, one table per token set
	public void LoadData(String in_langFile)
	{
		DataSet data = new DataSet();
		data.ReadXml(in_langFile);
		mDataContainer = data;
		mDataFilename = in_langFile;
		mIsInitialized = true;
	}

	// public db access: the text of a token in a set, empty where the data lacks either
	public String GetItem(String in_set, String in_token)
	{
		if(mIsInitialized == false || !mDataContainer.Tables.Contains(in_set))
		{
			return String.Empty;
		}
		DataTable set = mDataContainer.Tables[in_set];
		if(set.Rows.Count == 0 || !set.Columns.Contains(in_token))
		{
			return String.Empty;
		}
		return set.Rows[0][in_token].ToString();
	}

	// public db access
	public bool SaveData(String in_langFile)
	{

		// Saving is refused until LoadData has read the data.
		if(mIsInitialized == false)
		{
			return false; 
		}
		if(in_langFile != null && in_langFile != String.Empty)
		{
			mDataFilename = in_langFile;
			// The schema always goes beside the executable, whatever folder the data file is in,
			// so every save overwrites the same schema file.
			mDataContainer.WriteXmlSchema( Application.StartupPath + "\\default.schema" );
			mDataContainer.WriteXml( mDataFilename );
			return true;
		}
		return false;
	}

	// public db access
	public bool SaveData()
	{
		// Reuses the file last loaded or saved; before either it is null, so this returns false.
		return SaveData(mDataFilename);
	}

	// list access
	private bool SaveList(String in_listFile)
	{
		if(in_listFile != null && in_listFile != String.Empty)
		{
			mListFilename = in_listFile;
			// The list file embeds its own schema inline.
			mListContainer.WriteXml( mListFilename, XmlWriteMode.WriteSchema );
			return true;
		}
		return false;
	}

	// list access
	private bool SaveList()
	{
		return SaveList(mListFilename);
	}

}
