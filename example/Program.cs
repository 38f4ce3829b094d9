using System.Linq;
using UnityEngine;

// Does the engine's part: loads a small base into the scene, runs the frame loop for eight minutes
// of game time, printing each worker now and then, and closes the scene.
BaseScene scene = new BaseScene();
scene.Floor(1, "Rock", "Empty", "Workshop", "Empty", "Stairs", "Empty", "Empty", "Empty", "Rock");
scene.Floor(0, "Rock", "Quarters", "Lab", "Empty", "Stairs", "Empty", "Kitchen", "Empty", "Rock");
scene.Floor(-1, "Rock", "Bar", "Empty", "Empty", "Stairs", "Empty", "Dirt", "Empty", "Rock");
scene.map.GetTileAt(-1, -1).brokenness = 0.5f;

Tile lab = scene.map.GetTileAt(-2, 0);
WorkerAI[] workers = { scene.Worker(scene.map.GetTileAt(-2, 1)), scene.Worker(lab), scene.Worker(lab) };

string[] actions = { "Sleeping", "Eating", "Drinking", "Working", "Climbing", "Walking" };
for(int minute = 1; minute <= 8; minute++) 
{
    Scene.Run(60f);
    foreach(WorkerAI w in workers) 
    {
        Animator anim = w.GetComponent<Animator>();
        string doing = w.escaping ? "escaping" : actions.FirstOrDefault(a => anim.GetBool("Is" + a)) ?? "wandering";
        Debug.Log($"[{minute} min] {w.realName} ({w.myCareer.careerType}) at {w.transform.position}: sleep {w.needSleep:0.00}, food {w.needFood:0.00}, fun {w.needFun:0.00}, {doing.ToLower()}");
    }
}

Scene.Close();
