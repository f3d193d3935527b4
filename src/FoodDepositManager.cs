using UnityEngine;

/// <summary>
/// Works only as a tag that Person finds when looking for a food drop-off point.
/// </summary>
public class FoodDepositManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
