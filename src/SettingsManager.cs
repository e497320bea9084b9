/*
 * Loads per-environment settings from an INI text, taken either from DataManager or from an
 * assigned TextAsset. The chosen ApplicationType is persisted in PlayerPrefs under
 * "ApplicationType", and that stored value overrides the serialized one at Awake. ReadSetting
 * opens the INI through GetIniParser and copies dataUrl from the section named after the type into
 * applicationSettings. Changing the type, through the property or the field at runtime, persists
 * the new value and rereads the settings.
 */
using UnityEngine;
using System;

public class SettingsManager : MonoBehaviour
{
	#region GENERALS

	[System.Serializable]
	public class GeneralSettings
	{

	}

	#endregion GENERALS

	#region APPLICATION

	public enum ApplicationType
	{
		dev,
		test,
		prod
	}

	[System.Serializable]
	public class ApplicationSettings
	{
		/// <summary>
		/// Internal so that ReadSetting can write it, while other code only gets the read-only
		/// dataUrl.
		/// </summary>
		[SerializeField]
		internal string m_dataUrl;
		public string dataUrl { get { return m_dataUrl; } }
	}

	#endregion APPLICATION

	#region Enum

	public enum SourceType
	{
		DataManager,
		Ressource
	}

	#endregion

	#region VARIABLES

	[SerializeField]
	private SourceType m_sourceType;
	[SerializeField]
	private ApplicationType m_applicationType = ApplicationType.prod;
	[SerializeField]
	private TextAsset m_iniFile;
	[SerializeField]
	private string m_nameIniFile = "config";

	public GeneralSettings generalSettings;
	public ApplicationSettings applicationSettings;

	private static SettingsManager _instance;

	#endregion VARIABLES

	#region ACCESSORS

	public static SettingsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<SettingsManager>();
			}

			return _instance;
		}
	}

	/// <summary>
	/// The getter reads PlayerPrefs on every call and falls back to the serialized field, so a
	/// stored value wins over the inspector value.
	/// </summary>
	public ApplicationType applicationType
	{
		set
		{
			PlayerPrefs.SetString("ApplicationType", Enum.GetName(typeof(ApplicationType), value));
			this.m_applicationType = value;
			ReadSetting();
		}
		get
		{
			return (ApplicationType)Enum.Parse(typeof(ApplicationType), PlayerPrefs.GetString("ApplicationType", Enum.GetName(typeof(ApplicationType), this.m_applicationType)));
		}
	}

	public SourceType sourceType { get { return m_sourceType; } }

	/// <summary>
	/// Yields null after logging when the text cannot be opened. For Ressource, this includes a
	/// missing TextAsset.
	/// </summary>
	private INIParser GetIniParser
	{
		get
		{
			INIParser iniParser = new INIParser();
			bool result = false;
			switch (m_sourceType)
			{
				case SourceType.DataManager:
					{
						result = iniParser.OpenFromString(DataManager.GetData(this.m_nameIniFile, "common") as string);
						if (result == false)
						{
							Debug.logger.LogError("SettingsManager", "Impossible de lire le fichier de config !");
							return null;
						}
					}
					break;
				case SourceType.Ressource:
					{
						if (m_iniFile == null)
						{
							Debug.logger.LogError("SettingsManager", "Fichier de config null !");
							return null;
						}
						result = iniParser.OpenFromString(m_iniFile.text);
						if (result == false)
						{
							Debug.logger.LogError("SettingsManager", "Impossible de lire le fichier de config !");
							return null;
						}
					}
					break;
			}
			return iniParser;
		}
	}

	#endregion ACCESSORS

	#region UNITY_METHODES

	/// <summary>
	/// Adopts the persisted type before anything reads settings. Only the Ressource source is read
	/// here; with DataManager, settings stay as serialized until ReadSetting runs.
	/// </summary>
	private void Awake()
	{
		m_applicationType = applicationType;
		if (m_sourceType == SourceType.Ressource)
		{
			ReadSetting();
		}
	}

	/// <summary>
	/// Detects a field edited at runtime and routes it through the setter, which saves it and
	/// reloads the settings.
	/// </summary>
	void Update()
	{
		if (m_applicationType != applicationType)
		{
			this.applicationType = m_applicationType;
		}
	}

	#endregion

	#region Methods Publiques

	public void ReadSetting()
	{
		Debug.Log("CurrentPlatform: " + m_applicationType);
		INIParser iniParser = this.GetIniParser;
		if (iniParser == null)
		{
			return;
		}
		ReadSetting(iniParser);
	}

	#endregion

	#region Methods Privates

	/// <summary>
	/// Example: type prod reads key dataUrl from section "Application-prod", with the current URL
	/// passed as the default argument.
	/// </summary>
	private void ReadSetting(INIParser iniParser)
	{
		string platformName = Enum.GetName(typeof(ApplicationType), m_applicationType);
		string section = "Application-" + platformName;
		applicationSettings.m_dataUrl = iniParser.ReadValue(section, "dataUrl", applicationSettings.m_dataUrl);
	}

	#endregion
}
