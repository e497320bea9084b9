/*
 * Keeps one Managers component alive across scene loads and exposes it through Instance, which
 * ConfigFile uses to run its coroutines. Awake destroys duplicates, copies the inspector Version
 * into the static version used to build data URLs, and sets the frame rate. It then initializes
 * DataManager from dataConfig and clears the local "tmp" folder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

[AddComponentMenu("CYRAVIK/Managers/Managers")]
public class Managers : MonoBehaviour
{
	public TextAsset dataConfig;
	public List<string> ignoreCategory;

	public bool useGamePad;

	public string Version = "0.0.2";
	static private string _version = "0.0.2";
	static public string version
	{
		get { return _version; }
		private set { _version = value; }
	}

	static private Managers _instance;
	static public Managers Instance
	{
		get
		{
			// Searches the scene on first access and returns null if no Managers exists.
			if (_instance == null) {
				_instance = FindObjectOfType<Managers>();
			}
			
			return _instance;
		}
	}

	public int frameRate = 60;

	private void Awake()
	{
		// A second instance removes its whole GameObject so that the first one stays the
		// singleton.
		if (_instance != this && _instance != null) {
			DestroyImmediate(this.gameObject);
			return;
		}

		_instance = this;
		DontDestroyOnLoad(this.gameObject);

		version = Version;
		Application.targetFrameRate = frameRate;

		DataManager.Init(dataConfig);

		// Leaves screen dimming to the device settings.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		// A failed deletion is only logged, and startup continues.
		try
		{
			if (Directory.Exists(DataManager.localPath + "/tmp/"))
			{
				Directory.Delete(DataManager.localPath + "/tmp/", true);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Can't delete directory 'tmp' ! " + e.Message);
		}
	}

	/// <summary>
	/// Waits for the microphone permission prompt and logs when access is granted.
	/// </summary>
	IEnumerator RequestAutorization()
	{
		yield return Application.RequestUserAuthorization(UserAuthorization.Microphone);
		
		if (Application.HasUserAuthorization(UserAuthorization.Microphone))
		{
			Debug.Log("VO IP autorize");
		}
	}
}
