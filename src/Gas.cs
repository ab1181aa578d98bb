/*
 * Eases a static gas amount toward 1 while the pedal is held and toward 0 once released, every
 * frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Gas : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public static float s_GasAmount = 0;

    private bool m_IsButtonDown;

    private float m_TorqueAcceleration = 1;
    /// <summary>
    /// Any frame longer than a millisecond makes the lerp factor exceed 1, so release drops gas to
    /// zero at once.
    /// </summary>
    private float m_TorqueDeceleration = 1000;

    void Update()
    {
        if (m_IsButtonDown)
        {
            s_GasAmount = Mathf.Lerp(s_GasAmount, 1, m_TorqueAcceleration * Time.deltaTime);
        }
        else
        {
            s_GasAmount = Mathf.Lerp(s_GasAmount, 0, m_TorqueDeceleration * Time.deltaTime);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        m_IsButtonDown = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        m_IsButtonDown = false;
    }
}
