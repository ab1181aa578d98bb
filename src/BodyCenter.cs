/*
 * Sets the rigidbody's center of mass to a marker transform's local position once at start.
 */
using UnityEngine;

public class BodyCenter : MonoBehaviour
{
    [SerializeField]
    private Transform m_CenterOfMass;

    private Rigidbody m_Rigidbody;

    private void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.centerOfMass = m_CenterOfMass.localPosition;
    }
}
