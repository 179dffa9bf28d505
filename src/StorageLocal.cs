/*
 * Static wrappers over PlayerPrefs. put writes to disk at once, and clear erases every stored
 * preference, not only keys set here.
 */
using System;
using UnityEngine;

public class StorageLocal {

	public static void put (String key, String value)
	{
		PlayerPrefs.SetString (key, value);
		PlayerPrefs.Save ();
	}

	public static String get (String key)
	{
		return PlayerPrefs.GetString (key);
	}


	public static bool exist (String key)
	{
		return PlayerPrefs.HasKey (key);
	}
	
	public static void clear()
	{
		PlayerPrefs.DeleteAll ();
	}
}
