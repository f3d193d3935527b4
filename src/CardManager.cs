/*
 * Deals a stack of random cards for the current level. On the Next action it pays MoneyRequired
 * and builds the top card's block on the chosen side through BlockManager.AddBlock, while the Move
 * action picks the side and shows its arrow. Input handlers only set the flags
 * MustGenerateNewCards and GotoNextCard, and Update acts on them by generating cards or removing
 * the top one. generatedCardItems and generatedGameObjects run in parallel, and the last entry of
 * each is the current card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class CardManager : MonoBehaviour
{
    public int CurrentLevel;
    public int MoneyRequired;
    public GameObject CardPrefab;
    public List<CardItem> cardItems;
    public List<CardItem> generatedCardItems;
    public List<GameObject> generatedGameObjects;
    public bool MustGenerateNewCards;
    public bool GotoNextCard;
    public GameObject LeftArrow;
    public GameObject RightArrow;
    private PlayerControls playerControls;
    private bool isLeftSelected;
    private bool isRightSelected;
    private void Awake()
    {
        playerControls = new PlayerControls();
    }

    // Start is called before the first frame update
    void Start()
    {
       
        playerControls.Player.Upgrade.performed += Upgrade_performed;
        playerControls.Player.Next.performed += Next_performed;
    }

    private void Next_performed(InputAction.CallbackContext obj)
    {

        if(generatedCardItems.Count > 0 )
        {
            
            // If neither side has been chosen yet, the offset stays at 0, and nothing is spent or
            // placed.
            float LeftOrRightOffset = 0;
            if(isLeftSelected == true)
            {
                LeftOrRightOffset = -1;
            }
            if(isRightSelected == true)
            {
                LeftOrRightOffset = 1;
            }
            if(LeftOrRightOffset == 0)
            {
                return;
            }
            // Takes the first PlayerManager found.
            PlayerManager playerManager = FindObjectsOfType<PlayerManager>()[0];

            // The balance is checked before anything is spent, so a short balance leaves money and
            // blocks unchanged.
            if(MoneyRequired > playerManager.Money)
            {
                FindObjectOfType<NotificationManager>().ShowNotification("Not Enough Money to place land. Need " + MoneyRequired + " Gold coins");
                return;
            }
            playerManager.ConsumeMoney(MoneyRequired);
            FindObjectOfType<NotificationManager>().ShowNotification(MoneyRequired.ToString() + " Gold Coins consumed");
            FindObjectOfType<BlockManager>().AddBlock(LeftOrRightOffset, generatedCardItems[generatedCardItems.Count -1].CardPrefab);
            // Removing the spent card waits for Update. The side flags stay set, so a later press
            // builds on the same side until Move changes it.
            GotoNextCard = true;
            RightArrow.SetActive(false);
            LeftArrow.SetActive(false);
        }
    }

    private void Upgrade_performed(InputAction.CallbackContext obj)
    {
        UpdgradeCards();
    }

    private void OnEnable()
    {
        playerControls.Player.Enable();
    }

    private void OnDisable()
    {
        playerControls.Player.Disable();
    }

    // Update is called once per frame
    void Update()
    {
       
        // GenerateCards only raises this flag, so dealing happens on the next frame.
        if(MustGenerateNewCards == true)
        {
            MustGenerateNewCards = false;
            HandleCardGeneration();
        }

        if(GotoNextCard == true)
        {
            GotoNextCard = false;
            if(generatedCardItems.Count <= 0)
            {
                HandleCardGeneration();
            }
            else{
                // The top card and its object are dropped together to keep the two lists aligned,
                // and the container rises 30 so the next card takes the freed place.
                generatedCardItems.RemoveAt(generatedCardItems.Count -1);
                Destroy(generatedGameObjects[generatedGameObjects.Count -1]);
                generatedGameObjects.RemoveAt(generatedGameObjects.Count -1);
                MoveGeneratedCardsUp();
            }
           
        }

        Vector2 moveValue = playerControls.Player.Move.ReadValue<Vector2>();
       // Only a full ±1 on x counts; a neutral reading keeps the last side chosen.
       if(moveValue.x == 1 || moveValue.x == -1)
       {
            if(moveValue.x == -1)
            {
                isLeftSelected = true;
                isRightSelected = false;
                LeftArrow.SetActive(true);
                RightArrow.SetActive(false);
            }
            else{
                isLeftSelected = false;
                isRightSelected = true;
                RightArrow.SetActive(true);
                LeftArrow.SetActive(false);
            }
           
       }
    }

    /// <summary>
    /// Makes 31 cards, because i runs from 0 to 30. Each card spawns at the container's current y
    /// plus i × 30 and is parented with its world position kept, then the container drops 30.
    /// Starting at y0, every card spawns at y0, and card i ends 30 × (31 − i) below it. The last
    /// card, which is the current one, therefore sits at y0 − 30, and card 0 sits at y0 − 930.
    /// </summary>
    private void HandleCardGeneration()
    {
        for(int i=0;i <= 30;i++)
        {
            var cardItem = GetCard();
            generatedCardItems.Add(cardItem);
            GameObject generatedCard = Instantiate(CardPrefab, this.transform.position, Quaternion.identity);
            generatedCard.transform.SetParent(this.gameObject.transform,true);
            generatedCard.transform.position = new Vector3(transform.position.x, transform.position.y + (i*30),transform.position.z);
            generatedCard.GetComponent<CardItemManager>().HandleCardRename(cardItem.Name);
            generatedGameObjects.Add(generatedCard);
             MoveGeneratedCardsDown();
        }
    }

    private void MoveGeneratedCardsDown()
    { 
        transform.position = new Vector3(transform.position.x, transform.position.y -30, transform.position.z);
    }
    private void MoveGeneratedCardsUp()
    { 
        transform.position = new Vector3(transform.position.x, transform.position.y +30, transform.position.z);
    }
    /// <summary>
    /// Picks a random index over the whole list (the int Random.Range excludes its upper bound) and
    /// calls itself again until the card's Level equals CurrentLevel.
    /// </summary>
    private CardItem GetCard()
    {
        int randomPick = Random.Range(0,cardItems.Count);
        if (cardItems[randomPick].Level != CurrentLevel)
        {
            return GetCard();
        }
        return cardItems[randomPick];
    }

    public void GenerateCards()
    {
        MustGenerateNewCards = true;
        
    }

    /// <summary>
    /// Cards already dealt keep their level; the new level shows only in cards dealt later.
    /// </summary>
    public void UpdgradeCards()
    {
        CurrentLevel++;
    }
}

/// <summary>
/// One deck entry: Name picks the card picture in CardItemManager, CardPrefab is the block that is
/// built, and Level sets the CurrentLevel at which it can be dealt.
/// </summary>
[System.Serializable]
public class CardItem
{
    public string Name;
    public GameObject CardPrefab;
    public int Level;
}
