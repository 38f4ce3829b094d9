/*
 * Runs one worker each frame as a priority chain. Needs grow over time, and Update checks them in
 * this order: the hard limit and a missing career, then sleep, then food and fun, then a job taken
 * from JobQueue, and wandering when nothing else uses the frame. Floor changes happen only at x ==
 * 0, and MoveToFloor walks there first. Moves toward a target are clamped so they land on it
 * exactly, which lets the exact position checks succeed. Animator flags for working, climbing,
 * walking, eating and drinking are cleared each Update and set again by whichever branch acts.
 * IsSleeping persists and marks an ongoing sleep.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkerAI : MonoBehaviour {
    /// <summary>
    /// Serializable so the pairs can be filled in the inspector. Start compares career against
    /// myCareer.careerType to pick the sprite.
    /// </summary>
    [System.Serializable]
    public class CareerToSprite {
        public string career;
        public Sprite spriteSheet;
    }

    public string realName = "Generic Worker";

    public GameObject moodlet_Sleep;
    public GameObject moodlet_Food;
    public GameObject moodlet_Fun;


    /// <summary>
    /// Needs act above 0.5, show moodlets above 1, and at 3 or more make the worker leave.
    /// </summary>
    float needThreshold = 0.5f;
    float needWhining = 1f;
    float needHardLimit = 3f;

    /// <summary>
    /// Each need grows in UpdateMoodlets. Food and fun reset to 0 after a full eat or drink, and
    /// sleep drains gradually in DoSleep.
    /// </summary>
    public float needSleep;
    public float needFood;
    public float needFun;

    // The bed we are assigned
    HasBeds myBed = null;

    // The job we are currently working on
    public JobQueue.Job myJob = null;

    public Tile myCareer;
    public CareerToSprite[] careerToSpriteMap = null;

    Animator anim; // The animator for this worker

    // The spot where we will work --- STUPIDLY HERE ONLY TEMPORARILY
    public Transform workspot;

    /// <summary>
    /// Shared by all workers: incremented in Start and decremented in OnDestroy, so it counts live
    /// workers.
    /// </summary>
    public static int numWorkers;
    
    float baseSpeed = 1f;
    /// <summary>
    /// Recomputed every Update as baseSpeed * sqrt(scienceBoost). For example, a boost of 4 gives
    /// speed 2.
    /// </summary>
    float speed = 1.0f;
    
    /// <summary>
    /// Counts down while at a provider. A value of 0 or less means no meal is in progress, so the
    /// next arrival restarts it at eatDrinkAnimTime.
    /// </summary>
    float eatTimer, drinkTimer;
    float eatDrinkAnimTime = 4f;

    /// <summary>
    /// Advances every 0.5 s. Taken modulo the number of active moodlets, it picks which icon shows,
    /// so two active needs alternate.
    /// </summary>
    int moodletCycler;
    GameObject currentMoodlet;
    float moodletCooldown = 0.5f;

    float wanderTime;
    int wanderDirection;

    /// <summary>
    /// escaping is set only after reaching the spawn spot's x on floor 1 or above. losePoints is
    /// set only when a need hits the hard limit.
    /// </summary>
    public bool escaping;
    public bool losePoints;

    /// <summary>
    /// Registers the worker with Dialog, counts it, and picks its sprite by career.
    /// </summary>
    void Start() 
    {
        realName = WorkerNamer.GetNextName();
        FindObjectOfType<Dialog>().WorkerArrived(this);
        anim = GetComponent<Animator>();

        WorkerAI.numWorkers++;

        // Takes the first entry whose career matches. With no match the sprite is left as it was.
        foreach(CareerToSprite c in careerToSpriteMap) 
        {
            if(c.career == myCareer.careerType) 
            {
                GetComponent<SpriteRenderer>().sprite = c.spriteSheet;
                break;
            }
        }
    }

    /// <summary>
    /// Undoes what Start and the AI claimed: the Dialog registration, the worker count, the
    /// career's worker count, the held job and the bed spot.
    /// </summary>
    void OnDestroy() 
    {
        FindObjectOfType<Dialog>().WorkerLeft(this);
        WorkerAI.numWorkers--;

        if(myCareer != null) 
        {
            myCareer.hasWorkers--;
        }

        if(myJob != null) 
        {
            myJob.Done();
            myJob = null;
        }

        if(myBed != null) 
        {
            myBed.ReleaseBedSpot(this);
        }
    }

    /// <summary>
    /// Picks the nearest unbroken provider of the named need by vertical distance only, so a
    /// provider on the worker's own floor always wins over other floors; returns null
    /// when none match.
    /// </summary>
    ProvidesNeed GetClosestProvider(string need) 
    {
        ProvidesNeed closest = null;
        float distance = 0;

        // Scans every provider in the scene on each call, and TryNeeds calls this every frame
        // while a need is active.
        ProvidesNeed[] allPN = FindObjectsOfType<ProvidesNeed>();

        foreach(ProvidesNeed pn in allPN) 
        {
            // Exact string match, so only "Food" or "Fun" providers are found by TryNeeds.
            if(pn.need != need) {
                continue;
            }

            Tile t = pn.GetComponent<Tile>();
            if(t.brokenness > 0) 
            {
                continue;
            }

            float d = Mathf.Abs(t.y - transform.position.y); // Getting this handed needs a bit more complex algorithm, but only want to deal with on the floor we currenlty are on, so ignore

            // The strict < keeps the first found on ties. Example: with the worker at y=3,
            // providers at y=2 and y=5 give distances 1 and 2, and the y=2 one wins.
            if(closest == null || d < distance) 
            {
                closest = pn;
                distance = d;
            }

            
        }

        return closest;

    }

    /// <summary>
    /// Returns true when the need used this frame (moving toward a provider or partway through
    /// eating or drinking) and false otherwise, so Update goes on to work. Food is checked first.
    /// Example: food 0.8 and fun 0.6 take the food branch, and the fun branch is skipped because
    /// 0.6 &lt; 0.8. On a tie both qualify, but food runs first.
    /// </summary>
    bool TryNeeds() 
    {
        if(needFood > needThreshold && needFood >= needFun) 
        {
            ProvidesNeed pn = GetClosestProvider("Food");
            if(pn != null)
            {
                Tile t = pn.GetComponent<Tile>();
                // The route is floor first, then x, then consume. MoveToFloor itself walks to the
                // stairs at x=0 before climbing.
                if(t.y != transform.position.y) 
                {
                    MoveToFloor(t.y);
                    return true;
                } 
                else if(t.x != transform.position.x) 
                {
                    MoveToX(t.x);
                    return true;
                } 
                else 
                {
                    

                    // The first frame at the provider starts a 4 s timer. On the frame it runs
                    // out, the need resets and false is returned, so the rest of Update runs in
                    // that same frame.
                    if(eatTimer <= 0) 
                    {
                        eatTimer = eatDrinkAnimTime;
                    }

                    eatTimer -= Time.deltaTime;
                    anim.SetBool("IsEating", true);

                    if(eatTimer <= 0) 
                    {
                        needFood = 0f;
                        return false;
                    } 
                    else 
                    {
                        return true;
                    }
                }
            }
        }

        // Mirrors the food branch, using drinkTimer, "IsDrinking" and needFun.
        if(needFun > needThreshold && needFun >= needFood) 
        {
            ProvidesNeed pn = GetClosestProvider("Fun");
            if(pn != null)
            {
                Tile t = pn.GetComponent<Tile>();
                if(t.y != transform.position.y) 
                {
                    MoveToFloor(t.y);
                    return true;
                } 
                else if(t.x != transform.position.x) 
                {
                    MoveToX(t.x);
                    return true;
                } 
                else 
                {
                    if(drinkTimer <= 0) 
                    {
                        drinkTimer = eatDrinkAnimTime;
                    }

                    drinkTimer -= Time.deltaTime;
                    anim.SetBool("IsDrinking", true);

                    if(drinkTimer <= 0) 
                    {
                        needFun = 0f;
                        return false;
                    } 
                    else 
                    {
                        return true;
                    }
                }
            }
        }

        return false;

    }

    /// <summary>
    /// Has two states keyed by the IsSleeping animator flag. While it is set, DoSleep continues
    /// until the need drains to 0 or the bed is gone. Otherwise sleep starts once the need passes
    /// the threshold. Returns true only when sleep used the frame.
    /// </summary>
    bool TrySleep() 
    {
        if(anim.GetBool("IsSleeping"))
        {
            if(myBed == null || needSleep <= 0) // I know... it's ugly
            {
                Debug.Log("Sleep done");
                anim.SetBool("IsSleeping", false);

                // On waking, Y is snapped to the bed's Y, or floored when there is no bed, so the
                // worker stands at a floor height that later exact y comparisons can match. The
                // code then falls through to return false, so needs and work run in the same
                // frame.
                if(myBed != null) 
                {
                    transform.position = new Vector3(transform.position.x, myBed.transform.position.y, transform.position.z);
                } 
                else 
                {
                    transform.position = new Vector3(transform.position.x, Mathf.Floor(transform.position.y), transform.position.z);
                }
                
            } 
            else 
            {
                DoSleep();
                return true;
            }

        } 
        else if(needSleep > needThreshold)  
        {
            // Claims the first bed that has a free spot, and only when none is held yet.
            if(myBed == null) 
            {
                FindABed();
            }

            if(myBed == null) 
            {
                // Without a bed the worker stays awake and returns false, so needs, work or
                // wandering take the frame.
                FindObjectOfType<Dialog>().StartDialogSequenceByTitle("workerBeds", true);
                return false;
            }

            // A broken bed keeps the assignment but blocks sleeping until brokenness is back to 0.
            if(myBed.GetComponent<Tile>().brokenness > 0) 
            {
                return false;
            }

            DoSleep();
            return true;

        }
        
        return false;
    }

    /// <summary>
    /// Takes a job when none is held. Only jobs on tiles that are neither diggable nor broken need
    /// a workspot claimed from the tile. Returns true whenever a held job used the frame.
    /// </summary>
    bool TryWork() 
    {
        
        if(myJob == null) 
        {
            myJob = JobQueue.TakeJob(this);
            if(myJob != null) 
            {
                if(!myJob.tile.diggable && myJob.tile.brokenness <= 0) 
                {
                    workspot = myJob.tile.ClaimWorkspot();
                    if(workspot == null) 
                    {
                        myJob.Done();
                        return false;
                    }
                }
            }
        }

        if(myJob != null) {
            if(myJob.tile == null) 
            {
                myJob.Done();
                myJob = null;
                return true; // Immediately rerun the AI
            }

            // Moves to the job's floor first, rounding the tile's y to a whole floor before
            // calling MoveToFloor.
            if(transform.position.y != myJob.tile.transform.position.y)
            {
                MoveToFloor(Mathf.RoundToInt(myJob.tile.transform.position.y));
                return true;
            } 
            else if((myJob.tile.diggable || myJob.tile.brokenness > 0) && myCareer.careerType == "Builder") 
            {
                HandleBrokennessJob();
            } 
            else if(myJob.tile.brokenness > 0) 
            {
                return false;
            }

            else 
            {
                HandleWorkspotJob();
            }
            
            return true;
        }
        
        return false;
    }

    // Update is called once per frame
    void Update() 
    {
        speed = baseSpeed * Mathf.Sqrt(JobQueue.scienceBoost);

        // Cleared every frame so that only the branch acting this frame shows its animation.
        anim.SetBool("IsWorking", false);
        anim.SetBool("IsClimbing", false);
        anim.SetBool("IsWalking", false);

        anim.SetBool("IsEating", false);
        anim.SetBool("IsDrinking", false);

        UpdateMoodlets();

        // Any need at or above the hard limit makes the worker leave. This re-runs every frame
        // while the worker walks out, and sleep is cancelled so TrySleep cannot hold the worker.
        if(needSleep >= needHardLimit || needFood >= needHardLimit || needFun >= needHardLimit) 
        {
            FindObjectOfType<Dialog>().StartDialogSequenceByTitle("workerLeaving", true);
            if(myJob != null) 
            {
                myJob.Done();
            }

            losePoints = true;
            anim.SetBool("IsSleeping", false);
            DoEscapePlanet();
            return; // Nothing else to do here. (And who cares what they hzve hard-limits on.)
        }

        // A worker with no career also leaves, but without setting losePoints.
        if(myCareer == null) {
            if(myJob != null) 
            {
                myJob.Done();
            }
            anim.SetBool("IsSleeping", false);
            DoEscapePlanet();
            return;
        }

        // Sleeping gets a pass on the climbing rule.
        if(TrySleep()) 
        {
            // We've done sleep. That is our job until we wake up.
            if(myJob != null) 
            {
                myJob.Done();
            }
            return;
        }

        // Food and fun outrank work, so any held job is handed back while they take the frame.
        if(TryNeeds()) 
        {
            if(myJob != null) 
            {
                myJob.Done();
            }
            return;
        }

        if(TryWork()) 
        {
            return;
        }

        // Reached only when sleep, needs and work all returned false.
        DoWander();
    }

    /// <summary>
    /// Grows the needs and shows one moodlet icon. Starting from 0, sleep reaches the whining level
    /// of 1 after 143 s, food after 92 s and fun after 125 s. The hard limit of 3 comes at 429, 276
    /// and 375 s.
    /// </summary>
    void UpdateMoodlets() 
    {
        List<GameObject> currentMoodlets = new List<GameObject>();

        needSleep += Time.deltaTime / 143f;
        needFood += Time.deltaTime / 92f;
        needFun += Time.deltaTime / 125f;

        if(needSleep > needWhining) currentMoodlets.Add(moodlet_Sleep);
        if(needFood > needWhining) currentMoodlets.Add(moodlet_Food);
        if(needFun > needWhining) currentMoodlets.Add(moodlet_Fun);

        // With no need above the whining level, any icon is removed and the cooldown is not
        // advanced.
        if(currentMoodlets.Count == 0) 
        {
            if(currentMoodlet != null) 
            {
                Destroy(currentMoodlet);
            }

            return;
        }
        FindObjectOfType<Dialog>().StartDialogSequenceByTitle("workerCranky", true);

        moodletCooldown -= Time.deltaTime;
        if(moodletCooldown <= 0) 
        {
            moodletCycler++;
            moodletCooldown = 0.5f;
        }

        // The instance's name is set to the prefab name below, so a matching name means the right
        // icon is already shown and is kept rather than recreated every frame.
        if(currentMoodlet != null)
        {
            if(currentMoodlet.name == currentMoodlets[moodletCycler % currentMoodlets.Count].name) 
            {
                return;
            }

            Destroy(currentMoodlet);
        }

        // The icon is created as a child placed 0.5 above the worker, so it follows the worker.
        currentMoodlet = Instantiate(currentMoodlets[moodletCycler % currentMoodlets.Count]);
        currentMoodlet.name = currentMoodlets[moodletCycler % currentMoodlets.Count].name;
        
        currentMoodlet.transform.parent = transform;
        currentMoodlet.transform.localPosition = new Vector3(0, .5f, 0);
    }

    /// <summary>
    /// Walks to the claimed workspot's x, then copies its facing and marks the job as being worked.
    /// Nothing happens while the worker has no sprite.
    /// </summary>
    void HandleWorkspotJob() 
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if(sr.sprite == null) {
            return;
        }

        float x = workspot.position.x;

        if(transform.position.x != x) 
        {
            MoveToX(x);
            return;
        } 
        else 
        {
            // Copying the workspot's scale sets the facing, because facing is the sign of scale x,
            // as in FaceToMovement.
            transform.localScale = workspot.localScale;
            anim.SetBool("IsWorking", true);
            myJob.beingWorked = true;
            return;

        }
    }

    /// <summary>
    /// Stands just beside the tile rather than on it. Example: a tile at x=4 and a sprite 0.5 wide
    /// give a right spot of 4 + 0.5 + 0.25 = 4.75, or a left spot of 3.25 when the worker starts
    /// left of x=4.
    /// </summary>
    void HandleBrokennessJob() 
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if(sr.sprite == null) 
        {
            return;
        }

        float w = sr.sprite.bounds.size.x;
        float x = myJob.tile.transform.position.x;

        // Decide if it is easier to work on right or left
        float x2 = (x + 0.5f + w / 2f); // "Inside" right edge
        if(transform.position.x < x) 
        {
            x2 = (x - 0.5f - w / 2f); // "Inside" left edge
        }

        if(transform.position.x != x2) 
        {
            MoveToX(x2);
            return;

        } 
        else 
        {

            anim.SetBool("IsWorking", true);
            
            if(myJob.tile.diggable)
            {
                // Digging raises brokenness until it reaches 1, and then the map tile becomes
                // "Empty". A repair lowers it toward 0. Both scale with workRate, scienceBoost and
                // frame time.
                myJob.tile.brokenness += myJob.workRate * JobQueue.scienceBoost * Time.deltaTime;

                if(myJob.tile.brokenness >= 1) 
                {
                    Tile tmpTile = myJob.tile; // Store because Done() kills pointer
                    myJob.Done();

                    MapManager mm = FindObjectOfType<MapManager>();
                    mm.SetTileToType(tmpTile.x, tmpTile.y, "Empty");
                    mm.PlayDigSound();
                }
            } 
            else 
            {
                myJob.tile.brokenness -= myJob.workRate * JobQueue.scienceBoost * Time.deltaTime;

                if(myJob.tile.brokenness <= 0) 
                {
                    // Clamped so the tile is not left with negative brokenness.
                    myJob.tile.brokenness = 0;
                    myJob.Done();
                    myJob = null;
                }
            }

            return;

        }
    }

    // Moves the worker "left/right" to the given X location, with the climbing animation cutting into the walking animation, if applicable.
    void MoveToX(float x) 
    {
        Vector3 dir = Vector3.zero;

            if(transform.position.x > x) 
            {
                dir = Vector3.left * speed * Time.deltaTime;
                dir = Vector3.ClampMagnitude(dir, Mathf.Abs(x - transform.position.x));
                anim.SetBool("IsWalking", true);
            } 
            else if(transform.position.x < x) 
            {
                dir = Vector3.right * speed * Time.deltaTime;
                dir = Vector3.ClampMagnitude(dir, Mathf.Abs(x - transform.position.x));
                anim.SetBool("IsWalking", true);
            }

            FaceToMovement(dir);
            transform.Translate(dir);
    }

    // Moves the worked to the specified floor (Y coordinate). Used to centralize stairs usage so all the workers act the same.
    void MoveToFloor(float y) 
    {
        Vector3 dir;
        // Relies on MoveToX landing exactly on 0, because the comparison here is exact.
        if(transform.position.x == 0) // Only move between floors if we are at the stairs (center tile)
        {
            dir = new Vector3(0f, y - transform.position.y, 0f);
            // The step is capped at speed * dt, so the last step lands exactly on y. dir.x is 0,
            // so the facing is unchanged.
            dir = Vector3.ClampMagnitude(dir, speed * Time.deltaTime);

            FaceToMovement(dir);
            transform.Translate(dir);

            anim.SetBool("IsClimbing", true);

        } 
        else 
        {
            MoveToX(0); // Otherwise walk towards the stairs.
        }
    }

    // Automatically faces towards the movement delta: dir.x=-1 means movement is to the left, so it faces left. Only changes direction if there is x movement.
    void FaceToMovement(Vector3 dir) 
    {
        if(dir.x < 0) 
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        } 
        else if(dir.x > 0) 
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Tries only the first bed with free spots, by comparing numSpots with SpotsTaken, and returns
    /// even if getting a spot from it failed.
    /// </summary>
    void FindABed() 
    {
        HasBeds[] allBeds = FindObjectsOfType<HasBeds>();
        foreach(HasBeds b in allBeds) 
        {
            if(b.numSpots > b.SpotsTaken()) 
            {
                myBed = b;
                Transform t = myBed.BedSpotFor(this);
                if(t == null) 
                {
                    Debug.LogError("Worker found a bed that should have spots, but got a null? " + b.gameObject.name);
                    myBed = null;
                }
                return;
            }
        }
    }

    // Worker acts to get to their bed or sleep.
    void DoSleep() 
    {
        if(myJob != null && myJob.tile.diggable == false) 
        {
            myJob.Done();
            myJob = null;
        }

        if(transform.position == myBed.BedSpotFor(this).position) 
        {
            anim.SetBool("IsSleeping", true);
            needSleep -= .1f * Time.deltaTime;
        } 
        else 
        {
            if(transform.position.y != myBed.transform.position.y) 
            {
                MoveToFloor(myBed.transform.position.y);
            } 
            else 
            {
                if(transform.position.x != myBed.transform.position.x) 
                {
                    MoveToX(myBed.transform.position.x);
                } 
                else 
                {
                    anim.SetBool("IsSleeping", true);
                    transform.position = myBed.BedSpotFor(this).transform.position;
                    transform.localScale = myBed.BedSpotFor(this).transform.localScale;
                }
                
            }
        }
    }

    /// <summary>
    /// Picks a new direction every 0.5 to 1 s and rounds Y to a whole floor. It looks ahead one
    /// full-speed step and reverses at an unwalkable tile. A missing tile counts as passable. The
    /// actual move is at half speed.
    /// </summary>
    void DoWander() 
    {
        wanderTime -= Time.deltaTime;
        if(wanderTime <= 0) 
        {
            // The integer Random.Range(0, 2) yields 0 or 1, mapped to +1 or -1.
            wanderDirection = Random.Range(0, 2) != 0 ? -1 : 1;
            wanderTime = Random.Range(.5f, 1f);

        }

        transform.position = new Vector3(transform.position.x, Mathf.Round(transform.position.y), transform.position.z);

        float nextX = transform.position.x + (speed * wanderDirection * Time.deltaTime);
        Tile nextT = FindObjectOfType<MapManager>().GetTileAt(Mathf.RoundToInt(nextX), (int)transform.position.y);

        if(nextT != null && !nextT.walkable) 
        {
            wanderDirection *= -1;
        } 
        else 
        {
            Vector3 dir = new Vector3(speed / 2f * wanderDirection, 0f, 0f) * Time.deltaTime;
            FaceToMovement(dir);
            transform.Translate(dir);

        }
        
    }

    /// <summary>
    /// Climbs to floor 1 if below it, then walks to the spawn spot's x, which is looked up by
    /// object name every frame. Only then is escaping set.
    /// </summary>
    void DoEscapePlanet() 
    {
        if(transform.position.y < 1) 
        {
            MoveToFloor(1f);
            return;
        }

        if(transform.position.x != GameObject.Find("Worker Spawn Spot").transform.position.x) 
        {
            MoveToX(GameObject.Find("Worker Spawn Spot").transform.position.x);
            return;
        }

        escaping = true;

    }
}
