/*
 * Shows a series of tutorial objects once per saved profile. Start shows the first one unless the
 * PlayerPrefs key exists, and each ChangeJobs press hides the current one and shows the next.
 * After the last one, the key is stored so later runs skip the series.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class TutorialManager : MonoBehaviour
{
    public List<GameObject> Tutorials;
    public int selectedTutorial;
    public bool ShouldShowTutorial;
    private PlayerControls playerControls;
    private void Awake()
    {
        playerControls = new PlayerControls();
    }
    private void OnEnable()
    {
        playerControls.Player.Enable();
    }
    private void OnDisable()
    {
        playerControls.Player.Disable();
    }
    // Start is called before the first frame update
    void Start()
    {
        // The handler is subscribed before the key check, but when tutorials are skipped
        // ShouldShowTutorial stays false and the handler does nothing.
        playerControls.Player.ChangeJobs.performed += ChangeJobs_performed;
        if(PlayerPrefs.HasKey("TutorialsShown"))
        {
            return;
        }
        Tutorials[0].SetActive(true);
        ShouldShowTutorial = true;
    }

    private void ChangeJobs_performed(InputAction.CallbackContext obj)
    {
        if(ShouldShowTutorial == true)
        {
            Tutorials[selectedTutorial].SetActive(false);
            // With 3 tutorials, presses move from 0 to 1 to 2; the third press hides 2, and since
            // index 3 >= 3 the key is saved.
            selectedTutorial++;
            if(selectedTutorial >= Tutorials.Count)
            {
                PlayerPrefs.SetString("TutorialsShown", "T");
                ShouldShowTutorial = false;
                return;
            }
            Tutorials[selectedTutorial].SetActive(true);
        }
      
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
