/*
 * Each fixed step, turns this object part of the way toward the remote player's transform, which
 * is looked up once on Awake. With no remote player, it tracks the local one.
 */
using UnityEngine;

public class ParticleEffect_RotateTowardsEnemyPlayer : MonoBehaviour
{ 
    public Transform otherPlayer;
    Vector3 currentTarget;
    public float rotationSpeed = 10f;


    public void Awake()
    {
        otherPlayer = ServiceLocator.simulation.GetRemotePlayer().mesh.transform.parent;
    }

    public void FixedUpdate()
    {
        Quaternion l_Rotation = Quaternion.LookRotation(otherPlayer.position - transform.position);
        // The Slerp factor is the share of the remaining angle covered per call; a 0.02 s step at
        // speed 10 covers a fifth.
        transform.rotation = Quaternion.Slerp(transform.rotation, l_Rotation, Time.deltaTime * rotationSpeed);
    }



}
