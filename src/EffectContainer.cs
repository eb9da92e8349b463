/*
 * Holds particle and screen-effect references and keeps reusable pools of hit, shoot and melee
 * particle objects. Each request first scans its pool for the first object that is inactive in the
 * hierarchy and activates it. Only when none is free is the template instantiated and the clone
 * added to the pool, so pools only grow here, and an object becomes reusable again once something
 * deactivates it. SetUp puts the hit template itself into its pool, so that template is reused
 * before any hit clone is made.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpellEffectContainer {
    [SerializeField] public GameObject EagleEyeFx, HasteFx;
}

[System.Serializable]
public class EffectContainer {

    public GameObject shootParticles, meleeParticles, hitParticles, deathParticles;

    public HitEffectController hitScreen;
    public StunEffectController stunScreen;
    public GameObject spellsBlockedScreen;

    public List<GameObject> hitParticlesPool;
    public List<GameObject> shootParticlesPool;
    public List<GameObject> meleeParticlesPool;

    public void SetUp() {
        hitParticlesPool.Add (hitParticles);
    }

    /// <summary>
    /// Returns the first inactive entry after activating it, or null when every entry is active or
    /// the pool is empty; the list must be non-null.
    /// </summary>
    GameObject CheckForActiveHitParticle() {
        for (int i = 0; i < hitParticlesPool.Count; i++) {
            if (!hitParticlesPool[i].activeInHierarchy) {
                hitParticlesPool[i].SetActive (true);
                return hitParticlesPool[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Nothing is returned; a new clone copies the template's parent and local position so it
    /// appears where the template does.
    /// </summary>
    public void GetHitParticle() {
        GameObject activeHitParticle = CheckForActiveHitParticle();
        if (activeHitParticle == null) {
            GameObject clone = GameObject.Instantiate(hitParticles);
            clone.transform.parent = hitParticles.transform.parent;
            clone.transform.localPosition = hitParticles.transform.localPosition;
            hitParticlesPool.Add(clone);
        }
    }

    GameObject CheckForActiveShootParticle() {
        for (int i = 0; i < shootParticlesPool.Count; i++) {
            if (!shootParticlesPool[i].activeInHierarchy) {
                shootParticlesPool[i].SetActive (true);
                return shootParticlesPool[i];
            }
        }

        return null;
    }

    GameObject CheckForActiveMeleeParticle() {
        for (int i = 0; i < meleeParticlesPool.Count; i++) {
            if (!meleeParticlesPool[i].activeInHierarchy) {
                meleeParticlesPool[i].SetActive (true);
                return meleeParticlesPool[i];
            }
        }

        return null;
    }


    /// <summary>
    /// A reused object keeps its current parent and position; only a new clone is attached to
    /// _parent.
    /// </summary>
    public void GetShootParticles(Transform _parent) {
        GameObject activeShootParticle = CheckForActiveShootParticle();
        if (activeShootParticle == null) {
            GameObject clone = GameObject.Instantiate(shootParticles);
            clone.transform.parent = _parent;
            shootParticlesPool.Add(clone);
        }
    }
    /// <summary>
    /// A clone is attached through transform.parent, which keeps its world pose, while a reused
    /// object is reparented with its local values kept, so it takes its offset relative to the new
    /// parent.
    /// </summary>
    public void GetMeleeParticles(Transform _parent) {
        GameObject activeMeleeParticle = CheckForActiveMeleeParticle();
        if (activeMeleeParticle == null) {
            GameObject clone = GameObject.Instantiate(meleeParticles);
            clone.transform.parent = _parent;
            meleeParticlesPool.Add(clone);
        } else {
            activeMeleeParticle.transform.SetParent(_parent, false);
        }

    }

    public void GetShootParticles(Vector3 _position, Transform _parent) {
        GameObject activeShootParticle = CheckForActiveShootParticle();
        if (activeShootParticle == null) {
            GameObject clone = GameObject.Instantiate(shootParticles);
            clone.transform.parent = _parent;
            clone.transform.position = _position;
            shootParticlesPool.Add(clone);
        } else {
            activeShootParticle.transform.position = _position;
        }
    }
    /// <summary>
    /// Both branches reset local rotation so the effect aligns with its parent, but a reused object
    /// keeps whichever parent it already had.
    /// </summary>
    public void GetMeleeParticles(Vector3 _position, Transform _parent) {
        GameObject activeMeleeParticle = CheckForActiveMeleeParticle();
        if (activeMeleeParticle == null) {
            GameObject clone = GameObject.Instantiate(meleeParticles);
            clone.transform.parent = _parent;
            clone.transform.position = _position;
            clone.transform.localRotation = Quaternion.identity;
            meleeParticlesPool.Add(clone);
        } else {
            activeMeleeParticle.transform.position = _position;
            activeMeleeParticle.transform.localRotation = Quaternion.identity;
        }
       

    }


}
