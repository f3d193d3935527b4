using UnityEngine;

/// <summary>
/// This class manages Houses. It makes sure the house capacities are added to the Player total.
/// </summary>
public class HouseManager : MonoBehaviour {              
    /// <summary>
    /// The capacity of a house.
    /// </summary>
	public int HouseCapacity;

		void Start ()
		{

		}
		

		void Update ()
		{

		}

    /// <summary>
    /// Runs on every enable, so re-enabling adds the capacity again; it needs a PlayerManager in
    /// the scene.
    /// </summary>
    void OnEnable()
    {
        //Adds capacity to the player's total.
        FindObjectOfType<PlayerManager>().TotalHouses += HouseCapacity;

    }
}
