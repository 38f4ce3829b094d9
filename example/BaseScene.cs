using UnityEngine;

/// <summary>
/// Lays out in code what the game's scene holds: the dialog, the map with its tile prefabs, the
/// "Worker Spawn Spot" on floor 1, and workers with their careers, moodlet icons and sprites. The
/// sprites are blank placeholders.
/// </summary>
public class BaseScene {
    public readonly MapManager map;

    GameObject moodletSleep = Icon("moodlet_Sleep");
    GameObject moodletFood = Icon("moodlet_Food");
    GameObject moodletFun = Icon("moodlet_Fun");

    WorkerAI.CareerToSprite[] careerSprites = {
        new WorkerAI.CareerToSprite { career = "Builder", spriteSheet = Blank("builder") },
        new WorkerAI.CareerToSprite { career = "Scientist", spriteSheet = Blank("scientist") },
    };

    public BaseScene() 
    {
        new GameObject("Dialog").AddComponent<Dialog>();

        map = new GameObject("Map").AddComponent<MapManager>();
        map.digSound = new AudioClip { name = "dig" };
        map.tilePrefabs = new[] {
            TilePrefab("Empty", true, 0),
            TilePrefab("Stairs", true, 0),
            TilePrefab("Rock", false, 0),
            TilePrefab("Dirt", false, 0),
            TilePrefab("Quarters", true, 2),
            TilePrefab("Kitchen", true, 0),
            TilePrefab("Bar", true, 0),
            TilePrefab("Lab", true, 2),
            TilePrefab("Workshop", true, 0),
        };
        map.tilePrefabs[3].GetComponent<Tile>().diggable = true;
        map.tilePrefabs[4].AddComponent<HasBeds>().numSpots = 2;
        map.tilePrefabs[5].AddComponent<ProvidesNeed>().need = "Food";
        map.tilePrefabs[6].AddComponent<ProvidesNeed>().need = "Fun";
        map.tilePrefabs[7].GetComponent<Tile>().careerType = "Scientist";
        map.tilePrefabs[8].GetComponent<Tile>().careerType = "Builder";

        new GameObject("Worker Spawn Spot").transform.position = new Vector3(3f, 1f, 0f);
    }

    /// <summary>
    /// Lays out one floor from left to right, centred on the stairs at x = 0.
    /// </summary>
    public void Floor(int y, params string[] types) 
    {
        for(int i = 0; i < types.Length; i++) 
        {
            map.SetTileToType(i - types.Length / 2, y, types[i]);
        }
    }

    /// <summary>
    /// Places a worker with that career at the spawn spot.
    /// </summary>
    public WorkerAI Worker(Tile career) 
    {
        GameObject go = new GameObject("Worker");
        go.transform.position = GameObject.Find("Worker Spawn Spot").transform.position;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();

        WorkerAI worker = go.AddComponent<WorkerAI>();
        worker.moodlet_Sleep = moodletSleep;
        worker.moodlet_Food = moodletFood;
        worker.moodlet_Fun = moodletFun;
        worker.careerToSpriteMap = careerSprites;
        worker.myCareer = career;
        career.hasWorkers++;
        return worker;
    }

    // A tile prefab named by its type; its spots, beds or workspots, face each other.
    static GameObject TilePrefab(string type, bool walkable, int spots) 
    {
        GameObject go = new GameObject(type);
        go.AddComponent<Tile>().walkable = walkable;
        for(int i = 0; i < spots; i++) 
        {
            Transform spot = new GameObject("Spot").transform;
            spot.parent = go.transform;
            spot.localPosition = new Vector3(i * 0.4f - 0.2f, 0f, 0f);
            spot.localScale = new Vector3(i == 0 ? 1f : -1f, 1f, 1f);
        }
        return Scene.Prefab(go);
    }

    static GameObject Icon(string name) 
    {
        GameObject go = new GameObject(name);
        go.AddComponent<SpriteRenderer>().sprite = Blank(name);
        return Scene.Prefab(go);
    }

    static Sprite Blank(string name) 
    {
        return new Sprite { name = name, bounds = new Bounds { size = new Vector3(0.5f, 1f, 0f) } };
    }
}
