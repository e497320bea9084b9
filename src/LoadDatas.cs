using System.Collections.Generic;
using UnityEngine;

public static class LoadDatas
{
    /// <summary>
    /// Demande le téléchargement des fichiers
    /// </summary>
    public static void StartDownloadFiles()
    {
        // Files are downloaded one after another, never in parallel. Each completion starts the
        // next one.
        _allFilesToLoad = DataManager.GetFilesToLoad(DataManager.nextState);
        _nbFilesLoaded = 0;

        // If nothing needs loading, completion is reported at once, and the progress text and bar
        // are not touched.
        if (_allFilesToLoad.Count == 0)
        {
            DataManager.DownloadComplete();
            return;
        }

        _currentLoadingFile = _allFilesToLoad[0];
        SetDetailText(TextManager.GetText("lblChargementDetail", "") + _nbFilesLoaded.ToString() + " / " + _allFilesToLoad.Count.ToString());
        // Fraction of files already done, for example 2 of 5 gives 0.4. Before the first download
        // it is always 0.
        SetProgression((float)_nbFilesLoaded / _allFilesToLoad.Count);
        // The lambda reads _currentLoadingFile when the callback runs, not when it is created, so
        // the field must still point to this file at that moment.
        _currentLoadingFile.LoadOrDownload(null, fileData => EndFileDownloaded(_currentLoadingFile.fileName, fileData)); 
    }

    
    /// <summary>
    /// Lorsqu'un fichier a été téléchargé, on est ici...
    /// </summary>
    /// <param name="fileName">Nom du fichier chargé</param>
    /// <param name="data">Les données contenues dans le fichier</param>
    private static void EndFileDownloaded(string fileName, DownloadFileRequest.FileData data)
    {
        // On a failed file the chain stops. No further file is requested and DownloadComplete is
        // not called.
        if (data == null)
        {
            Debug.LogError("Erreur en chargeant le fichier: " + _currentLoadingFile.fileName);
            return;
        }

        //On change les données contenues dans le fichier
        DataManager.UpdateFileContent(fileName, data);

        // Incremented before the display update, so the count shows finished files, for example "3
        // / 5" after the third one.
        _nbFilesLoaded++;

        SetDetailText(TextManager.GetText("lblChargementDetail", "") + _nbFilesLoaded.ToString() + " / " + _allFilesToLoad.Count.ToString());
        SetProgression((float)_nbFilesLoaded / _allFilesToLoad.Count);
        
        //S'il y a plus de fichiers à charger, on télécharge le suivant
        if (_nbFilesLoaded < _allFilesToLoad.Count)
        {
            // _nbFilesLoaded now doubles as the index of the next file.
            _currentLoadingFile = _allFilesToLoad[_nbFilesLoaded];
            _currentLoadingFile.LoadOrDownload(null, fileData => EndFileDownloaded(_currentLoadingFile.fileName, fileData));
        }
        else
        {
            DataManager.DownloadComplete();
        }
    }

    /// <summary>
    /// Change le texte de l'avancement
    /// </summary>
    /// <param name="text"></param>
    public static void SetDetailText(string text)
    {
    }

    /// <summary>
    /// Change la progression de la barre de chargement
    /// </summary>
    /// <param name="progress"></param>
    public static void SetProgression(float progress)
    {
    }

    private static List<ConfigFile> _allFilesToLoad;
    private static int _nbFilesLoaded;
    private static ConfigFile _currentLoadingFile;
}
