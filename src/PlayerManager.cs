/*
 * Holds the town's counts of people, houses, wood, food and money, and rewrites the five labels as
 * "X n" every frame. It plays MoneySound from the attached AudioSource whenever money is spent or
 * earned. Other components change the counts directly or through ConsumeMoney and AddMoney.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlayerManager : MonoBehaviour
{
    public int TotalPeople;
    public int TotalHouses;
    public int TotalWood;
    public int TotalFood;
    public int Money;

    [Header("UI Items")]
    public Text MoneyText;
    public Text PeopleText;
    public Text HouseText;
    public Text WoodText;
    public Text FoodText;

    [Header("Sounds")]
    public AudioClip MoneySound;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Because the labels are redrawn every frame, direct field changes by other components
        // show up without a call.
        ShowUpdatedStats();

    }

    private void ShowUpdatedStats()
    {
        MoneyText.text = "X " + Money;
        PeopleText.text = "X " + TotalPeople;
        HouseText.text  = "X " + TotalHouses;
        WoodText.text  = "X " + TotalWood;
        FoodText.text  = "X " + TotalFood;
    }
    /// <summary>
    /// CardManager compares Money with the cost before calling this.
    /// </summary>
    public void ConsumeMoney(int MoneyRequired)
    {
        Money -= MoneyRequired;
        PlayMoneySound();
    }
    
    public void AddMoney(int MoneyEarned)
    {
        Money += MoneyEarned;
        PlayMoneySound();
    }

    private void PlayMoneySound()
    {
        var audioSource =  GetComponent<AudioSource>();
        audioSource.clip = MoneySound;
        audioSource.Play();
    }
}
