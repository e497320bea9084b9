/*
 * Describes one resource listed in the XML configuration and loads it from the web with a local
 * cache, from the local cache alone, from Unity Resources, from an asset bundle or from a scene
 * bundle. FromXML builds an instance from an XML element and puts the language in front of the
 * file name. LoadOrDownload chooses a route from emplacement, and every route hands its FileData
 * to one shared wrapper. The wrapper registers XML text with TextManager and audio clips with
 * AudioManager before calling the caller's callback. Bundle routes run as coroutines on the
 * Managers instance: the manifest first when there is one, then the bundle, asset or level
 * operation, each through WaitBundleOperationReady and then StartOperation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Text.RegularExpressions;

using AssetBundles;

public class ConfigFile : IFile
{
	/// <summary>
	/// The base constructor receives empty path and localPath values, and the body then overwrites
	/// both from fileName.
	/// </summary>
	public ConfigFile(string fileName, string id, string url, List<string> statesNeeded, Emplacement emplacement, string lang, DownloadFileRequest.DownloadMethod downloadMethod)
		: base(url, fileName, string.Empty, string.Empty, IFile.GetDataType(fileName))
	{
		this.id = id;
		this.statesNeeded = statesNeeded;
		this.emplacement = emplacement;
		this.lang = lang;
		this.downloadMethod = downloadMethod;

		path = fileName;

		localPath = DataManager.localPath + "/Config/" + path;
	}

	public string id { get; private set; }

	public List<string> statesNeeded { get; private set; }

	public enum Emplacement { web, local, resources, assetBundle, scenesBundle };
	public Emplacement emplacement;
	public string lang;

	public DownloadFileRequest.DownloadMethod downloadMethod;

	/// <summary>
	/// The name, emplacement, needed and downloadMethod attributes are required; a missing one
	/// throws NullReferenceException, and an unknown enum name makes Enum.Parse throw. For example,
	/// needed="A|B" gives two states, and with no id attribute, name="menu.xml" gives the id
	/// "menu".
	/// </summary>
	public static ConfigFile FromXML(XmlElement fileXml, string lang)
	{
		string name = fileXml.Attributes["name"].Value;
		Emplacement emplacement = (Emplacement)Enum.Parse(typeof(Emplacement), fileXml.Attributes["emplacement"].Value);
		List<string> statesNeeded = new List<string>(fileXml.Attributes["needed"].Value.Split(new char[] { '|' }));
		string url = SettingsManager.Instance.applicationSettings.dataUrl;

		// Replaces the "$version" placeholder in the settings URL with the version that
		// Managers.Awake copied from the inspector.
		url = url.Replace("$version", Managers.version);

		string id = string.Empty;
		if (fileXml.Attributes["id"] != null)
		{
			id = fileXml.Attributes["id"].Value;
		}
		else
		{
			id = fileXml.Attributes["name"].Value.Split(new char[] { '.' })[0];
		}

		DownloadFileRequest.DownloadMethod downloadMethod = (DownloadFileRequest.DownloadMethod)Enum.Parse(typeof(DownloadFileRequest.DownloadMethod), fileXml.Attributes["downloadMethod"].Value);

		return new ConfigFile("/" + lang + "/" + name, id, url, statesNeeded, emplacement, lang, downloadMethod);
	}

	/// <summary>
	/// Convert.ToString on a Type gives its full name, so each entry must hold the
	/// namespace-qualified type name, such as "PlayState" for a type with no namespace.
	/// </summary>
	public bool IsNeeded(System.Type type)
	{
		string find = statesNeeded.Find(
			delegate(string stringGameState)
		{
			return stringGameState == System.Convert.ToString(type);
		}
		);

		if (find == null || find == string.Empty)
		{
			return false;
		}

		return true;
	}

	public void LoadOrDownload(Action<float> progress, Action<DownloadFileRequest.FileData> callback)
	{
		// Null results go straight to the callback. String data whose file path ends in ".xml" is
		// added to TextManager under fileName and lang. An AudioClip is renamed to id before
		// AudioManager gets it. Other types pass through unchanged.
		Action<DownloadFileRequest.FileData> result = fileData =>
		{
			if (fileData == null)
			{
				callback(null);
			}
			else
			{
				switch(fileData.dataType) {
				case DataType.String:
					string extension = Path.GetExtension(fileData.filePath);
					if(extension == ".xml"){
						TextManager.AddXml(fileName, fileData.content as string, lang);
					}
					break;
				case DataType.AudioClip:
					AudioClip clip = (fileData.content as AudioClip);
					clip.name = id;
					AudioManager.Instance.AddAudioClip(clip);
					break;
				}

				callback(fileData);
			}
		};

		if (emplacement == Emplacement.assetBundle || emplacement == Emplacement.scenesBundle)
		{
			AssetBundleManager.BaseDownloadingURL = url + "/" + Utility.GetPlatformName() + "/";
			// Initialize can return null, in which case load runs at once below instead of after
			// the manifest operation.
			AssetBundleLoadManifestOperation downloadOperation = AssetBundleManager.Initialize();

			Action load = delegate()
			{
				List<string> pathSplit;
				// Splitting "/fr/menu.xml" gives ["", "fr", "menu.xml"], three parts, so the
				// result is ["menu.xml", ""] and the whole bundle is loaded. Splitting
				// "/fr/pack/door" gives four parts, so the result is ["pack", "door"]: a bundle
				// name and an asset name.
				string[] pathSplitArray = Regex.Split(path, "/");

				if (pathSplitArray.Length > 3)
				{
					pathSplit = new List<string>();
					pathSplit.Add(pathSplitArray[pathSplitArray.Length - 2]);
					pathSplit.Add(pathSplitArray[pathSplitArray.Length - 1]);
				}
				else
				{
					pathSplit = new List<string>();
					pathSplit.Add(pathSplitArray[pathSplitArray.Length - 1]);
					pathSplit.Add(string.Empty);
				}

				switch(emplacement) {
				case Emplacement.assetBundle:
					// An empty asset name loads the whole bundle and returns the AssetBundle;
					// otherwise the named asset is loaded as a GameObject.
					if (pathSplit[1] == string.Empty)
					{
						AssetBundleLoadOperation assetLoadOperation = AssetBundleManager.LoadAssetBundleAsync(pathSplit[0]);

						Managers.Instance.StartCoroutine(WaitBundleOperationReady(assetLoadOperation, delegate()
						{

							Managers.Instance.StartCoroutine(StartOperation(assetLoadOperation, progress, delegate()
							{
								if (result != null)
								{
									result (new DownloadFileRequest.FileData(localPath, (assetLoadOperation as AssetBundleLoadAssetBundleOperation).AssetBundle));
								}
							}));
						}));
					}
					else
					{
						AssetBundleLoadOperation assetLoadOperation = AssetBundleManager.LoadAssetAsync(pathSplit[0], pathSplit[1], typeof(GameObject));

						Managers.Instance.StartCoroutine(WaitBundleOperationReady(assetLoadOperation, delegate()
						{

							Managers.Instance.StartCoroutine(StartOperation(assetLoadOperation, progress, delegate()
							{
								if (result != null)
								{
									result (new DownloadFileRequest.FileData(localPath, (assetLoadOperation as AssetBundleLoadAssetOperation).GetAsset<GameObject> ()));
								}
							}));
						}));
					}

					break;
				case Emplacement.scenesBundle:
					// A scene yields no object, so the result carries null; the scene is activated
					// later through the end action that StartOperation queues.
					AssetBundleLoadOperation scenesLoadOperation = AssetBundleManager.LoadLevelAsync(pathSplit[0], pathSplit[1], false, false);

					Managers.Instance.StartCoroutine(WaitBundleOperationReady(scenesLoadOperation, delegate()
					{
						
						Managers.Instance.StartCoroutine(StartOperation(scenesLoadOperation, progress, delegate()
						{
							if (result != null)
							{
								// A typed null variable fixes which FileData constructor overload
								// is used.
								UnityEngine.Object o = null;
								result (new DownloadFileRequest.FileData(localPath, o));
							}
						}));
					}));
					break;
				}
			};

			if (downloadOperation != null)
			{
				Managers.Instance.StartCoroutine(WaitBundleOperationReady(downloadOperation, delegate()
				{
					Managers.Instance.StartCoroutine(StartOperation(downloadOperation, progress, delegate()
					{
						load();
					}));
				}));
			}
			else
			{
				load();
			}
		}
		else if (emplacement == Emplacement.resources)
		{
			// For "/fr/menu.xml", the text before the first dot is "/fr/menu", and removing the
			// leading slash gives "fr/menu", the extension-less path that Resources.Load expects.
			string[] path = fileName.Split(new char[] { '.' });
			result (new DownloadFileRequest.FileData(fileName, Resources.Load(path[0].Remove(0, 1))));
		}
		else if (emplacement == Emplacement.local)
		{
			DownloadFileRequest request = new DownloadFileRequest("file:///" + localPath, DownloadFileRequest.DownloadMethod.www);
			request.progress = progress;
			request.result = result;

			request.Download();
		}
		else if (emplacement == Emplacement.web)
		{
			// Writes the downloaded bytes to localPath before passing the data on; a failed
			// download saves nothing and passes null.
			Action<DownloadFileRequest.FileData> saveAction = fileData =>
			{
				if (fileData != null)
				{
					DataManager.SaveFileInLocal(localPath, fileData.data);
					result(fileData);
				}
				else
				{
					result(null);
				}
			};

			// When a cached copy exists and CompareToLocal reports true, the cache is deleted and
			// the file is downloaded again and saved. When it reports false, the cached file is
			// read through a file URL, with no progress reporting.
			if (DataManager.FileExist(localPath))
			{
				DataManager.CompareToLocal(localPath, url + fileName, delegate (bool resultCompare) {
					if (resultCompare)
					{
						File.Delete(localPath);

						DownloadFileRequest request = new DownloadFileRequest(url+ fileName, downloadMethod);
						request.progress = progress;
						request.result = saveAction;

						request.Download();
					}
					else
					{
						DownloadFileRequest request = new DownloadFileRequest("file:///" + localPath, DownloadFileRequest.DownloadMethod.www);
						request.result = result;

						request.Download();
					}
				});
			}
			else
			{
				DownloadFileRequest request = new DownloadFileRequest(url + fileName, downloadMethod);
				request.progress = progress;
				request.result = saveAction;

				request.Download();
			}
		}
	}

	/// <summary>
	/// Polls once per frame until the operation is done, then calls ready.
	/// </summary>
	private IEnumerator WaitBundleOperationReady(AssetBundleLoadOperation loadOperation, UnityEngine.Events.UnityAction ready)
	{
		while (!loadOperation.IsDone())
			yield return null;

		if (ready != null)
		{
			ready();
		}
	}

	/// <summary>
	/// A level operation also queues an end action in DataManager that activates the scene and then
	/// moves on to the next end action. Progress is reported while it stays below 0.9, because
	/// Unity holds scene loads there while allowSceneActivation is false; then 1 is reported and
	/// callback runs. If the operation is neither done nor holds an AsyncOperation, only an error
	/// is logged and callback never runs.
	/// </summary>
	private IEnumerator StartOperation(AssetBundleLoadOperation asyncOperation, Action<float> progress, UnityEngine.Events.UnityAction callback)
	{
		if(asyncOperation is AssetBundleLoadLevelOperation)
		{
			DataManager.endActions.Add(delegate() {
				Managers.Instance.StartCoroutine(StartLoadingScene(asyncOperation, delegate() {
					DataManager.NextEndAction(null);
				}));
			});
		}

		if (asyncOperation.IsDone())
		{
			if (callback != null)
			{
				callback();
			}
		}
		else if (asyncOperation.operation != null)
		{
			while (asyncOperation.operation.progress < 0.9f)
			{
				if (progress != null)
				{
					progress(asyncOperation.operation.progress);
				}

				yield return null;
			}

			if (progress != null)
			{
				progress(1f);
			}

			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			Debug.LogError("AssetBundleLoadOperation est nulle !!");
		}
	}
	/// <summary>
	/// Setting allowSceneActivation lets a scene held at 0.9 finish loading; the callback runs once
	/// isDone is true.
	/// </summary>
	private IEnumerator StartLoadingScene(AssetBundleLoadOperation asyncOperation, UnityEngine.Events.UnityAction callback)
	{
		asyncOperation.operation.allowSceneActivation = true;

		while (!asyncOperation.operation.isDone)
		{
			yield return null;
		}

		if (callback != null)
		{
			callback();
		}

	}

	/// <summary>
	/// Compares the base IFile fields, id, statesNeeded in order, emplacement and lang;
	/// downloadMethod is not compared.
	/// </summary>
	public static bool operator ==(ConfigFile file1, ConfigFile file2)
	{
		if (object.ReferenceEquals(file1, file2))
		{
			return true;
		}

		if (((object)file1 == null) || ((object)file2 == null))
		{
			return false;
		}

		return ((IFile)file1 == (IFile)file2 && file1.id == file2.id && Enumerable.SequenceEqual(file1.statesNeeded, file2.statesNeeded) && file1.emplacement == file2.emplacement && file1.lang == file2.lang);
	}
	public static bool operator !=(ConfigFile file1, ConfigFile file2)
	{
		return !(file1 == file2);
	}
	public override bool Equals(object obj)
	{
		return this == (obj as ConfigFile);
	}
	/// <summary>
	/// Uses the IFile hash of the base fields, which equal ConfigFiles always share, so the hash
	/// stays consistent with ==.
	/// </summary>
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
