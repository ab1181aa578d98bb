/*
 * Rotates the fuel arrow from 13 degrees when empty to -13 when full.
 */
using UnityEngine;

public class FuelMeter : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_Arrow;

    private void Update()
    {
        var _newArrowAngle = Mathf.Lerp(13, -13, CarController.s_Fuel);
        m_Arrow.rotation = Quaternion.Euler(0, 0, _newArrowAngle);
    }
}
