/*
 * Runs one villager. While the villager is selected, the ChangeJobs action moves its job from None
 * to Farmer and then between Farmer and WoodChopper, and AssignJob claims a free slot on the
 * nearest field or tree. Update walks the villager there and keeps it working for TimeSpendAtWork
 * seconds. It then walks the villager to the nearest deposit of its kind, credits 5 food or wood,
 * and sends it back. The flags isGoingToWork, isAtWork and isGoingToDeposit carry that cycle
 * between frames. A claimed slot is recorded both in the field or tree's person1/person2 and in
 * this personType, and it is released on a job change or by Leave.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// ChangeJobs never moves a person back to None; only HandleTreeDestroyed does.
/// </summary>
public enum JobType
{
    None,
    Farmer,
    WoodChopper
}
/// <summary>
/// Which of the two worker slots on a field or tree this person holds; None means no slot.
/// </summary>
public enum PersonType
{
    None,
    Person1,
    Person2
}
public class Person : MonoBehaviour
{
    public JobType jobType;
    public float MoveSpeed;
    public bool isSelected;
    public GameObject Marker;
    /// <summary>
    /// Seconds spent at the field or tree before each deposit trip.
    /// </summary>
    private float TimeSpendAtWork = 5;
    public Sprite JobNone;
    public Sprite JobFarmerSprite;
    public Sprite JobWoodChopperSprite;
    public SpriteRenderer JobTypeSpriteRender;

    /// <summary>
    /// Set by AssignJob's search to the field or tree claimed; AssignJob clears both before
    /// searching.
    /// </summary>
    public WheatGenerator wheatGenerator1;
    public TreeHealthTracker tree;
    public bool isGoingToWork;
    public bool isAtWork;
    public bool isGoingToDeposit;
    /// <summary>
    /// Deposit targets, chosen each time a work spell ends.
    /// </summary>
    private WoodDepositManager woodDepositManager;
    private FoodDepositManager foodDepositManager;
    private float CurrentTimeSpendAtWork;
     PersonType personType;
    private PlayerControls playerControl;
    private void Awake()
    {
        playerControl = new PlayerControls();
        
    }
    private void OnEnable()
    {
        playerControl.Player.Enable();
        // Every enable counts and registers the person again; BlockManager.EndDay undoes both when
        // it sends people away.
        FindObjectOfType<PlayerManager>().TotalPeople++;
        FindObjectOfType<BlockManager>().people.Add(this);
    }
    private void OnDisable()
    {
        playerControl.Player.Disable();
    }
    private void Start()
    {
        playerControl.Player.ChangeJobs.performed += ChangeJobs_performed;
    }

    private void ChangeJobs_performed(InputAction.CallbackContext obj)
    {
        // Every person receives the press, but only the one whose marker BlockManager has shown
        // acts on it.
        if(isSelected == true)
        {
            if (jobType == JobType.None)
            {
                jobType = JobType.Farmer;
                JobTypeSpriteRender.sprite = JobFarmerSprite;
                AssignJob();
                return;
            }

            if (jobType == JobType.Farmer)
            {
                //Leave Old Farm
                jobType = JobType.WoodChopper;
                JobTypeSpriteRender.sprite = JobWoodChopperSprite;
                // The slot has to be cleared here, because AssignJob forgets the old field before
                // searching.
                if(personType== PersonType.Person1)
                {
                    wheatGenerator1.person1 = null;
                }
                else if(personType== PersonType.Person2)
                {
                    wheatGenerator1.person2 = null;
                }
                AssignJob();
                return;
            }

            if(jobType == JobType.WoodChopper)
            {
                jobType = JobType.Farmer;
                JobTypeSpriteRender.sprite = JobFarmerSprite;
                // tree is null when no tree slot was claimed, so there is then no slot to free.
                if (tree != null)
                {
                    if (personType== PersonType.Person1)
                    {
                        tree.person1 = null;
                    }
                    else if (personType== PersonType.Person2)
                    {
                        tree.person2 = null;
                    }
                }
                AssignJob();
                return;
            }
            
        }
    
    }
    private void AssignJob()
    {
        // The old slot has been freed; the new job starts without the old field or tree, its slot,
        // its work or the goods carried.
        wheatGenerator1 = null;
        tree = null;
        personType = PersonType.None;
        isAtWork = false;
        isGoingToDeposit = false;
        if (jobType == JobType.Farmer)
        {
            BlockManager blockManager = FindObjectOfType<BlockManager>();
            List <WheatGenerator> wheatGenerators = new List<WheatGenerator>();
            if(blockManager.wheatGenerators.Count == 0)
            {
                return;
            }
            // The search works on a copy, so the full fields it drops stay on BlockManager's list.
            wheatGenerators.AddRange(blockManager.wheatGenerators);
            GetWheatGenerator(wheatGenerators);
        }
        else if (jobType == JobType.WoodChopper)
        {
            BlockManager blockManager = FindObjectOfType<BlockManager>();
            List<TreeHealthTracker> trees = new List<TreeHealthTracker>();
            if (blockManager.trees.Count == 0)
            {
                return;
            }
            trees.AddRange(blockManager.trees);
            GetTree(trees);
        }
        // This is set even when the search claimed nothing; Update only moves toward a non-null
        // target, so such a person stays where it is.
        isGoingToWork = true;

    }
    /// <summary>
    /// Picks the nearest field and takes its first free slot; if both slots are taken, it drops
    /// that field from the search and tries again, until no field is left.
    /// </summary>
    private void GetWheatGenerator(List<WheatGenerator> wheatGenerators)
    {
        if(wheatGenerators.Count == 0)
        {
            return;
        }
        int ItemIndex = 0;
        float TempDistance = 0;
        int CloserWheatGeneratorIndex = 0;
        // The nearest field is found by a plain scan. With fields 3, 1 and 2 units away, the first
        // sets TempDistance to 3, the second replaces it with 1, and the third is not closer, so
        // index 1 wins. On a tie the earlier field stays.
        foreach(var item in wheatGenerators)
        {
            float dist = Vector2.Distance(this.transform.position, item.transform.position);
            if(ItemIndex == 0)
            {
                TempDistance = dist;
            }
            if(dist < TempDistance)
            {
                // pick this
                CloserWheatGeneratorIndex = ItemIndex;
                TempDistance = dist;
            }
            ItemIndex++;
        }

        // A full nearest field is dropped only from the copy, so the next call finds the next
        // nearest one.
        if(wheatGenerators[CloserWheatGeneratorIndex].person1 != null && wheatGenerators[CloserWheatGeneratorIndex].person2 != null)
        {
            wheatGenerators.RemoveAt(CloserWheatGeneratorIndex);
            GetWheatGenerator(wheatGenerators);
            return;

        }
        if(wheatGenerators[CloserWheatGeneratorIndex].person1 == null)
        {
            // The first free slot is taken, so a second worker on the same field gets person2.
            wheatGenerators[CloserWheatGeneratorIndex].person1 = this;
            wheatGenerator1 = wheatGenerators[CloserWheatGeneratorIndex];
            personType = PersonType.Person1;
        }else if(wheatGenerators[CloserWheatGeneratorIndex].person2 == null)
        {
            wheatGenerators[CloserWheatGeneratorIndex].person2 = this;
            wheatGenerator1 = wheatGenerators[CloserWheatGeneratorIndex];
            personType = PersonType.Person2;

        }

    }

    /// <summary>
    /// Uses the same nearest-free-slot search as GetWheatGenerator, applied to trees.
    /// </summary>
    private void GetTree(List<TreeHealthTracker> trees)
    {
        if (trees.Count == 0)
        {
            return;
        }
        int ItemIndex = 0;
        float TempDistance = 0;
        int CloserTreeIndex = 0;
        foreach (var item in trees)
        {
            // A destroyed tree still in the list compares equal to null; it is removed from
            // BlockManager's list and from the search, and the search starts again.
            if(item == null)
            {
                // The search is restarted because the foreach cannot continue over a list that has
                // just changed.
                BlockManager blockManager = FindObjectOfType<BlockManager>();
                blockManager.trees.Remove(item);
                trees.RemoveAt(ItemIndex);
                GetTree(trees);
                return;
            }
            float dist = Vector2.Distance(this.transform.position, item.transform.position);
            if (ItemIndex == 0)
            {
                TempDistance = dist;
            }
            if (dist < TempDistance)
            {
                // pick this
                CloserTreeIndex = ItemIndex;
                TempDistance = dist;
            }
            ItemIndex++;
        }

        if (trees[CloserTreeIndex].person1 != null && trees[CloserTreeIndex].person2 != null)
        {
            trees.RemoveAt(CloserTreeIndex);
            GetTree(trees);
            return;

        }
        if (trees[CloserTreeIndex].person1 == null)
        {
            trees[CloserTreeIndex].person1 = this;
            tree = trees[CloserTreeIndex];
            personType = PersonType.Person1;
        }
        else if (trees[CloserTreeIndex].person2 == null)
        {
            trees[CloserTreeIndex].person2 = this;
            tree = trees[CloserTreeIndex];
            personType = PersonType.Person2;

        }

    }

    /// <summary>
    /// Finds the nearest food deposit by the same scan; with an empty array the loop does nothing
    /// and any earlier deposit is kept.
    /// </summary>
    private void GetFoodDeposit(FoodDepositManager[] foodDepositManagers)
    {
        int ItemIndex = 0;
        float TempDistance = 0;
        int CloserFoodDepositIndex = 0;
        foreach (var item in foodDepositManagers)
        {
            float dist = Vector2.Distance(this.transform.position, item.transform.position);
            if (ItemIndex == 0)
            {
                TempDistance = dist;
            }
            if (dist < TempDistance)
            {
                // pick this
                CloserFoodDepositIndex = ItemIndex;
                TempDistance = dist;
            }
            ItemIndex++;
        }
        if(foodDepositManagers.Length == 0)
        {
            return;
        }
        foodDepositManager = foodDepositManagers[CloserFoodDepositIndex];
    }

    /// <summary>
    /// Wood counterpart of GetFoodDeposit.
    /// </summary>
    private void GetWoodDeposit(WoodDepositManager[] woodDepositManagers)
    {
        int ItemIndex = 0;
        float TempDistance = 0;
        int CloserWoodDepositIndex = 0;
        foreach (var item in woodDepositManagers)
        {
            float dist = Vector2.Distance(this.transform.position, item.transform.position);
            if (ItemIndex == 0)
            {
                TempDistance = dist;
            }
            if (dist < TempDistance)
            {
                // pick this
                CloserWoodDepositIndex = ItemIndex;
                TempDistance = dist;
            }
            ItemIndex++;
        }
        if (woodDepositManagers.Length == 0)
        {
            return;
        }
        woodDepositManager = woodDepositManagers[CloserWoodDepositIndex];
    }
    private void Update()
    {
        // In each frame the phases run in this order: walk to work, walk to the deposit, then
        // count time at work.
        if (isGoingToWork == true)
        {
            if (jobType == JobType.Farmer
                && wheatGenerator1 != null)
            {
                transform.position = Vector2.MoveTowards(transform.position, wheatGenerator1.transform.position, MoveSpeed * Time.deltaTime);
                // Arrival means within 0.1 units. isGoingToWork stays true while working, so
                // MoveTowards keeps the person on the spot.
                if (Vector2.Distance(transform.position, wheatGenerator1.transform.position) <= 0.1f)
                {
                    isAtWork = true;
                }
            }
            if(jobType == JobType.WoodChopper
                && tree != null)
            {
                transform.position = Vector2.MoveTowards(transform.position, tree.transform.position, MoveSpeed * Time.deltaTime);
                if (Vector2.Distance(transform.position, tree.transform.position) <= 0.1f)
                {
                    isAtWork = true;
                }
            }
        }

        if(isGoingToDeposit == true)
        {
            if (jobType == JobType.Farmer
              && foodDepositManager != null)
            {
                transform.position = Vector2.MoveTowards(transform.position, foodDepositManager.transform.position, MoveSpeed * Time.deltaTime);
                // On arrival the goods are handed in and the person heads back to the same field
                // or tree.
                if (Vector2.Distance(transform.position, foodDepositManager.transform.position) <= 0.1f)
                {
                    isGoingToDeposit = false;
                    isGoingToWork = true;
                    HandleSubmitItem("food");
                }
            }
            if (jobType == JobType.WoodChopper
               && woodDepositManager != null)
            {
                transform.position = Vector2.MoveTowards(transform.position, woodDepositManager.transform.position, MoveSpeed * Time.deltaTime);
                if (Vector2.Distance(transform.position, woodDepositManager.transform.position) <= 0.1f)
                {
                    isGoingToDeposit = false;
                    isGoingToWork = true;
                    HandleSubmitItem("wood");
                }
            }
        }

        if(isAtWork == true)
        {
            // Time builds up only while isAtWork and goes back to 0 as each deposit trip starts.
            CurrentTimeSpendAtWork += Time.deltaTime;
            if(CurrentTimeSpendAtWork >= TimeSpendAtWork)
            {
                // The deposit is chosen at this moment, measured from the work place, and is not
                // updated on the way.
                GetNearestDeposit();
                isGoingToWork = false;
                isGoingToDeposit = true;
                isAtWork = false;
                CurrentTimeSpendAtWork = 0;
                // The flags are switched before ConsumeHealth because a tree that reaches 0 calls
                // HandleTreeDestroyed on this person, and that reset has to come last. With Health
                // 20, the fourth trip destroys the tree.
                if (jobType == JobType.WoodChopper)
                {
                    tree.ConsumeHealth(5);
                }
            }
        }
    }

    /// <summary>
    /// Credits 5 units of the job's goods to PlayerManager and reports it; the job decides which
    /// goods.
    /// </summary>
    private void HandleSubmitItem(string type)
    {
        NotificationManager notificationManager = FindObjectOfType<NotificationManager>();
        PlayerManager playerManager = FindObjectOfType<PlayerManager>();
        if (jobType == JobType.Farmer)
        {
            playerManager.TotalFood += 5;
            notificationManager.ShowNotification("Deposited 5 Food");
        }
        else if (jobType == JobType.WoodChopper)
        {
            playerManager.TotalWood += 5;
            notificationManager.ShowNotification("Deposited 5 Wood");
        }
            
    }

    private void GetNearestDeposit()
    {
        if (jobType == JobType.Farmer)
        {
            FoodDepositManager[] foodDepositManagers = FindObjectsOfType<FoodDepositManager>();
            GetFoodDeposit(foodDepositManagers);
        }
        else if (jobType == JobType.WoodChopper)
        {
            WoodDepositManager[] woodDepositManagers = FindObjectsOfType<WoodDepositManager>();
            GetWoodDeposit(woodDepositManagers);
        }
    }
    /// <summary>
    /// isSelected is what lets ChangeJobs act on this person.
    /// </summary>
    public void ShowMarker()
    {
        isSelected = true;
        Marker.SetActive(true);
    }

    public void HideMarker()
    {
        isSelected = false;
        Marker.SetActive(false);
    }

    /// <summary>
    /// Frees the slot this person holds so another worker can claim it; BlockManager.EndDay calls
    /// it before destroying the person.
    /// </summary>
    public void Leave()
    {
        if(jobType == JobType.Farmer)
        {
            if (personType == PersonType.Person1)
            {
                wheatGenerator1.person1 = null;
            }
            else if (personType == PersonType.Person2)
            {
                wheatGenerator1.person2 = null;
            }
        }else if (jobType== JobType.WoodChopper)
        {
            if(personType== PersonType.Person1)
            {
                tree.person1 = null;
            }
            else if (personType == PersonType.Person2)
            {
                tree.person2 = null;
            }
        }
    }
    /// <summary>
    /// Called by the tree as it is destroyed. The job goes back to None and every movement flag is
    /// cleared, so the person stops, and the next ChangeJobs press makes it a farmer.
    /// </summary>
    public void HandleTreeDestroyed()
    {
        tree = null;
        jobType = JobType.None;
        JobTypeSpriteRender.sprite = JobNone;
        isGoingToWork = false;
        isAtWork = false;
        isGoingToDeposit = false;
    }
}
