/*
 * Unity component that, on each enable, requests the player's account details from GameSparks. It
 * then logs the currency amount found under its resourceType key. ResourceType holds the string
 * keys that can be assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class SynchronizableResource : MonoBehaviour {

	public static class ResourceType {
		public static string COIN_RESOURCE 		= "coin";
		public static string ETHERCUBES_RESOURCE 	= "b";
		public static string MEDALS_RESOURCE;
		public static string PLAYERCUMMULATIVESCORE_RESOURCE;
	}
	public string resourceType;

	void OnEnable () {
		GetSyncResource ();
	}

	public void GetSyncResource(){
		new AccountDetailsRequest ().Send ((response) =>
		{
			// Currencies are read from the response's base data dictionary, keyed by resource
			// name.
			IDictionary<string, object> resources = response.Currencies.BaseData;
			Debug.Log("Amount of " + resourceType + " " + resources[resourceType] ); 
		});
	}

	void GetSyncResourceResponse(){

	}

	void SetSyncResourceResponse(){

	}
}
