/*
 * Draws Unity gizmo cubes for the ledges held by a LedgeFinder, in play mode only. Each draw first
 * resolves the finder through FindLedgeFinder. It then draws either every ledge in every column,
 * or one chosen ledge with its neighbours and inverse neighbours. Red cubes mark ledges, blue
 * cubes mark empty columns, cyan cubes mark neighbours and yellow cubes mark inverse neighbours.
 * Both neighbour helpers share one reusable buffer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A component designed to visualize all ledges detected in a level.
/// If showSingleLedge is enabled, only shows the ledge for a
/// given xz coordinate.
/// </summary>
/// <remarks>
/// The yValueWhenNoBlock is used because when a Colum of x,z has no ledge nodes,
/// it is considered for a ledge for visualization purposes.
/// </remarks>
public class LedgeVisualizer : MonoBehaviour
{
    public LedgeFinder ledgeFinder;

    /// <summary>
    /// World position of the single ledge to inspect; it is floored to whole blocks, so (3.7, 5.2,
    /// 9.9) becomes block (3, 5, 9).
    /// </summary>
    public Vector3 ledgeToSee;
    public bool showSingleLedge;

    public bool showNeighbors;
    public bool showInverseNeighbors;

    // Due to Unity's awesomeness, sometimes refreshscripts in editor picks PathfinderMultiTester
    // as a LedgeFinder. So we use this flag, to prevent spamming console with trash messages.
    private bool showedErrorMessage;

    public int yValueWhenNoBlock = 10;

    /// <summary>
    /// Shifts each cube half a block on x and z so it sits at the block's centre; y is left
    /// unshifted.
    /// </summary>
    private Vector3 offset = new Vector3(0.5f, 0.0f, 0.5f);

    /// <summary>
    /// Scratch buffer that both DrawNeighbors and DrawInverseNeighbors refill, so neither may rely
    /// on its contents after the other runs.
    /// </summary>
    private ManagedArray<NeighbouringNode> managedArray = new ManagedArray<NeighbouringNode>(30);

    /// <summary>
    /// Fallback order: the service locator's finder, then the simulation's finder when no
    /// simulation is needed, then the finder of a PathFinderMultiTester in the scene. The inspector
    /// value is overwritten on every call.
    /// </summary>
    private void FindLedgeFinder()
    {
        ledgeFinder = ServiceLocator.ledgeFinder;

        if (ledgeFinder == null && !ServiceLocator.NeedsSimulation())
        {
            ledgeFinder = ServiceLocator.simulation.ledgeFinder;
        }

        if (ledgeFinder == null)
        {
            PathFinderMultiTester tester = FindObjectOfType<PathFinderMultiTester>();
            if (tester != null)
            {
                ledgeFinder = tester.ledgeFinder;
            }
        }

        if (ledgeFinder == null)
        {
            if (!showedErrorMessage)
            {
                Debug.LogError("Could not find ledgefinder for visualizing");
                showedErrorMessage = true;
            }
        }
    }

    private void OnDrawGizmos()
    {
        // Outside play mode the finders are not set up, so nothing is drawn.
        if (!Application.isPlaying)
            return;

        // Re-resolved on every gizmo pass, so a finder that appears later in play is still picked
        // up.
        FindLedgeFinder();
        if (ledgeFinder != null)
        {
            List<Ledge>[,] columns = ledgeFinder.columns;
            if (showSingleLedge)
            {
                PackedCoordinate ledge = new PackedCoordinate(ledgeToSee);
                if (ledgeFinder.LocationIsLedge(ledge))
                {
                    // Columns are indexed by the ledge's x and z; each holds that column's ledges,
                    // and only their y is read here.
                    int count = columns[ledge.x, ledge.z].Count;
                    if(count == 0)
                    {
                        Gizmos.color = Color.blue;
                        Gizmos.DrawCube(new Vector3(ledge.x,yValueWhenNoBlock,ledge.z) + offset, 0.5f * Vector3.one);
                    }
                    for (int i =0; i  <count;i ++)
                    {
                        int yValue = columns[ledge.x, ledge.z][i].y;
                        // Only the column entry whose height matches the requested y is drawn and
                        // expanded.
                        if(ledge.y == yValue)
                        {
                            Gizmos.color = Color.red;
                            Gizmos.DrawCube(new Vector3(ledge.x,yValue,ledge.z) + offset, 0.5f * Vector3.one);
                            PackedCoordinate ledge2 = new PackedCoordinate(ledge.x, yValue, ledge.z);
                            if(showNeighbors)
                            {
                                DrawNeighbors(ledge2);
                            }
                            if(showInverseNeighbors)
                            {
                                DrawInverseNeighbors(ledge2);
                            }
                        }
                    }
                }
            }
            else
            {
                // The grid size comes from the columns array itself, so this loop covers the whole
                // map whatever its dimensions.
                int sizeX = columns.GetLength(0);
                int sizeZ = columns.GetLength(1);
                for (int x=0; x<sizeX; x++)
                {
                    for (int z=0; z<sizeZ;z++)
                    {
                        int count =columns[x,z].Count;
                        if(count == 0)
                        {
                            Gizmos.color = Color.blue;
                            Gizmos.DrawCube(new Vector3(x,yValueWhenNoBlock,z) + offset, 0.5f * Vector3.one);
                        }
                        for (int i =0; i < count;i++)
                        {
                            int yValue = columns[x,z][i].y;

                            Gizmos.color = Color.red;
                            Gizmos.DrawCube(new Vector3(x,yValue,z) + offset, 0.5f * Vector3.one);
                        }
                    }
                }
            }
        }
    }

    private void DrawNeighbors(PackedCoordinate ledge)
    {
        managedArray.Clear();
        // NeighboursFor fills the cleared buffer and returns how many entries it wrote, and only
        // that many are drawn.
        int total = ledgeFinder.NeighboursFor(ledge, managedArray);

        for (int i =0; i < total; i ++) { 
            Gizmos.color = Color.cyan;
            Gizmos.DrawCube(new Vector3(managedArray[i].location.x, managedArray[i].location.y, managedArray[i].location.z) + offset, 0.5f * Vector3.one);
        }
    }
    
    private void DrawInverseNeighbors(PackedCoordinate ledge)
    {
        managedArray.Clear();
        // Inverse neighbours are searched over the whole map area rather than a smaller region.
        int total = ledgeFinder.InverseConstrainedNeighboursFor(ledge, managedArray,ledgeFinder.FullMapArea);
        for (int i =0; i < total; i ++) { 
            Gizmos.color = Color.yellow;
            Gizmos.DrawCube(new Vector3(managedArray[i].location.x, managedArray[i].location.y, managedArray[i].location.z) + offset, 0.5f * Vector3.one);
        }
    }
}
