/*
 * Shows the end screen for each car event, hiding the controls and navigation, and handles
 * pausing, quitting, reloading and analytics. Handlers are added in OnEnable and removed in
 * OnDisable, because the car's events are static and would otherwise keep calling this manager
 * after its scene unloads.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

using System.Collections.Generic;
using UnityEngine.Analytics;

public class GameOverManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_FuelEmptyScreen;
    [SerializeField]
    private GameObject m_CrushScreen;
    [SerializeField]
    private GameObject m_CompleteScreen;
    [SerializeField]
    private GameObject m_Controls;
    [SerializeField]
    private GameObject m_Navigation;
    [SerializeField]
    private GameObject m_PauseScreen;

    void OnEnable()
    {
        CarController.NoFuel += EmptyFuelMessage;
        CarController.Crush += TurnedOverMessage;
        CarController.Checkpoint += CompleteMessage;
    }

    void OnDisable()
    {
        CarController.NoFuel -= EmptyFuelMessage;
        CarController.Crush -= TurnedOverMessage;
        CarController.Checkpoint -= CompleteMessage;
    }

    void Start()
    {
        // Logs one gameStart analytics event each time this manager starts.
        Analytics.CustomEvent("gameStart", new Dictionary<string, object>
                {
                    { "count", 1 }
                });
    }

    void Update()
    {
        // Escape pauses the first time; pressed again while the pause screen shows, it quits the
        // application.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (m_PauseScreen.activeSelf)
            {
                Application.Quit();
            }
            else
            {
                Pause();
            }
        }
    }

    void EmptyFuelMessage()
    {
        m_Controls.SetActive(false);
        m_Navigation.SetActive(false);
        m_FuelEmptyScreen.SetActive(true);
    }

    void TurnedOverMessage()
    {
        m_Controls.SetActive(false);
        m_Navigation.SetActive(false);
        m_CrushScreen.SetActive(true);
    }

    void CompleteMessage()
    {

        Analytics.CustomEvent("gameComplete", new Dictionary<string, object>
                {
                    { "count", 1 }
                });
        m_Controls.SetActive(false);
        m_Navigation.SetActive(false);
        m_CompleteScreen.SetActive(true);
    }

    public void ReloadLevel()
    {
        // Loads the Loader scene rather than Gameplay directly.
        SceneManager.LoadScene("Loader");
    }

    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.misalia.offroadtruckdriving3d");
    }

    public void Pause()
    {
        // A time scale of zero stops the car's physics steps and freezes every deltaTime-driven
        // control until Unpause sets it back to one.
        Time.timeScale = 0;
        m_PauseScreen.SetActive(true);
    }

    public void Unpause()
    {
        Time.timeScale = 1;
        m_PauseScreen.SetActive(false);
    }
}
