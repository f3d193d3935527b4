/*
 * Shows a card's item picture. HandleCardRename stores the name and sets the image to the sprite
 * of the entry whose Name matches it. CardItemSprite pairs a name with a sprite and is
 * serializable so the list can be filled in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardItemManager : MonoBehaviour
{
    public string ItemName;
    public Image CardItemImage;
    public List<CardItemSprite> cardItemSprites;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void HandleCardRename(string name)
    {
        ItemName = name;
        // With no match the image keeps its current sprite; if several entries match, the last one
        // wins.
        foreach(var cardItem in cardItemSprites)
        {
            if (cardItem.Name == ItemName)
            {
                CardItemImage.sprite = cardItem.ItemSprite;
            }
        }
    }
}
[System.Serializable]
public class CardItemSprite
{
    public string Name;
    public Sprite ItemSprite;
}
