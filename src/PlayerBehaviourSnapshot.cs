/*
 * Snapshot holding player stats, a walker snapshot, vertical velocity and fall start height.
 */
using UnityEngine;


public class PlayerBehaviourSnapshot : Snapshot {

    public OurPlayerStats stats = null;
    public Snapshot walkerSnapshot = null;
    public float verticalVelocity = 0.0f;
    public float fallStartHeight = 0.0f;
}
