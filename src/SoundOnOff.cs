/*
 * Backs the sound-effects toggle button, storing Sound in PlayerPrefs and showing its state on
 * this object's Image; other code reads it through IsSound, for example Menu before each click
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundOnOff : MonoBehaviour
{

    public Sprite onTexture;
    public Sprite OffTexture;
    private void Awake()
    {
        FirstTimeSoundOn();
        CheckSound();
    }
    void FirstTimeSoundOn()
    {
        // First run sets Sound to On and raises the flag, so the default is applied once.
        if (PlayerPrefs.GetInt("OneTimeSoundCheck") == 0)
        {
            PlayerPrefs.SetString("Sound", "On");
            PlayerPrefs.SetInt("OneTimeSoundCheck", 1);

        }
    }
    /// <summary>
    /// Anything but exactly Off counts as on.
    /// </summary>
    public static bool IsSound()
    {
        if (PlayerPrefs.GetString("Sound") == "Off")
            return false;
        else
            return true;
    }
    void CheckSound()
    {
        if (PlayerPrefs.GetString("Sound") != "On")
        {
            transform.GetComponent<Image>().sprite = OffTexture;
        }
        else
        {
            transform.GetComponent<Image>().sprite = onTexture;
        }
    }
    public void SwitchSound()
    {
        if (PlayerPrefs.GetString("Sound") != "On")
        {
            transform.GetComponent<Image>().sprite = onTexture;
            PlayerPrefs.SetString("Sound", "On");
        }
        else
        {
            transform.GetComponent<Image>().sprite = OffTexture;
            PlayerPrefs.SetString("Sound", "Off");
        }


    }
}
