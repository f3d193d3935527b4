using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives a notification Text through Animator triggers named "Show" and "Hide" and an AudioSource,
/// all on the same GameObject.
/// </summary>
public class NotificationManager : MonoBehaviour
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
    /// Each call replaces the previous message and does not queue it.
    /// </summary>
    public void ShowNotification(string text)
    {
        GetComponent<Text>().text = "New Notification: " + text;
        Show();
    }

    public void Hide()
    {
        GetComponent<Animator>().SetTrigger("Hide");
    }

    public void Show()
    {
        GetComponent<Animator>().SetTrigger("Show");
    }

    public void PlayNotificationSound()
    {
        GetComponent<AudioSource>().Play();
    }
}
