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

	// public db access
	public bool SaveData(String in_langFile)
	{

		// Nothing here sets mIsInitialized to true, so saving stays refused.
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
		// Reuses the last successfully saved filename; before any named save it is null, so this
		// returns false.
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
