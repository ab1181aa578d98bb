/*
 * Turns drags on a UI wheel into a rotation, publishes it as a static steer amount, and eases it
 * back to center once released, faster at higher car speed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SteeringWheel : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public static float s_SteerAmount = 0;

    private RectTransform m_RectTransform;
    private Vector2 m_CenterPosition;
    private Vector2 m_StartVector;
    private Vector2 m_EndVector;
    private float m_CurrentSteeringAngle;
    private bool m_IsSteering;

    private float m_MaxSteeringAngle = 360;
    private float m_SteerBackFactor = 1f;

    // Use this for initialization
    private void Start()
    {
        m_RectTransform = GetComponent<RectTransform>();
        m_CenterPosition = m_RectTransform.position;
    }

    private void Update()
    {
        if (!m_IsSteering)
        {
            // A stopped car gives a zero factor, so a released wheel stays turned until the car
            // moves.
            float _steerBackAmount = CarController.s_Speed * m_SteerBackFactor * Time.deltaTime;
            m_CurrentSteeringAngle = Mathf.Lerp(m_CurrentSteeringAngle, 0, _steerBackAmount);
        }

        m_RectTransform.rotation = Quaternion.Euler(0, 0, m_CurrentSteeringAngle);

        // Negated so counter-clockwise UI rotation gives a negative amount; 180 degrees gives
        // -0.5.
        s_SteerAmount = -m_CurrentSteeringAngle / m_MaxSteeringAngle;

    }

    public void OnBeginDrag(PointerEventData data)
    {
        m_IsSteering = true;
    }

    public void OnEndDrag(PointerEventData data)
    {
        m_IsSteering = false;
    }

    public void OnDrag(PointerEventData data)
    {
        m_EndVector = data.position - m_CenterPosition;
        m_StartVector = m_EndVector - data.delta;

        // The sign of the cross product's z gives the turn direction, which the unsigned angle
        // between the two pointer vectors then scales.
        float _dir = Vector3.Cross(new Vector3(m_StartVector.x, m_StartVector.y, 0), new Vector3(m_EndVector.x, m_EndVector.y, 0)).normalized.z;
        float _angle = Vector2.Angle(m_StartVector, m_EndVector);

        float _newSteeringToAdd = _dir * _angle;

        // A step that would reach a full turn either way is dropped whole, not clamped.
        if (Mathf.Abs(m_CurrentSteeringAngle + _newSteeringToAdd) < m_MaxSteeringAngle)
        {
            m_CurrentSteeringAngle = m_CurrentSteeringAngle + _newSteeringToAdd;
        }
    }
}
