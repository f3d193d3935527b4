/*
 * Keeps the row of land blocks. AddBlock places each new block one Offset step beyond the last one
 * on its side, and held scroll input slides this transform, and with it every block, in Update.
 * Select and cancel input move a marker through the people list, and EndDay sends away people
 * beyond the house count and pays the daily money. Input comes from a PlayerControls instance that
 * is made in Awake, enabled in OnEnable and subscribed in Start. The people, trees and
 * wheatGenerators lists are filled by those components' own OnEnable, and Person reads them when
 * it looks for work.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
public class BlockManager : MonoBehaviour
{
    public int MoneyPerDay;
    /// <summary>
    /// Used both as the gap between neighbouring blocks and as the scroll speed in units per
    /// second.
    /// </summary>
    public float Offset = 0.5f;
    /// <summary>
    /// Counts the next slot on each side; starting at 1 puts the first block one Offset from the
    /// centre rather than on it. With Offset 0.5, the first left block goes to x - 0.5 and the
    /// second to x - 1.0.
    /// </summary>
    public int LeftSide = 1;
    public int RightSide = 1;
    public List<Person> people;
    public List<TreeHealthTracker> trees;
    public List<WheatGenerator> wheatGenerators;
    public bool hasSelectedPerson;
    public int personSelected;
    private PlayerControls playerControl;
    /// <summary>
    /// Set on the action's started event and cleared on canceled, so Update keeps scrolling for as
    /// long as the key is held.
    /// </summary>
    private bool isScrollingLeft;
    private bool isScrollingRight;
    private void Awake()
    {
        playerControl = new PlayerControls();

    }
    private void OnEnable()
    {
        playerControl.Player.Enable();
    }
    private void OnDisable()
    {
        playerControl.Player.Disable();
    }
    private void Start()
    {

        // Subscribing here relies on Awake having already created playerControl.
        playerControl.Player.SelectPerson.performed += SelectPerson_performed;
        playerControl.Player.Cancel.performed += Cancel_performed;
        playerControl.Player.ScrollLeft.started += ScrollLeft_started;
        playerControl.Player.ScrollLeft.canceled += ScrollLeft_canceled;
        playerControl.Player.ScrollRight.started += ScrollRight_started;
        playerControl.Player.ScrollRight.canceled += ScrollRight_canceled;
    }

    private void ScrollRight_canceled(InputAction.CallbackContext obj)
    {
        isScrollingRight = false;
    }

    private void ScrollRight_started(InputAction.CallbackContext obj)
    {
        isScrollingRight = true;
    }

    private void ScrollLeft_canceled(InputAction.CallbackContext obj)
    {
        isScrollingLeft = false;
    }

    private void ScrollLeft_started(InputAction.CallbackContext obj)
    {

        isScrollingLeft = true;
    }

    private void Cancel_performed(InputAction.CallbackContext obj)
    {
        if (hasSelectedPerson == true)
        {
            hasSelectedPerson = false;
            people[personSelected].HideMarker();
        }
       
    }

    /// <summary>
    /// The first press only marks the current index; later presses hide that marker, step to the
    /// next person and wrap, so with 3 people index 2 goes back to 0.
    /// </summary>
    private void SelectPerson_performed(InputAction.CallbackContext obj)
    {
        if(hasSelectedPerson == true)
        {
            people[personSelected].HideMarker();
            personSelected++;
            if(personSelected > people.Count-1)
            {
                personSelected = 0;
            }
          
        }else
        {
            hasSelectedPerson = true;
        }
        people[personSelected].ShowMarker();
        
    }    

    public void AddBlock(float leftOrRight, GameObject BlockPrefab)
    {
        if (BlockPrefab == null)
        {
            return;
        }
        // Only exactly -1 or 1 places a block; any other value places nothing.
        if(leftOrRight == -1)
        {
            GameObject block = Instantiate(BlockPrefab, this.transform.position, Quaternion.identity);
            // As children of this transform, placed blocks move with the row when Update or
            // HandleScrollTo shifts it.
            block.transform.SetParent(this.gameObject.transform);
            block.transform.position = new Vector3(transform.position.x - (LeftSide * Offset), transform.position.y, transform.position.z);
            LeftSide++;

        }
        if(leftOrRight == 1)
        {
            GameObject block = Instantiate(BlockPrefab, this.transform.position, Quaternion.identity);
            block.transform.SetParent(this.gameObject.transform);
            block.transform.position = new Vector3(transform.position.x + (RightSide * Offset), transform.position.y, transform.position.z);
            RightSide++;
          

        }
      
    }

    private void Update()
    {
        // With both directions held, the two moves are equal and opposite and cancel out.
        if (isScrollingLeft)
        {
            transform.position = new Vector3(transform.position.x - (Time.deltaTime*Offset), transform.position.y, transform.position.z);
        }

        if (isScrollingRight)
        {
            transform.position = new Vector3(transform.position.x + (Time.deltaTime * Offset), transform.position.y, transform.position.z);
        }
    }

    public void EndDay()
    {
        string updatedText = "";
        PlayerManager playerManager = FindObjectOfType<PlayerManager>();
        if (people.Count > playerManager.TotalHouses)
        {
            // Example: with 7 people, 5 houses and MoneyPerDay 10, leavingPeople is 2, the loop
            // visits indexes 6 and 5, RemoveRange(5, 2) drops them, and 5 × 10 = 50 coins are
            // paid.
            int leavingPeople = people.Count - playerManager.TotalHouses;
            for (int i = people.Count -1; i > people.Count -1- leavingPeople; i--)
            {
                // Leave frees the person's slot on its field or tree before the object is
                // destroyed.
                people[i].Leave();
                Destroy(people[i].gameObject);
            }
            people.RemoveRange(people.Count - leavingPeople,leavingPeople);
            // A selection past the shortened list is dropped, and the next select press starts at 0.
            if(personSelected > people.Count-1)
            {
                personSelected = 0;
                hasSelectedPerson = false;
            }
            // Balances the count that Person.OnEnable raised for each person.
            playerManager.TotalPeople-= leavingPeople;
            updatedText += leavingPeople.ToString() + " have left the town due to lack of houses. \n";
        }
        int moneyEarnedPerDay = people.Count * MoneyPerDay;
        playerManager.AddMoney(moneyEarnedPerDay);
        updatedText += moneyEarnedPerDay.ToString() + " Gold Coins earned from " + people.Count.ToString() + " People.";
        FindObjectOfType<NotificationManager>().ShowNotification(updatedText);
    }
    /// <summary>
    /// Moves this transform, and with it every block, to the target's x; y and z are kept.
    /// </summary>
    public void HandleScrollTo(Transform TargetTransform)
    {
        transform.position = new Vector3(TargetTransform.position.x, transform.position.y, transform.position.z);
    }

}
