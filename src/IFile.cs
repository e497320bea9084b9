/*
 * Serves as the base record for a file: remote url, file name, relative path, local path and data
 * type. The data type and file type are inferred from the extension. The class also converts a
 * file to and from JSON and compares files by value across all five fields.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;

[Serializable]
public class IFile
{
	public IFile(string url, string fileName, string path, string localPath, DataType dataType)
	{
		this.url = url;
		this.fileName = fileName;
		this.path = path;
		this.localPath = localPath;
		this.dataType = dataType;
	}

	public string url { get; protected set; }
	public string fileName { get; private set; }
	public string path { get; protected set; }
	public string localPath { get; protected set; }
	public DataType dataType { get; protected set; }

	public enum DataType { Other, AudioClip, Texture2D, String, AssetBundle, MovieTexture };

	public enum FileType { Undefined, Fichier, APK, WebURL, ExternURL };
	/// <summary>
	/// Matches the extension with exact case: ".apk" gives APK, ".swf" gives WebURL, and anything
	/// else gives Fichier.
	/// </summary>
	public virtual FileType type
	{
		get
		{
			switch (Path.GetExtension(fileName))
			{
			case ".apk":
				return FileType.APK;
			case ".swf":
				return FileType.WebURL;
			default:
				return FileType.Fichier;
			}
		}
	}

	public static IFile FromJSON(JSON json)
	{
		DataType dataType = DataType.Other;
		if (json.fields.ContainsKey("dataType"))
		{
			dataType = (DataType)Enum.Parse(typeof(DataType), json.ToString("dataType"));
		}

		string url = json.ToString("url").Replace("http://", string.Empty);
		if (json.fields.ContainsKey("path"))
		{
			url = json.ToString("path");
		}
		else
		{
			Regex regex = new Regex(@"(\S*)(\/moodle\/local\/plugin_miles\/repository\/)");
			url = regex.Replace(url, string.Empty);
		}

		IFile newFile = new IFile(json.ToString("url"),
			json.ToString("filename"),
			url,
			string.Empty,
			dataType);

		return newFile;
	}

	/// <summary>
	/// The match is case-sensitive, so ".JPG" or a name with no extension gives Other.
	/// </summary>
	public static DataType GetDataType(string fileName)
	{
		switch (Path.GetExtension(fileName))
		{
		case ".jpg":
		case ".png":
			return DataType.Texture2D;
		case ".txt":
		case ".xml":
		case ".ini":
		case ".url":
			return DataType.String;
		case ".wmv":
		case ".wma":
		case ".wav":
		case ".mp3":
		case ".ogg":
		case ".mpeg":
			return DataType.AudioClip;
		case ".asset":
			return DataType.AssetBundle;
		case ".mp4":
		case ".avi":
		case ".mpg":
		case ".mkv":
		case ".mov":
			return DataType.MovieTexture;
		}

		return DataType.Other;
	}

	/// <summary>
	/// localPath is not written; FromJSON reads "path" back, so the path survives a round trip.
	/// </summary>
	public virtual JSON ToJSON()
	{
		JSON json = new JSON();

		json.fields.Add("url", url);
		json.fields.Add("filename", fileName);
		json.fields.Add("path", path);
		json.fields.Add("dataType", Enum.GetName(typeof(DataType), dataType));

		return json;
	}

	public static bool operator ==(IFile file1, IFile file2)
	{
		// If both are null, or both are same instance, return true.
		if (System.Object.ReferenceEquals(file1, file2))
		{
			return true;
		}
		
		// If one is null, but not both, return false.
		if (((object)file1 == null) || ((object)file2 == null))
		{
			return false;
		}

		return (file1.url == file2.url && file1.fileName == file2.fileName && file1.path == file2.path && file1.localPath == file2.localPath && file1.dataType == file2.dataType);
	}
	public static bool operator !=(IFile file1, IFile file2)
	{
		return !(file1 == file2);
	}
	public override bool Equals(object obj)
	{
		return this == (obj as IFile);
	}
	/// <summary>
	/// Joins the same five fields that == compares, so equal files always hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return (url + "|" + fileName + "|" + path + "|" + localPath + "|" + dataType).GetHashCode();
	}
}
