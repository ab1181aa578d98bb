/*
 * Smoothly follows one point while looking at another each physics step, and lifts itself to stay
 * at least two units above whatever lies below.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{
    [SerializeField]
    private Transform m_FollowPoint;
    [SerializeField]
    private Transform m_LookAtPoint;

    private Transform m_Transform;
    private RaycastHit m_CastHitInfo;

    private Vector3 m_CurrentVelocity = Vector3.zero;

    private void Start()
    {
        m_Transform = transform;
    }

    private void FixedUpdate()
    {
        var _newPosition = Vector3.SmoothDamp(m_Transform.position, m_FollowPoint.position, ref m_CurrentVelocity, 0.1f);
        Physics.Raycast(_newPosition, Vector3.down, out m_CastHitInfo);
        if (m_CastHitInfo.distance < 2)
        {
            // Ground 1.5 units below raises the camera by 0.5.
            _newPosition.y += (2 - m_CastHitInfo.distance);
        }
        
        m_Transform.position = _newPosition;
        m_Transform.LookAt(m_LookAtPoint.position);
    }
}
