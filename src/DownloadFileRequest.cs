/*
 * Wraps one file download, done either by a WWW polled in a coroutine or by an IWebService around
 * a UnityWebRequest GET, and turns the result into a FileData. FileData chooses how to read the
 * content from IFile.GetDataType on the file path. Both request objects are built in the
 * constructor whichever method is chosen. Callers set progress and result before Download; result
 * receives null when the download fails.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Networking;

public class DownloadFileRequest
{
  public enum DownloadMethod
  {
    www,
    http
  }

  public class FileData
  {
    /// <summary>
    /// Shared by the public constructors, which switch on the dataType set here.
    /// </summary>
    FileData(string filePath)
    {
      this.filePath = filePath;
      this.dataType = IFile.GetDataType(filePath);
    }

    /// <summary>
    /// For the String type the object must be a TextAsset, and both its bytes and text are kept.
    /// For any other type the object itself becomes the content and data stays null.
    /// </summary>
    public FileData(string filePath, UnityEngine.Object objet) : this(filePath)
    { 
      switch (dataType)
      {
        case IFile.DataType.String:
          TextAsset txtAsset = objet as TextAsset;
          this.data = txtAsset.bytes;
          this.content = txtAsset.text;
          break;
        default:
          this.content = objet;
          break;
      }
    }

    /// <summary>
    /// The raw bytes are always kept. For types outside the listed cases, content is the asset
    /// bundle when WWW yields one, otherwise the bytes.
    /// </summary>
    public FileData(string filePath, WWW wwwData) : this(filePath)
    {
      this.data = wwwData.bytes;
      switch (dataType)
      {
        case IFile.DataType.String:
          this.content = wwwData.text;
          break;
        case IFile.DataType.Texture2D:
          this.content = wwwData.texture;
          break;
        case IFile.DataType.AudioClip:
          this.content = wwwData.audioClip;
          break;
        case IFile.DataType.AssetBundle:
          this.content = wwwData.assetBundle;
          break;
        case IFile.DataType.MovieTexture:
          this.content = wwwData.movie;
          break;
        default:
          if(wwwData.assetBundle != null)
            this.content = wwwData.assetBundle;
          else
            this.content = wwwData.bytes;
          break;
      }
    }

    /// <summary>
    /// Text is decoded as UTF-8, and images go through Texture2D.LoadImage, which resizes the 0 by
    /// 0 texture to the image. Audio, asset bundle and movie types get null content here, so
    /// GetData returns null for them even though data holds the bytes.
    /// </summary>
    public FileData(string filePath, byte[] data) : this(filePath)
    {
      this.data = data;
      switch (dataType)
      {
        case IFile.DataType.String:
          this.content = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
          break;
        case IFile.DataType.Texture2D:
          Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
          texture.LoadImage(data);
          this.content = texture;
          break;
        case IFile.DataType.AudioClip:
          this.content = null;
          break;
        case IFile.DataType.AssetBundle:
          this.content = null;
          break;
        case IFile.DataType.MovieTexture:
          this.content = null;
          break;
        default:
          this.content = data;
          break;
      }
    }

    public string filePath
    {
      get;
      private set;
    }

    public IFile.DataType dataType
    {
      get;
      private set;
    }

    public object content
    {
      get;
      private set;
    }

    /// <summary>
    /// Raw bytes behind content; null when built from a non-text Unity object.
    /// </summary>
    public byte[] data
    {
      get;
      private set;
    }
  }

  public string filePath
  {
    get;
    private set;
  }

  public DownloadMethod downloadMethod;

  public IWebService wsRequest
  {
    get;
    private set;
  }

  public WWW wwwRequest
  {
    get;
    private set;
  }

  public DownloadFileRequest(string filePath, DownloadMethod downloadMethod)
  {
    this.filePath = filePath;
    this.downloadMethod = downloadMethod;

    wsRequest = IWebService.Create<IWebService>("DownloadFileRequest", UnityWebRequest.Get(filePath));
    wwwRequest = new WWW(filePath);
  }

  public System.Action<float> progress;

  public System.Action<FileData> result;

  /// <summary>
  /// The www branch needs a MonoBehaviour to run its coroutine, since this class is not one, so it
  /// borrows Managers.Instance. Both branches call result with null on failure and with a FileData
  /// on success.
  /// </summary>
  public void Download()
  {
    switch(downloadMethod)
    {
      case DownloadMethod.www:
        Managers.Instance.StartCoroutine(Download(progress,
          delegate
          {
            // A FileData is built only when someone is listening for the result.
            if (wwwRequest.error != null)
            {
              Debug.logger.LogError("FileDownloaded", "Impossible de télécharger le fichier :" + wwwRequest.error);
              if (result != null)
                result(null);
            }
            else if (result != null)
            {
              FileData data = new FileData(filePath, wwwRequest);
              result(data);
            }
          }));
        break;
      case DownloadMethod.http:

        System.Action<byte[]> actionResult = (byte[] data) =>
        {
          if(result != null)
          {
            if (data == null)
              result(null);
            else
            {
              FileData fileData = new FileData(filePath, data);
              result(fileData);
            }
          }
        };

        wsRequest.OnProgress = delegate (float progressValue) { if (progress != null) progress(progressValue); };

        wsRequest.OnRequestSuccess = delegate (IWebService.WebServiceResponse webServiceResponse)
        {
          // Success hands raw bytes on, and a failure reports a null result.
          byte[] data = webServiceResponse.httpRequest.downloadHandler.data;
          actionResult(data);
        };
        wsRequest.OnRequestError = delegate { actionResult(null); };
        
        wsRequest.ExecuteRequest();
        break;
    }
  }

  /// <summary>
  /// Reports WWW progress once per frame until the request is done, then calls endCallback once.
  /// </summary>
  System.Collections.IEnumerator Download(System.Action<float> progress, System.Action endCallback)
  {
    while (!wwwRequest.isDone)
    {
      if(progress != null)
        progress(wwwRequest.progress);
      yield return null;
    }

    endCallback();
  }
}
