/*
 * Rotates the speed arrow from 80 degrees at rest to -80 at 30 units per second, clamping above.
 */
using UnityEngine;

public class Speedometer : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_Arrow;

    private void Update()
    {
        float _newArrowAngle = Mathf.Lerp(80, -80, CarController.s_Speed / 30);
        m_Arrow.rotation = Quaternion.Euler(0, 0, _newArrowAngle);
    }
}
