using UnityEngine;

/// <summary>
/// A field with two farmer slots that adds itself to the BlockManager's list when enabled.
/// </summary>
public class WheatGenerator : MonoBehaviour
{
    /// <summary>
    /// FoodPerVisit is never read here; Person credits a fixed 5 food per trip.
    /// </summary>
    public int FoodPerVisit;
    public Person person1;
    public Person person2;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnEnable()
    {
        FindObjectOfType<BlockManager>().wheatGenerators.Add(this);
    }

    public void SetPerson(int num, Person person)
    {
        switch (num)
        {
            case 1:
                person1 = person;
                break;
            case 2:
                person2 = person;
                break;
        }
    }
}
