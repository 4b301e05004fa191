/*
 * Backs a notification toggle button the same way as the music one: the Notification preference
 * lives in PlayerPrefs and this object's Image shows its state, but switching notifies no other
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationOnOff : MonoBehaviour
{

    public Sprite onTexture;
    public Sprite OffTexture;

    private void Awake()
    {
        FirstTimeNotificationOn();
        CheckNotification();
    }
    void FirstTimeNotificationOn()
    {
        // Uses its own first-run flag, so notifications default to On the first time this
        // component wakes.
        if (PlayerPrefs.GetInt("OneTimeSoundCheckNs") == 0)
        {
            PlayerPrefs.SetString("Notification", "On");
            PlayerPrefs.SetInt("OneTimeSoundCheckNs", 1);

        }
    }
    /// <summary>
    /// Returns true unless the stored value is exactly Off.
    /// </summary>
    public static bool IsNotification()
    {
        if (PlayerPrefs.GetString("Notification") == "Off")
            return false;
        else
            return true;
    }
    void CheckNotification()
    {
        if (PlayerPrefs.GetString("Notification") != "On")
        {
            transform.GetComponent<Image>().sprite = OffTexture;
        }
        else
        {
            transform.GetComponent<Image>().sprite = onTexture;
        }
    }
    public void SwitchNotification()
    {
        if (PlayerPrefs.GetString("Notification") != "On")
        {
            transform.GetComponent<Image>().sprite = onTexture;
            PlayerPrefs.SetString("Notification", "On");
        }
        else
        {
            transform.GetComponent<Image>().sprite = OffTexture;
            PlayerPrefs.SetString("Notification", "Off");
        }

    }
}
