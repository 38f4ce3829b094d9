using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of the map, standing at (x, y). Above zero brokenness a tile waits for a Builder's
/// repair; for a diggable tile it is the digging done so far, dug out at 1. The tile's child
/// transforms are the workspots of its career.
/// </summary>
public class Tile : MonoBehaviour {
    public int x;
    public int y;

    public bool walkable;
    public bool diggable;
    public float brokenness;

    public string careerType;
    public int hasWorkers;

    List<Transform> claimedWorkspots = new List<Transform>();

    /// <summary>
    /// Returns a free workspot and marks it taken, or null when all are taken.
    /// </summary>
    public Transform ClaimWorkspot() 
    {
        foreach(Transform spot in transform) 
        {
            if(!claimedWorkspots.Contains(spot)) 
            {
                claimedWorkspots.Add(spot);
                return spot;
            }
        }

        return null;
    }

    public void ReleaseWorkspot(Transform spot) 
    {
        claimedWorkspots.Remove(spot);
    }
}
