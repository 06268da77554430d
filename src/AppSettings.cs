/*
 * Holds the app-wide settings in static memory and keeps them in one XML file under the
 * application data path: the mute flag, the chosen save slot and the episode and bundle unlock
 * flags. LoadOrReset reads the file at startup. If the file is missing or its data version
 * differs, CreateNewData wipes the save slots and the file, restores defaults and writes a fresh
 * file. After that, each property setter acts only on a real change: it updates the field and
 * rewrites the whole file through Save. Mute also refreshes the mute controller, and SaveSlot and
 * EpisodeTwoUnlocked raise events.
 */
using System;
using System.IO;
using System.Xml;
using UnityEngine;

public static class AppSettings
{
#region Constants

	/// <summary>
	/// LoadOrReset and Save both build the full path by appending this name to the application data
	/// path.
	/// </summary>
	public const string FILENAME = "settings.xml";

	#endregion Constants


	#region Private variables
	
	/// <summary>
	/// Each unlock flag is stored in an XML element with the same name minus the underscore, so
	/// _episodeTwoUnlocked maps to episodeTwoUnlocked.
	/// </summary>
	static bool _episodeTwoUnlocked = false;
	static bool _episodeThreeUnlocked = false;
	static bool _episodeFourUnlocked = false;
	static bool _episodeFiveUnlocked = false;
	static bool _episodeSixUnlocked = false;
	static bool _episodeSevenUnlocked = false;
	static bool _bonusEpisode1Unlocked = false;
	static bool _bundleUnlocked = false;

	#endregion Private variables


	#region Events
	
	/// <summary>
	/// Invoked by the SaveSlot setter only when the slot actually changes.
	/// </summary>
	public static Action onSaveSlotUpdated;
	/// <summary>
	/// Raised only by the EpisodeTwoUnlocked setter; the other unlock flags raise no event.
	/// </summary>
	public static Action onEpisodeTwoStatusChanged;
	
	#endregion Events
	
	
	#region Settings values
	
	static bool _mute = false;
	/// <summary>
	/// Only Reset assigns this; it is neither saved nor loaded here.
	/// </summary>
	static string _currentMusic;
	static int _saveSlot;

	/// <summary>
	/// Holds the version string read from the file. Any value other than the one Save writes makes
	/// LoadOrReset discard all settings and saves.
	/// </summary>
	static string _savedDataVersion;

	/// <summary>
	/// Neither written by Save nor read by LoadOrReset, so it lasts only for the running session;
	/// Reset sets it back to false.
	/// </summary>
	public static bool firstTimeUserHandlingCompleted;


#endregion Settings values


#region Initialization

	public static void LoadOrReset()
	{
		string fullPath = FileUtils.GetApplicationDataPath() + FILENAME;
		
		if(File.Exists(fullPath))
		{
			XmlDocument xml = new XmlDocument();
			xml.Load(fullPath);

			_savedDataVersion = XmlUtils.GetStringValue(xml.DocumentElement, "dataVersion");
			// A file with a different or missing version takes the else branch, which erases every
			// save slot as well as the settings.
			if(_savedDataVersion == "2017.11.29-pm")
			{
				// Values are assigned to the fields, not the properties, so loading fires no
				// events, refreshes no sources and triggers no Save.
				_mute = XmlUtils.GetBooleanValue(xml.DocumentElement, "mute");
				_saveSlot = XmlUtils.GetIntValue(xml.DocumentElement, "currentSaveSlot");
				_episodeTwoUnlocked = XmlUtils.GetBooleanValue(xml.DocumentElement, "episodeTwoUnlocked");
				_episodeThreeUnlocked = XmlUtils.GetBooleanValue(xml.DocumentElement, "episodeThreeUnlocked");
				_episodeFourUnlocked = XmlUtils.GetBooleanValue(xml.DocumentElement, "episodeFourUnlocked");
				_episodeFiveUnlocked = XmlUtils.GetBooleanValue(xml.DocumentElement, "episodeFiveUnlocked");
				_episodeSixUnlocked = XmlUtils.GetBooleanValue(xml.DocumentElement, "episodeSixUnlocked");
				_episodeSevenUnlocked = XmlUtils.GetBooleanValue(xml.DocumentElement, "episodeSevenUnlocked");
				_bonusEpisode1Unlocked = XmlUtils.GetBooleanValue(xml.DocumentElement, "bonusEpisode1Unlocked");
				_bundleUnlocked = XmlUtils.GetBooleanValue(xml.DocumentElement, "bundleUnlocked");
			}
			else
			{
				CreateNewData();
			}
		}
		else
		{
			CreateNewData();
		}
	}
	
	
	/// <summary>
	/// The order matters: the slots and the old file are removed first, then defaults are set and a
	/// fresh file is written. The next LoadOrReset therefore finds a matching version.
	/// </summary>
	static void CreateNewData()
	{
		SaveFile.EraseAllSaveSlots();
		FileUtils.DeleteSettingsFile();
		Reset();
		Save();
	}
	
	
	/// <summary>
	/// Rebuilds the whole document from the current values on each call, so every setter rewrites
	/// the full file. A new setting needs a line here, in LoadOrReset and in Reset.
	/// </summary>
	public static void Save()
	{
		XmlDocument xml = new XmlDocument();
		xml.AppendChild(XmlUtils.CreateNode(xml, "settings", string.Empty));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "dataVersion", "2017.11.29-pm"));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "mute", Mute.ToString()));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "currentSaveSlot", SaveSlot.ToString()));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "episodeTwoUnlocked", EpisodeTwoUnlocked.ToString()));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "episodeThreeUnlocked", EpisodeThreeUnlocked.ToString()));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "episodeFourUnlocked", EpisodeFourUnlocked.ToString()));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "episodeFiveUnlocked", EpisodeFiveUnlocked.ToString()));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "episodeSixUnlocked", EpisodeSixUnlocked.ToString()));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "episodeSevenUnlocked", EpisodeSevenUnlocked.ToString()));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "bonusEpisode1Unlocked", BonusEpisode1Unlocked.ToString()));
		xml.DocumentElement.AppendChild(XmlUtils.CreateNode(xml, "bundleUnlocked", BundleUnlocked.ToString()));

		xml.Save(FileUtils.GetApplicationDataPath() + FILENAME);
	}
	
	
	/// <summary>
	/// Changes only memory; callers must call Save to persist the defaults, as CreateNewData does.
	/// </summary>
	public static void Reset()
	{
		_episodeTwoUnlocked = false;
		_episodeThreeUnlocked = false;
		_episodeFourUnlocked = false;
		_episodeFiveUnlocked = false;
		_episodeSixUnlocked = false;
		_episodeSevenUnlocked = false;
		_bonusEpisode1Unlocked = false;
		_bundleUnlocked = false;
		
		_mute = false;
		_saveSlot = 0;	
		_currentMusic = "none";
		firstTimeUserHandlingCompleted = false;
	}	

