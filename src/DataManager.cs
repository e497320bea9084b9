/*
 * Static registry that maps each file listed in an XML config to its downloaded content, null
 * until UpdateFileContent supplies it. Init must run first, since it builds the map and the
 * end-action queue. Callers use GetFilesToLoad and GetFilesLoaded to split a game state's files by
 * whether they have content yet. GetData and its two variants read content by id and language.
 * DownloadComplete calls Ready, which switches the game to nextState's type. The class also holds
 * local file helpers and a check that compares a local file's write time with the server's
 * Last-Modified header.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;

public static class DataManager
{
  public static Dictionary<ConfigFile, DownloadFileRequest.FileData> configFiles
  {
    get;
    private set;
  }

  public static string localPath { get { return Application.dataPath; } }

  public static string platformData { get { return "windows"; } }

  // Keep traduction is memory
  // Keep data in memory
  // Keep link to the data
  public static void Init(TextAsset dataConfig)
  {
    // Both collections are replaced, so calling Init again drops all loaded content. They are
    // created before the null check, so the queue exists even without a config.
    configFiles = new Dictionary<ConfigFile, DownloadFileRequest.FileData>();
    endActions = new List<UnityAction>();

    if (dataConfig == null)
    {
      Debug.LogWarning("DataManager => Init : Pas de fichier de config !");
      return;
    }

    XmlDocument xml = new XmlDocument();
    xml.LoadXml(dataConfig.text);

    // Expected shape: a files root holding lang elements, whose child elements are named after a
    // language and contain file elements. A language named platform is stored under platformData.
    // Null ConfigFile results are skipped; Dictionary.Add throws if an equal key is already
    // present.
    XmlNodeList langBalises = xml.SelectNodes("files/lang");
    foreach (XmlNode langBalise in langBalises)
    {
      foreach (XmlElement langData in langBalise)
      {
        string fileLang = langData.Name;
        if (fileLang == "platform")
          fileLang = platformData;

        XmlNodeList fileInfo = langData.SelectNodes("file");
        foreach(XmlElement data in fileInfo)
        {
          ConfigFile conf = ConfigFile.FromXML(data, fileLang);
          if (conf != null)
            configFiles.Add(conf, null);
        }
      }
    }
  }

  public static void DownloadComplete()
  {
    Ready();
  }

  /// <summary>
  /// Runs queued end actions one per call, in order. The callback given with a step is kept, before
  /// the step runs and until another one is given, and run when the queue is found empty. A callback
  /// passed on that empty call wins over the stored one and leaves it stored.
  /// </summary>
  public static void NextEndAction(System.Action _toDoAtEnd = null)
  {
    if(endActions.Count > 0)
    {
      UnityAction action = endActions[0];
      endActions.RemoveAt(0);
      if (_toDoAtEnd != null)
        toDoAtEnd = _toDoAtEnd;
      // The step is removed before it runs, so a step that calls NextEndAction again moves on to
      // the next step instead of repeating itself.
      action();
    }
    else
    {
      Debug.Log("TODO : On est prêt");
      if (_toDoAtEnd != null)
        _toDoAtEnd();
      else if (toDoAtEnd != null)
      {
        toDoAtEnd();
        toDoAtEnd = null;
      }
    }
  }

  static System.Action toDoAtEnd;

  public static List<UnityAction> endActions;

  /// <summary>
  /// Must be set before DownloadComplete, since Ready reads its type; only the type is passed on to
  /// SetState, not this instance.
  /// </summary>
  public static GameState nextState = null;

  static void Ready()
  {
    if(SettingsManager.Instance.sourceType == SettingsManager.SourceType.DataManager)
      SettingsManager.Instance.ReadSetting();
	  GameManager.Instance.SetState(nextState.GetType());
    if(LuncherState.Instance != null)
      LuncherState.Instance.AllDataLoaded = true;
  }

  public static void UpdateFileContent(string fileName, DownloadFileRequest.FileData data)
  {
    if (configFiles == null)
      return;

    // A linear search by file name; the first matching entry has its content replaced. An unknown
    // name is logged and changes nothing.
    List<ConfigFile> list = new List<ConfigFile>(configFiles.Keys);
    ConfigFile conf = list.Find((ConfigFile config) => { return config.fileName == fileName; });
    if (conf == null)
    {
      Debug.logger.LogError("DataManager", "UpdateFileContent => Impossible de trouver le fichier ! " + fileName);
      return;
    }
    configFiles[conf] = data;
  }

  public static List<ConfigFile> GetFilesToLoad(GameState state)
  {
    List<ConfigFile> listFiles = new List<ConfigFile>();
    foreach (var file in configFiles)
    {
      // A file is listed when the state's type needs it and it has no content yet; GetFilesLoaded
      // below takes the complement among the needed files.
      if (file.Key.IsNeeded(state.GetType()) && file.Value == null)
        listFiles.Add(file.Key);
    }
    return listFiles;
  }

  public static List<ConfigFile> GetFilesLoaded(GameState state)
  {
    List<ConfigFile> listFiles = new List<ConfigFile>();
    foreach (var file in configFiles)
    {
      if (file.Key.IsNeeded(state.GetType()) && file.Value != null)
        listFiles.Add(file.Key);
    }
    return listFiles;
  }

  /// <summary>
  /// Get the file content (common langue)
  /// </summary>
  /// <param name="id">id of the file</param>
  /// <returns></returns>
  public static object GetData(string id, string lang = "common")
  {
    if (configFiles == null)
      return null;

    List<ConfigFile> list = new List<ConfigFile>(configFiles.Keys);
    // Both id and language must match, and the language defaults to common. A null result means no
    // config, no such file, or content not yet loaded.
    ConfigFile conf = list.Find((ConfigFile config) => { return config.id == id && config.lang == lang; });

    if(conf == null)
    {
      return null;
    }

    DownloadFileRequest.FileData data = null;
    // The lookup always succeeds, since conf came from the map's own keys; the null test covers
    // files not yet downloaded.
    if (configFiles.TryGetValue(conf, out data))
      return (data != null ? data.content : null);
    else
      return null;
  }

  public static object GetDataPlatform(string id)
  {
    return GetData(id, platformData);
  }

  public static object GetLangData(string id)
  {
    return GetData(id, TextManager.language);
  }

  /// <summary>
  /// Save data to file
  /// </summary>
  /// <param name="filePath"></param>
  /// <param name="data"></param>
  public static void SaveFileInLocal(string filePath, byte[] data)
  {
    string directoryPath = System.IO.Path.GetDirectoryName(filePath);

    try
    {
      // CreateDirectory also makes missing parent folders and does nothing if the folder exists.
      // Any failure is only logged, so the caller is not told whether the write happened.
      System.IO.Directory.CreateDirectory(directoryPath);
      System.IO.File.WriteAllBytes(filePath, data);
    }
    catch (System.Exception e)
    {
      Debug.LogError("Can't save file ! " + e.Message);
    }
  }

  public static void AddContentInLocalFile(string filePath, List<byte[]> fragments)
  {
    string directoryPath = System.IO.Path.GetDirectoryName(filePath);

    try
    {
      System.IO.Directory.CreateDirectory(directoryPath);
      // Append mode creates the file if it is absent. The fragments are written one after another
      // in list order, after any bytes already in the file.
      using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Append))
      {
        for (int i = 0; i < fragments.Count; ++i)
        {
          stream.Write(fragments[i], 0, fragments[i].Length);
        }
      }
    }
    catch (System.Exception e)
    {
      Debug.LogError("Can't save file ! " + e.Message);
    }
  }

  public static void DeleteLocalFile(string localfilePath, System.Action endCallback = null)
  {
    if (System.IO.File.Exists(localfilePath))
    {
      // The delete runs off the main thread through Loom, and the callback is queued back onto the
      // main thread. When there is no file, the callback runs at once on the calling thread.
      Loom.RunAsync(() =>
      {
        System.IO.File.Delete(localfilePath);

        Loom.QueueOnMainThread(() =>
        {
          if (endCallback != null)
            endCallback();
        });

      });
    }
    else if (endCallback != null)
      endCallback();
  }

  public static bool FileExist(string path)
  {
    return System.IO.File.Exists(path);
  }

  /// <summary>
  /// Compare the server file and the local file
  /// </summary>
  /// <param name="localPath"></param>
  /// <param name="url"></param>
  /// <param name="result"></param>
  public static void CompareToLocal(string localPath, string url, System.Action<bool> result)
  {
    // A result of true means the server copy should be fetched. With no local file, that answer is
    // given without any request.
    if(!FileExist(localPath))
    {
      result(true);
      return;
    }

    // A HEAD request fetches only the headers, which is enough to read Last-Modified.
    IWebService request = IWebService.Create<IWebService>("CompareToLocal", UnityWebRequest.Head(url));

    request.OnRequestSuccess = (IWebService.WebServiceResponse webServiceResponse) =>
    {
      string dateSource = webServiceResponse.httpRequest.GetResponseHeader("last-modified");
      if (dateSource != string.Empty && dateSource != null)
      {
        System.DateTime sourceTime = System.DateTime.Parse(dateSource);
        System.DateTime localTime = System.IO.File.GetLastWriteTime(localPath);

        // A server date later than the local write time returns true. An equal or earlier date
        // keeps the local file: a server date one hour before the local write gives false.
        if (sourceTime.CompareTo(localTime) == 0)
        {
          result(false);
        }
        else if (sourceTime.CompareTo(localTime) > 0)
        {
          result(true);
        }
        else
        {
          result(false);
        }
      }
      else
      {
        // Without the header the local copy is kept.
        Debug.LogWarning("DownloadDataManager => CompareToLocal : Pas de fichier sur le serveur (mettre à jour la config sur le serveur) :" + localPath);
        result(false);
      }
    };

    // A failed request keeps the local copy too.
    request.OnRequestError = (IWebService.WebServiceResponse webServiceResponse) => result(false);

    request.ExecuteRequest();
  }
}
