using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the game's messages, one line after another. There is no screen, so each line goes to
/// the log.
/// </summary>
public class Dialog : MonoBehaviour {
    // The dialog sequences by title.
    static Dictionary<string, string[]> sequences = new Dictionary<string, string[]> {
        { "workerBeds", new[] { "There are not enough beds for everyone.", "Build more quarters before the crew wears out." } },
        { "workerCranky", new[] { "The crew is getting cranky.", "See to their needs before they walk out on you." } },
        { "workerLeaving", new[] { "A worker has had enough and is leaving the base." } },
    };

    HashSet<string> shown = new HashSet<string>();

    /// <summary>
    /// Shows the lines of the sequence with that title; with onlyOnce a sequence already shown is
    /// not shown again.
    /// </summary>
    public void StartDialogSequenceByTitle(string title, bool onlyOnce) 
    {
        if(!shown.Add(title) && onlyOnce) 
        {
            return;
        }

        foreach(string line in sequences[title]) 
        {
            Debug.Log(line);
        }
    }

    public void WorkerArrived(WorkerAI worker) 
    {
        Debug.Log(worker.realName + " has arrived at the base.");
    }

    public void WorkerLeft(WorkerAI worker) 
    {
        Debug.Log(worker.realName + " has left the base.");
    }
}