#endregion Initialization


	#region Public properties
	
	public static bool Mute
	{
		get { return _mute; }
		set
		{
			// Assigning the current value does nothing: no source update and no file write.
			if(_mute != value)
			{
				_mute = value;
				
				// Sources are refreshed before the write, so the audible state follows the new
				// value at once.
				MuteController.UpdateSources();
				Save();
			}
		}
	}


	public static int SaveSlot
	{
		get { return _saveSlot; }
		set
		{
			if(_saveSlot != value)
			{
				_saveSlot = value;

				// Handlers run before Save, so they see the new slot while the file still holds
				// the old one.
				if(onSaveSlotUpdated != null)
				{
					onSaveSlotUpdated();
				}

				Save();
			}
		}
	}
	
	
	public static bool EpisodeTwoUnlocked
	{
		get { return _episodeTwoUnlocked; }
		set
		{
			if(_episodeTwoUnlocked != value)
			{
				_episodeTwoUnlocked = value;

				if(onEpisodeTwoStatusChanged != null)
				{
					onEpisodeTwoStatusChanged();
				}

				Save();
			}
		}
	}

	
	public static bool EpisodeThreeUnlocked
	{
		get { return _episodeThreeUnlocked; }
		set
		{
			if(_episodeThreeUnlocked != value)
			{
				_episodeThreeUnlocked = value;
				Save();
			}
		}
	}

	
	public static bool EpisodeFourUnlocked
	{
		get { return _episodeFourUnlocked; }
		set
		{
			if(_episodeFourUnlocked != value)
			{
				_episodeFourUnlocked = value;
				Save();
			}
		}
	}

	
	public static bool EpisodeFiveUnlocked
	{
		get { return _episodeFiveUnlocked; }
		set
		{
			if(_episodeFiveUnlocked != value)
			{
				_episodeFiveUnlocked = value;
				Save();
			}
		}
	}


	public static bool EpisodeSixUnlocked
	{
		get { return _episodeSixUnlocked; }
		set
		{
			if(_episodeSixUnlocked != value)
			{
				_episodeSixUnlocked = value;
				Save();
			}
		}
	}

	public static bool EpisodeSevenUnlocked
	{
		get { return _episodeSevenUnlocked; }
		set
		{
			if(_episodeSevenUnlocked != value)
			{
				_episodeSevenUnlocked = value;
				Save();
			}
		}
	}


	public static bool BonusEpisode1Unlocked
	{
		get { return _bonusEpisode1Unlocked; }
		set
		{
			if(_bonusEpisode1Unlocked != value)
			{
				_bonusEpisode1Unlocked = value;
				Save();
			}
		}
	}
	
	
	public static bool BundleUnlocked
	{
		get { return _bundleUnlocked; }
		set
		{
			if(_bundleUnlocked != value)
			{
				_bundleUnlocked = value;
				Save();
			}
		}
	}
#endregion Public properties
}
