/*
 * Rotates the RPM arrow from 150 degrees at zero to -150 at 20000; 10000 gives 0.
 */
using UnityEngine;

public class Tahometer : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_Arrow;

    private void Update()
    {
        var _newArrowAngle = Mathf.Lerp(150, -150, CarController.s_RPM / 20000f);
        m_Arrow.rotation = Quaternion.Euler(0, 0, _newArrowAngle);
    }
}
