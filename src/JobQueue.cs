using UnityEngine;

/// <summary>
/// Hands out jobs from the map: a Builder digs or repairs a tile that no other worker's job is on;
/// any other worker works at its own career tile while that tile is whole.
/// </summary>
public static class JobQueue {
    /// <summary>
    /// Research boost: worker speed grows with its square root, digging and repair with it.
    /// </summary>
    public static float scienceBoost = 1f;

    public class Job {
        public Tile tile;

        // Digging or repair done per second at a boost of 1: a dig takes 4 seconds.
        public float workRate = 0.25f;
        public bool beingWorked;

        WorkerAI worker;

        public Job(Tile tile, WorkerAI worker) 
        {
            this.tile = tile;
            this.worker = worker;
        }

        /// <summary>
        /// Gives the job back: the worker holds it no more, and its tile and workspot are free.
        /// </summary>
        public void Done() 
        {
            worker.myJob = null;
            beingWorked = false;
            tile.ReleaseWorkspot(worker.workspot);
        }
    }

    /// <summary>
    /// Returns a job that fits the worker, or null when none does.
    /// </summary>
    public static Job TakeJob(WorkerAI worker) 
    {
        Tile career = worker.myCareer;
        if(career.careerType != "Builder") 
        {
            return career.brokenness > 0 ? null : new Job(career, worker);
        }

        foreach(Tile t in Object.FindObjectsOfType<Tile>()) 
        {
            if((t.diggable || t.brokenness > 0) && !HasJob(t)) 
            {
                return new Job(t, worker);
            }
        }

        return null;
    }

    static bool HasJob(Tile t) 
    {
        foreach(WorkerAI w in Object.FindObjectsOfType<WorkerAI>()) 
        {
            if(w.myJob != null && w.myJob.tile == t) 
            {
                return true;
            }
        }

        return false;
    }
}
