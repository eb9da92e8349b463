/*
 * Keeps this object and every test component found in the scene alive across scene loads.
 */
using UnityEngine;
using UnityTest;

public class DontDestroyIntegrationTestsOnLoad : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		foreach ( TestComponent t in TestComponent.FindAllTestsOnScene() )
			DontDestroyOnLoad( t );
	}
}
