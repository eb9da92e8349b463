/*
 * Plays a turret's shot and removal effects on the Unity frame loop. The spell logic only sets
 * flags through CallParticleEffect and CallEndParticleEffect, and Update acts on each flag once
 * and then clears it. Shot particles come from a list that reuses inactive instances before
 * spawning new ones. Sound and the removal effect are skipped while the simulation is rewinding.
 */
using System.Collections.Generic;
using UnityEngine;

public class TurretObject : MonoBehaviour
{
    public Transform shootPoint;
    private bool mustShowEffect = false;
    private bool mustShowEndEffect = false;
    List<GameObject> shootPool;
    Quaternion rotation;

    private void Awake()
    {
        shootPool = new List<GameObject>();
    }
    
	public void CallParticleEffect(Quaternion _rotation)
    {
        mustShowEffect = true;
        // If several calls arrive before the next Update, they produce one effect that uses the
        // last rotation.
        rotation = _rotation;
    }
    
	public void CallEndParticleEffect()
    {
        mustShowEndEffect = true;
    }

	void GetShootParticles(Quaternion rotation)
    {
        // Returns the first inactive pooled particle, already set active again, or null when every
        // pooled one is active.
        var p = CheckForActiveShootParticle ();

        if (p == null) {
            SpellCardData spellCard = ServiceLocator.cardDatabase.GetSpellCard (SpellType.Turret);
            var t = Object.Instantiate (spellCard.EndEffect, shootPoint.position, rotation);
            // New particles are parented to the shoot point, and both new and reused particles are
            // placed 2 units along their own forward.
            t.transform.parent = shootPoint;
            t.transform.position = shootPoint.position;
            t.transform.rotation = rotation;
            t.transform.position = t.transform.position + (t.transform.forward * 2);
            shootPool.Add (t);
        } else {
            p.transform.position = shootPoint.position;
            p.transform.rotation = rotation;
            p.transform.position = p.transform.position + (p.transform.forward * 2);
        }
        
    }

    GameObject CheckForActiveShootParticle()
    {
        for(int i = 0; i < shootPool.Count; i++)
        {
            if (!shootPool [i].activeInHierarchy) {
                shootPool [i].SetActive (true);
                return shootPool [i];
            }
        }

        return null;
    }

    void Update()
    {
        if (mustShowEffect)
        {
            GetShootParticles (rotation);

            if (!ServiceLocator.simulation.isRewinding ()) {
                ServiceLocator.audioManager.PlayPlayerShoot (1, shootPoint);
            }
            mustShowEffect = false;
        }

        if (mustShowEndEffect)
        {
            if (!ServiceLocator.simulation.isRewinding ()) {
                // The removal effect uses the local player's turretDisappear prefab whichever team
                // owns the turret.
                UnityEngine.Object.Instantiate(ServiceLocator.simulation.GetLocalPlayer().playerBody.spellObjects.turretDisappear, shootPoint.transform.position, transform.rotation);
            }
            mustShowEndEffect = false;
        }
    }
}
