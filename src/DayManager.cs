using UnityEngine;

public class DayManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Ending the day is handed over to the first BlockManager found.
    /// </summary>
    public void EndDay()
    {
        FindObjectOfType<BlockManager>().EndDay();

    }

}
