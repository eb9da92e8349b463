using UnityEngine;

/// <summary>
/// Per-player match network settings.
/// </summary>
[System.Serializable]
public class PhotonMatchSettings {

	//this is the version of a player...
	public string networkVersion = "0.1";

	//this decides if we should play on EU or US server, basingon player prefs..
	public bool connectToUsOrEuBasedOnPlayerPrefs = true;
}
