/*
 * Turns camera image effects off by on/off strings kept in player preferences. DowngradeSettings
 * turns off and records only the first effect still marked on, in a fixed order from motion blur
 * to antialiasing, while ApplySettings disables every effect already marked off. Neither method
 * enables anything, and a key never set reads as neither value, so its effect is left alone.
 */
using UnityEngine;


using UnityStandardAssets.ImageEffects;

public class QualityManager : MonoBehaviour
{
    public static bool DowngradeSettings(Camera cam)
    {
        // With motion blur and bloom on, a first call disables motion blur and returns true, and a
        // second does the same for bloom.
        if (PlayerPrefs.GetString("s_MotionBlur") == "on")
        {
            cam.GetComponent<MotionBlur>().enabled = false;
            PlayerPrefs.SetString("s_MotionBlur", "off");
            return true;
        }
        else if (PlayerPrefs.GetString("s_Fisheye") == "on")
        {
            cam.GetComponent<Fisheye>().enabled = false;
            PlayerPrefs.SetString("s_Fisheye", "off");
            return true;
        }
        else if (PlayerPrefs.GetString("s_VignetteAndChromaticAberration") == "on")
        {
            cam.GetComponent<VignetteAndChromaticAberration>().enabled = false;
            PlayerPrefs.SetString("s_VignetteAndChromaticAberration", "off");
            return true;
        }
        else if (PlayerPrefs.GetString("s_NoiseAndScratches") == "on")
        {
            cam.GetComponent<NoiseAndScratches>().enabled = false;
            PlayerPrefs.SetString("s_NoiseAndScratches", "off");
            return true;
        }
        else if (PlayerPrefs.GetString("s_Bloom") == "on")
        {
            cam.GetComponent<Bloom>().enabled = false;
            PlayerPrefs.SetString("s_Bloom", "off");
            return true;
        }
        else if (PlayerPrefs.GetString("s_Antialiasing") == "on")
        {
            cam.GetComponent<Antialiasing>().enabled = false;
            PlayerPrefs.SetString("s_Antialiasing", "off");
            // Turning off antialiasing, the last step, returns false, the same result as when no
            // effect was on.
            return false;
        }
        return false;
    }

    public static void ApplySettings(Camera cam)
    {
        // Each check runs on its own, so one call can disable any number of effects.
        if (PlayerPrefs.GetString("s_MotionBlur") == "off")
        {
            cam.GetComponent<MotionBlur>().enabled = false;
        }
        if (PlayerPrefs.GetString("s_Fisheye") == "off")
        {
            cam.GetComponent<Fisheye>().enabled = false;
        }
        if (PlayerPrefs.GetString("s_VignetteAndChromaticAberration") == "off")
        {
            cam.GetComponent<VignetteAndChromaticAberration>().enabled = false;
        }
        if (PlayerPrefs.GetString("s_NoiseAndScratches") == "off")
        {
            cam.GetComponent<NoiseAndScratches>().enabled = false;
        }
        if (PlayerPrefs.GetString("s_Bloom") == "off")
        {
            cam.GetComponent<Bloom>().enabled = false;
        }
        if (PlayerPrefs.GetString("s_Antialiasing") == "off")
        {
            cam.GetComponent<Antialiasing>().enabled = false;
        }
    }
}
