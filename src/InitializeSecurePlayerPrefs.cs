/*
 * Initializes ZPlayerPrefs with a password and salt during Awake.
 */
using UnityEngine;

public class InitializeSecurePlayerPrefs : MonoBehaviour {

	void Awake () {
		ZPlayerPrefs.Initialize ("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
	}
}
