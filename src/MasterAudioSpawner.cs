/*
 * Spawns the audio prefab from each player card in the card database at this object's position,
 * optionally parenting each instance under one container.
 */
using System.Collections;
using UnityEngine;

public class MasterAudioSpawner : MonoBehaviour
{
    [Header("Master Audio Parent")]
    public Transform audioPrefabContainer;

    private CardDatabase cardDb;

    private IEnumerator Start()
    {
        // Start runs as a coroutine, so the database is read only after one fixed update has
        // passed.
        yield return new WaitForFixedUpdate();

        cardDb = ServiceLocator.cardDatabase;

        var unitCard = cardDb.PlayerCards();

        for (int i = 0; i < unitCard.Length; i++)
        {
            // Cards with no audio prefab are skipped.
            if (unitCard[i].masterAudioPrefab != null)
            {
                var audioManager = Instantiate(unitCard[i].masterAudioPrefab, this.transform.position, Quaternion.identity);
                // Without a container the instances stay at the scene root.
                if (audioPrefabContainer != null)
                {
                    audioManager.transform.parent = audioPrefabContainer.transform;
                }
            }
        }
    }
}
