/*
 * Backs a music toggle button: keeps the Music preference in PlayerPrefs, shows the on or off
 * sprite on this object's Image, and after each change tells Menu and GameManager to re-check
 * their background music.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicOnOff : MonoBehaviour
{

    public Sprite onTexture;
    public Sprite OffTexture;
    // Use this for initialization
    void Awake()
    {
        FirstTimeMusicOn();
        CheckMusic();
    }
    void FirstTimeMusicOn()
    {
        // On first run the flag reads 0, so music defaults to On and the flag keeps this from
        // running again.
        if (PlayerPrefs.GetInt("OneTimeMusicCheck") == 0)
        {
            PlayerPrefs.SetString("Music", "On");
            PlayerPrefs.SetInt("OneTimeMusicCheck", 1);
        }
    }
    void CheckMusic()
    {
        if (PlayerPrefs.GetString("Music") != "On")
        {
            transform.GetComponent<Image>().sprite = OffTexture;
        }
        else
        {
            transform.GetComponent<Image>().sprite = onTexture;
        }
        if (Menu.instance)
            Menu.instance.CheckBgMusic();
        if (GameManager.instance)
            GameManager.instance.CheckBgMusic();
    }
    /// <summary>
    /// Any value other than Off, including an unset key, counts as on.
    /// </summary>
    public static bool IsMusic()
    {
        if (PlayerPrefs.GetString("Music") == "Off")
            return false;
        else
            return true;
    }
    public void SwitchMusic()
    {
        if (PlayerPrefs.GetString("Music") != "On")
        {
            transform.GetComponent<Image>().sprite = onTexture;
            PlayerPrefs.SetString("Music", "On");
        }
        else
        {
            transform.GetComponent<Image>().sprite = OffTexture;
            PlayerPrefs.SetString("Music", "Off");
        }
        CheckMusic();


    }
}
