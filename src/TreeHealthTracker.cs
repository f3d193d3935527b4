/*
 * A tree that adds itself to BlockManager.trees when enabled and holds up to two wood choppers in
 * person1 and person2. Once ConsumeHealth brings Health to zero or below, it tells each assigned
 * person and destroys itself.
 */
using UnityEngine;

public class TreeHealthTracker : MonoBehaviour
{
    public int Health;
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
        FindObjectOfType<BlockManager>().trees.Add(this);
    }

    public void ConsumeHealth(int consumption)
    {
        Health -= consumption;
        if(Health <=0)
        {
            if(person1 != null)
            {
                person1.HandleTreeDestroyed();
            }
            if(person2 != null)
            {
                person2.HandleTreeDestroyed();
            } 
            // The destroyed tree stays in BlockManager.trees; Person.GetTree drops it when it
            // reads as null.
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// A num other than 1 or 2 changes nothing.
    /// </summary>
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
