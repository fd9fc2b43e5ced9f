// Stand-in for the NativeShare plug-in (the device's share sheet): sharing prints what is shared.
using System.IO;
using UnityEngine;

public class NativeShare
{
	private string file, mime, subject, text;

	public NativeShare AddFile(string filePath, string mime = null)
	{
		file = filePath;
		this.mime = mime;
		return this;
	}

	public NativeShare SetSubject(string subject)
	{
		this.subject = subject;
		return this;
	}

	public NativeShare SetText(string text)
	{
		this.text = text;
		return this;
	}

	public void Share()
	{
		Debug.Log("Share: " + file + " (" + mime + ", " + new FileInfo(file).Length + " bytes), subject '" + subject + "', text '" + text + "'");
	}
}
