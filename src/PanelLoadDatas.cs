/*
 * Drives a loading panel that fetches the files DataManager lists for its next state one at a
 * time, updating a detail label and a fill bar. StartDownloadFiles loads the first file; each
 * completion callback stores the content, advances the counter and either starts the next file or
 * calls DownloadComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelLoadDatas : MonoBehaviour
{
	public Text labelChargementGlobal;
	public Text labelChargementDetail;
	public Image imageBarreChargement;

	#region private var
	private static PanelLoadDatas _instance;
	private List<ConfigFile> _allFilesToLoad;
	private int _nbFilesLoaded;
	private ConfigFile _currentLoadingFile;
    #endregion

    #region C# Prop
    /// <summary>
    /// Lazily finds the first PanelLoadDatas in the scene and caches it.
    /// </summary>
    public static PanelLoadDatas Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PanelLoadDatas>();
			}

			return _instance;
		}
	}
    #endregion

    public void StartDownloadFiles()
	{
		labelChargementGlobal.text = "Chargement des fichiers en cours";
		_allFilesToLoad = DataManager.GetFilesToLoad(DataManager.nextState);
		_nbFilesLoaded = 0;
		// An empty list completes at once, without touching the labels or the bar.
		if (_allFilesToLoad.Count == 0)
		{
			DataManager.DownloadComplete();
		}
		else
		{
			_currentLoadingFile = _allFilesToLoad[0];
			SetDetailText(TextManager.GetText("lblChargementDetail") + _nbFilesLoaded + " / " + _allFilesToLoad.Count);
			// Starts at 0; with 4 files the bar later goes 0.25, 0.5, 0.75, 1.
			SetProgression((float)_nbFilesLoaded / _allFilesToLoad.Count);
			// The lambda reads the _currentLoadingFile field when it runs, not when it is created.
			_currentLoadingFile.LoadOrDownload(null, fileData => EndFileDownloaded(_currentLoadingFile.fileName, fileData));
		}
	}

	public void StopDownloadFiles()
	{
		labelChargementGlobal.text = "Téléchargement terminé";
	}

	public void SetDetailText(string text)
	{
		labelChargementDetail.text = text;
	}

	public void SetProgression(float progress)
	{
		imageBarreChargement.fillAmount = progress;
	}

	private void EndFileDownloaded(string fileName, DownloadFileRequest.FileData data)
	{
		// A null result stops the chain: the counter does not move, and no further file is
		// requested.
		if (data == null)
		{
			labelChargementDetail.text = TextManager.GetText("ErrorLoading");
			Debug.LogError("Erreur en chargeant le fichier: " + _currentLoadingFile.fileName);
			return;
		}

		DataManager.UpdateFileContent(fileName, data);

		_nbFilesLoaded++;
		SetDetailText(TextManager.GetText("lblChargementDetail") + _nbFilesLoaded + " / " + _allFilesToLoad.Count);
		SetProgression((float)_nbFilesLoaded / _allFilesToLoad.Count);

		if (_nbFilesLoaded >= _allFilesToLoad.Count)
		{
			DataManager.DownloadComplete();
		}
		else
		{
			// The loaded count doubles as the index of the next file.
			_currentLoadingFile = _allFilesToLoad[_nbFilesLoaded];
			_currentLoadingFile.LoadOrDownload(null, fileData => EndFileDownloaded(_currentLoadingFile.fileName, fileData));
		}
	}
}
