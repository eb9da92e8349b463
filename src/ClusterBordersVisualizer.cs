/*
 * Unity component that, only while the game is playing, draws the gizmos of a ClusterManager held
 * in a static field, using the solo-cluster and border-only options.
 */
using UnityEngine;

public class ClusterBordersVisualizer : MonoBehaviour
{
    public bool getClusterManagerFromServiceLocator = false;
    public bool showOneCluster = false;
    public bool showOnlyBorderNodes = false;
    public int clusterXToSolo;
    public int clusterZToSolo;
    static ClusterManager clusterManager;

    public ClusterBordersVisualizer()
    {
    }

    /// <summary>
    /// Write-only setter; since the field is static, the value is shared by every instance of this
    /// component.
    /// </summary>
    public static ClusterManager WorkingCluster
    {
        set { clusterManager = value; }
    }

    // Takes in the clusters each frame (will only do something if the graph updates though)
    private void OnDrawGizmos()
    {
        if (Application.isPlaying)
        {
            if (getClusterManagerFromServiceLocator)
            {
                if (ServiceLocator.clusterManager != null)
                {
                    clusterManager = ServiceLocator.clusterManager;
                }
                // Cleared after one attempt, so the locator is read only once per tick of the box,
                // even if it held no manager yet.
                getClusterManagerFromServiceLocator = false;
            }

            if (clusterManager != null)
            {
                clusterManager.OnDrawGizmos(showOneCluster, showOnlyBorderNodes, clusterXToSolo, clusterZToSolo);
            }
        }
    }
}
