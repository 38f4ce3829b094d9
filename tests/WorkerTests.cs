/*
 * Exercises the workers' needs, jobs, beds, movement and naming through the stub scene, and checks
 * the results through animator bools, positions, counters and the console log. The constructor
 * closes whatever scene the previous test left, sends the console to a StringWriter that Shown
 * searches, and builds a fresh BaseScene with two floors; Dispose only restores the console. Each
 * test places workers with Worker, sets their needs or tiles directly, advances game time with
 * Scene.Run or Scene.Frame, and then asserts. The scene, the console and counters such as
 * WorkerAI.numWorkers are static and shared, so the assembly turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene and lays out two floors, with the stairs at x = 0:
// floor 1: Rock Empty Workshop Empty Stairs Empty Empty Empty Rock (spawn spot at x = 3)
// floor 0: Rock Quarters Lab Empty Stairs Empty Kitchen Bar Rock
public class WorkerTests : IDisposable {
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    readonly BaseScene scene;
    readonly Tile workshop, quarters, lab, kitchen;

    public WorkerTests() 
    {
        // Destroys what the previous test left, running OnDestroy on its workers, so
        // FindObjectsOfType and JobQueue see only this test's objects.
        Scene.Close();
        // Redirected before BaseScene is built, so every Dialog line and "Sound:" line from now on
        // lands in log.
        Console.SetOut(log);
        scene = new BaseScene();
        scene.Floor(1, "Rock", "Empty", "Workshop", "Empty", "Stairs", "Empty", "Empty", "Empty", "Rock");
        scene.Floor(0, "Rock", "Quarters", "Lab", "Empty", "Stairs", "Empty", "Kitchen", "Bar", "Rock");
        // Floor places nine tiles at x = i - 9 / 2 = i - 4: the workshop at index 2 sits at x =
        // -2, the quarters at index 1 at x = -3, the lab at x = -2 and the kitchen at index 6 at x
        // = 2.
        workshop = scene.map.GetTileAt(-2, 1);
        quarters = scene.map.GetTileAt(-3, 0);
        lab = scene.map.GetTileAt(-2, 0);
        kitchen = scene.map.GetTileAt(2, 0);
    }

    public void Dispose() 
    {
        Console.SetOut(console);
    }

    WorkerAI Worker(Tile career, float x, float y) 
    {
        WorkerAI worker = scene.Worker(career);
        // Overrides the spawn spot position that scene.Worker gave.
        worker.transform.position = new Vector3(x, y, 0f);
        return worker;
    }

    /// <summary>
    /// Counts literal occurrences in everything logged since this test's constructor, not just
    /// since the last step.
    /// </summary>
    int Shown(string line) => Regex.Matches(log.ToString(), Regex.Escape(line)).Count;

    static bool Is(WorkerAI worker, string action) => worker.GetComponent<Animator>().GetBool(action);

    /// <summary>
    /// Sets the namer's private static counter back to -1 through reflection, after which the tests
    /// expect the next name to be "torvator".
    /// </summary>
    static void ResetNames() => typeof(WorkerNamer).GetField("nextName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);

    [Fact]
    public void ArrivingWorkerIsNamedAnnouncedCountedAndDressedForItsCareer() 
    {
        ResetNames();
        // numWorkers is static and survives earlier tests, so the test compares against its own
        // starting value.
        int before = WorkerAI.numWorkers;
        WorkerAI worker = Worker(lab, 3f, 1f);
        // One frame runs the worker's Start, which names it, announces it and dresses it.
        Scene.Frame(0.02f);

        Assert.Equal("torvator", worker.realName);
        Assert.Equal(1, Shown("torvator has arrived"));
        Assert.Equal(before + 1, WorkerAI.numWorkers);
        Assert.Equal("scientist", worker.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void DestroyedWorkerGivesBackCareerJobAndBed() 
    {
        WorkerAI worker = Worker(lab, -3f, 0f);
        worker.needSleep = 0.55f;
        Scene.Run(9f); // sleeps, wakes with its bed kept and goes to work
        Assert.True(Is(worker, "IsWorking"));
        Assert.Equal(1, quarters.GetComponent<HasBeds>().SpotsTaken());
        Transform spot = worker.workspot;
        int before = WorkerAI.numWorkers;

        Object.Destroy(worker.gameObject);

        Assert.Equal(1, Shown(worker.realName + " has left"));
        Assert.Equal(before - 1, WorkerAI.numWorkers);
        Assert.Equal(0, lab.hasWorkers);
        // ClaimWorkspot hands out the first unclaimed child, so getting the destroyed worker's
        // spot back shows that the spot was released.
        Assert.Same(spot, lab.ClaimWorkspot());
        Assert.Equal(0, quarters.GetComponent<HasBeds>().SpotsTaken());
    }

    [Fact]
    public void NeedsRiseAndTheirIconsTakeTurnsAboveTheWorker() 
    {
        WorkerAI worker = Worker(lab, -2f, 0f);
        Scene.Run(1f);
        // Run(1f) is RoundToInt(1 / 0.02) = 50 frames, so each need has grown by one second's
        // rate; four decimal places allow for float drift.
        Assert.Equal(1 / 143f, worker.needSleep, 4);
        Assert.Equal(1 / 92f, worker.needFood, 4);
        Assert.Equal(1 / 125f, worker.needFun, 4);
        // No child transform means no moodlet icon is shown while needs are this low.
        Assert.Empty(worker.transform.Cast<Transform>());

        worker.needFood = 1.5f;
        worker.needFun = 1.5f;
        // Five frames of 0.02 s are enough for an icon to appear, and food comes before fun.
        Scene.Run(0.1f);
        Transform icon = worker.transform.Cast<Transform>().Single();
        Assert.Equal("moodlet_Food", icon.gameObject.name);
        Assert.True(icon.position == worker.transform.position + new Vector3(0f, 0.5f, 0f));
        // Another half second swaps the single icon for the next need, so with two high needs,
        // only one icon is shown at a time.
        Scene.Run(0.5f);
        Assert.Equal("moodlet_Fun", worker.transform.Cast<Transform>().Single().gameObject.name);
        Scene.Run(1f);
        Assert.Equal(1, Shown("The crew is getting cranky."));

        worker.needFood = 0f;
        worker.needFun = 0f;
        // With both needs back at zero, the icon is gone within a single frame.
        Scene.Frame(0.02f);
        Assert.Empty(worker.transform.Cast<Transform>());
    }

    [Fact]
    public void WorkerAtTheHardLimitGivesBackItsJobAndLeavesByTheStairs() 
    {
        WorkerAI worker = Worker(lab, -2f, 0f);
        Scene.Run(1f);
        Transform spot = worker.workspot;
        Assert.NotNull(worker.myJob);

        worker.needFood = 3f;
        // Eight seconds cover the walk from the lab to the stairs at x = 0 and up to the spawn
        // spot at (3, 1).
        Scene.Run(8f);

        Assert.Equal(1, Shown("A worker has had enough and is leaving the base."));
        Assert.Null(worker.myJob);
        Assert.Same(spot, lab.ClaimWorkspot());
        Assert.True(worker.losePoints);
        Assert.True(worker.escaping);
        // Vector3 == allows a gap of 1e-5, so float drift on the walk does not fail the check.
        Assert.True(worker.transform.position == new Vector3(3f, 1f, 0f));
    }

    [Fact]
    public void WorkerWithoutACareerWalksOut() 
    {
        WorkerAI worker = Worker(lab, -2f, 0f);
        Scene.Frame(0.02f);
        // With the lab destroyed, the worker's myCareer compares equal to null through the stub's
        // Object ==.
        Object.Destroy(lab.gameObject);
        Scene.Run(8f);

        Assert.True(worker.escaping);
        // Leaving for lack of a career does not set losePoints, unlike leaving at the hard limit.
        Assert.False(worker.losePoints);
        Assert.True(worker.transform.position == new Vector3(3f, 1f, 0f));
    }

    [Fact]
    public void TiredWorkerSleepsInAFreeBedUntilRested() 
    {
        WorkerAI worker = Worker(lab, 3f, 1f);
        worker.needSleep = 0.6f;
        Scene.Run(8f);
        Assert.True(Is(worker, "IsSleeping"));
        // The worker already holds a bed, so BedSpotFor returns that same bed rather than giving
        // out a new one.
        Assert.True(worker.transform.position == quarters.GetComponent<HasBeds>().BedSpotFor(worker).position);

        Scene.Run(8f);
        Assert.False(Is(worker, "IsSleeping"));
        Assert.Equal(0f, worker.transform.position.y);
        Assert.True(worker.needSleep < 0.1f);
    }

    [Fact]
    public void WorkerSleepsOnlyInAFreeWholeBed() 
    {
        HasBeds beds = quarters.GetComponent<HasBeds>();
        // The two bed transforms still exist; the test expects numSpots, not the number of
        // children, to limit sleeping.
        beds.numSpots = 0;
        WorkerAI worker = Worker(lab, -2f, 0f);
        worker.needSleep = 0.6f;
        Scene.Run(2f);
        Assert.Equal(1, Shown("There are not enough beds for everyone."));
        Assert.True(Is(worker, "IsWorking"));

        beds.numSpots = 2;
        // A broken quarters is expected to turn a tired worker away even when beds are free.
        quarters.brokenness = 0.5f;
        Scene.Run(2f);
        Assert.True(Is(worker, "IsWorking"));

        quarters.brokenness = 0f;
        Scene.Run(2f);
        Assert.True(Is(worker, "IsSleeping"));
    }

    [Fact]
    public void WorkerEatsThenDrinksAtTheProviders() 
    {
        WorkerAI worker = Worker(lab, 2f, 0f);
        worker.needFood = 0.6f;
        worker.needFun = 0.6f;
        Scene.Run(2f);
        Assert.True(Is(worker, "IsEating"));
        Scene.Run(2.1f);
        Assert.True(worker.needFood < 0.01f);
        Assert.True(worker.needFun > 0.6f);

        Scene.Run(3f);
        Assert.True(Is(worker, "IsDrinking"));
        // The bar is at index 7 of floor 0, which is x = 7 - 4 = 3.
        Assert.Equal(3f, worker.transform.position.x);
        Scene.Run(2.5f);
        Assert.True(worker.needFun < 0.01f);
    }

    [Fact]
    public void HungryWorkerHeadsForTheNearestWholeProvider() 
    {
        // Puts a whole kitchen upstairs at (1, 1); with the kitchen at (2, 0) broken, the worker
        // at x = 1 has to go left to the stairs.
        scene.map.SetTileToType(1, 1, "Kitchen");
        WorkerAI worker = Worker(lab, 1f, 0f);
        worker.needFood = 0.6f;
        kitchen.brokenness = 0.5f;
        Scene.Run(0.5f);
        Assert.True(worker.transform.position.x < 1f); // to the stairs, for the kitchen upstairs

        kitchen.brokenness = 0f;
        float x = worker.transform.position.x;
        Scene.Run(0.5f);
        Assert.True(worker.transform.position.x > x); // to the kitchen on its own floor
    }

    [Fact]
    public void WorkerWorksAtItsWorkspotAndGoesBackAfterEating() 
    {
        WorkerAI worker = Worker(lab, 3f, 1f);
        Scene.Run(7f);
        Assert.True(Is(worker, "IsWorking"));
        Assert.True(worker.myJob.beingWorked);
        // The lab's two spots sit at local x -0.2 and +0.2, that is world x -2.2 and -1.8, with x
        // scales 1 and -1; the worker takes both the position and the facing of its spot.
        Assert.Equal(worker.workspot.position.x, worker.transform.position.x);
        Assert.True(worker.transform.localScale == worker.workspot.localScale);

        worker.needFood = 0.6f;
        Scene.Run(1f);
        Assert.Null(worker.myJob);
        Scene.Run(12f);
        Assert.True(worker.needFood < 0.1f);
        Assert.True(Is(worker, "IsWorking"));
    }

    [Fact]
    public void JobsFitTheCareerAndTheFreeWorkspots() 
    {
        scene.map.SetTileToType(1, 0, "Dirt");
        Tile dirt = scene.map.GetTileAt(1, 0);
        // There is one dirt tile, so HasJob keeps the second builder idle; the lab prefab has two
        // spots, so the third scientist gets no job.
        WorkerAI[] builders = { Worker(workshop, -1f, 0f), Worker(workshop, -1f, 0f) };
        WorkerAI[] scientists = { Worker(lab, -2f, 0f), Worker(lab, -2f, 0f), Worker(lab, -2f, 0f) };
        Scene.Run(1f);

        Assert.Same(dirt, builders[0].myJob.tile);
        Assert.Null(builders[1].myJob);
        Assert.Same(lab, scientists[0].myJob.tile);
        Assert.Same(lab, scientists[1].myJob.tile);
        Assert.Null(scientists[2].myJob);
        Assert.False(Is(scientists[2], "IsWorking"));
    }

    [Fact]
    public void BuilderDigsOutADiggableTile() 
    {
        scene.map.SetTileToType(1, 0, "Dirt");
        Tile dirt = scene.map.GetTileAt(1, 0);
        WorkerAI builder = Worker(workshop, 0f, 0f);
        Scene.Run(1f);
        float done = dirt.brokenness;
        Scene.Run(1f);
        // One second's progress equals the job's rate times the boost, 0.25 at a boost of 1;
        // scienceBoost is static, so it is read here rather than assumed.
        Assert.Equal(builder.myJob.workRate * JobQueue.scienceBoost, dirt.brokenness - done, 3);

        // At 0.25 a second, the dig finishes 4 seconds after it starts; the extra second covers
        // the walk to the tile.
        Scene.Run(3f);
        Tile dug = scene.map.GetTileAt(1, 0);
        // The dug tile has been destroyed and replaced, so the old reference compares equal to
        // null.
        Assert.True(dirt == null);
        Assert.True(dug.walkable && !dug.diggable);
        // The stub AudioSource prints "Sound: " plus the clip name, so this counts dig sounds.
        Assert.Equal(1, Shown("Sound: dig"));
    }

    [Fact]
    public void BuilderRepairsABrokenTile() 
    {
        Tile broken = scene.map.GetTileAt(1, 0);
        broken.brokenness = 0.5f;
        WorkerAI builder = Worker(workshop, 0f, 0f);
        // Repairing 0.5 of brokenness at 0.25 a second takes 2 seconds; the extra second covers
        // the walk.
        Scene.Run(3f);

        Assert.Equal(0f, broken.brokenness);
        Assert.Null(builder.myJob);
    }

    [Fact]
    public void IdleWorkerWandersAtHalfSpeedBetweenTheWalls() 
    {
        // Each floor spans x = -4 to 4, so no tile exists at x = 5.
        Assert.Null(scene.map.GetTileAt(5, 0));
        WorkerAI builder = Worker(workshop, 2f, 0f);
        Scene.Frame(0.02f);
        for(int frame = 0; frame < 1500; frame++) 
        {
            float x = builder.transform.position.x;
            Scene.Frame(0.02f);
            float step = Math.Abs(builder.transform.position.x - x);
            // A step of 0.01 in a 0.02-second frame is 0.5 units a second; anything else would
            // mean another speed or a jump.
            Assert.True(step == 0f || Math.Abs(step - 0.01f) < 1e-4f);
            // The rock walls stand at x = ±4, so a wanderer must stay within half a tile of them.
            Assert.InRange(builder.transform.position.x, -3.5f, 3.5f);
        }
    }

    [Fact]
    public void NamesStartWithTorvatorAndRepeatNoneBeforeTheListWraps() 
    {
        ResetNames();
        Assert.Equal("torvator", WorkerNamer.GetNextName());
        // With 314 different names followed by a repeat of names[0], the names cycle every 314
        // calls.
        string[] names = Enumerable.Range(0, 315).Select(i => WorkerNamer.GetNextName()).ToArray();
        Assert.Equal(314, names.Take(314).Distinct().Count());
        Assert.Equal(names[0], names[314]);
    }
}
