/*
 * Holds a file record with a creator and creation and modification times, cached under
 * "/moodleExtern/" in the local data path. FromJSON reads the shared fields through IFile.FromJSON
 * and converts Unix-second timestamps. ToJSON writes the same fields back in that form.
 */
using UnityEngine;
using System;

public class ExternFile : IFile
{
	public ExternFile (string url, string fileName, string path, string creator, DateTime dateCreated, DateTime dateModified)
	 : base(url, fileName, string.Empty, string.Empty, IFile.GetDataType(fileName))
	{
		this.creator = creator;
		this.dateCreated = dateCreated;
		this.dateModified = dateModified;
		this.path = path;

		localPath = DataManager.localPath + "/moodleExtern/" + path;
	}

	/// <summary>
	/// Copies url, fileName and path from another IFile; creator stays null and the dates keep
	/// their defaults until FromJSON sets them.
	/// </summary>
	public ExternFile(IFile file) : base(file.url, file.fileName, file.path, string.Empty, IFile.GetDataType(file.fileName))
	{
		localPath = DataManager.localPath + "/moodleExtern/" + path;
	}

	public string creator { get; private set; }
	public DateTime dateCreated { get; private set; }
	public DateTime dateModified { get; private set; }

	public static ExternFile FromJSON(JSON json)
	{
		ExternFile file = new ExternFile(IFile.FromJSON(json));

		// Times are seconds since the Unix epoch in UTC, and an empty field leaves the epoch
		// itself. For example, "86400" gives 1970-01-02 00:00 UTC.
		DateTime dateCreated = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		DateTime dateModified = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		
		if (json.ToString("timecreated") != string.Empty)
		{
			dateCreated = dateCreated.AddSeconds(Convert.ToDouble(json.ToString("timecreated")));
		}

		if (json.ToString("timemodified") != string.Empty)
		{
			dateModified = dateModified.AddSeconds(Convert.ToDouble(json.ToString("timemodified")));
		}

		file.dateCreated = dateCreated;
		file.dateModified = dateModified;

		file.creator = json.ToString("creator");

		return file;
	}

	public void UpdateDateModified(DateTime dateTime)
	{
		dateModified = dateTime;
	}

	public override JSON ToJSON ()
	{
		JSON json = base.ToJSON();

		// TotalSeconds is written as a double, the same seconds-since-epoch form that FromJSON
		// reads back.
		json.fields.Add("timecreated", dateCreated.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
		json.fields.Add("timemodified", dateModified.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
		json.fields.Add("creator", creator);

		return json;
	}

	/// <summary>
	/// DateTime.Compare compares ticks only, so two times that differ only in Kind are still equal.
	/// </summary>
	public static bool operator ==(ExternFile file1, ExternFile file2)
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

		return ((IFile)file1 == (IFile)file2 && file1.creator == file2.creator && DateTime.Compare(file1.dateCreated, file2.dateCreated) == 0 && DateTime.Compare(file1.dateModified, file2.dateModified) == 0);
	}
	public static bool operator !=(ExternFile file1, ExternFile file2)
	{
		return !(file1 == file2);
	}
	public override bool Equals(object obj)
	{
		return this == (obj as ExternFile);
	}
	/// <summary>
	/// Hashes only the base fields, which equal ExternFiles always share.
	/// </summary>
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
