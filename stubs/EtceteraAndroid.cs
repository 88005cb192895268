// Stand-in for the EtceteraAndroid plug-in: the device's gallery is the folder Gallery under
// persistentDataPath.
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
	public static bool saveImageToGallery (string path, string title)
	{
		string gallery = Path.Combine (Application.persistentDataPath, "Gallery");
		Directory.CreateDirectory (gallery);
		File.Copy (path, Path.Combine (gallery, title + Path.GetExtension (path)), true);
		Debug.Log ("[GALLERY] " + title + " saved from " + path);
		return true;
	}
}
