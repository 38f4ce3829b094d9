using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quarters: the tile's child transforms are its beds, each given to one worker until released.
/// </summary>
public class HasBeds : MonoBehaviour {
    public int numSpots;

    Dictionary<WorkerAI, Transform> bedSpots = new Dictionary<WorkerAI, Transform>();

    public int SpotsTaken() 
    {
        return bedSpots.Count;
    }

    /// <summary>
    /// Returns the worker's bed, giving it the first free one at the first call; null when none is
    /// free.
    /// </summary>
    public Transform BedSpotFor(WorkerAI worker) 
    {
        if(bedSpots.ContainsKey(worker)) 
        {
            return bedSpots[worker];
        }

        foreach(Transform spot in transform) 
        {
            if(!bedSpots.ContainsValue(spot)) 
            {
                bedSpots[worker] = spot;
                return spot;
            }
        }

        return null;
    }

    public void ReleaseBedSpot(WorkerAI worker) 
    {
        bedSpots.Remove(worker);
    }
}
