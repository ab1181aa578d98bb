/*
 * Drives a four-wheel car from static values set by the UI controls, turning steering, gas, gear
 * and brake into wheel angles and torques each physics step and publishing speed, RPM and fuel
 * fraction as statics for the gauges. Running out of fuel, touching a Ground trigger or reaching a
 * Checkpoint trigger brakes the car and ends input handling. At most one of the three events
 * fires, since each path needs and clears the going flag.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
    [SerializeField]
    private WheelCollider[] m_WheelColliders = new WheelCollider[4];

    private float m_CurrentSteeringAngle = 0;
    private float m_CurrentTorque = 0;
    private float m_CurrentBreakTorque = 0;

    private float m_MaxSteeringAngle = 45;
    private float m_MaxTorque = 3000;
    private float m_MaxBackwardSpeed = 5;
    private float m_MaxBreakTorque = 10000;

    [SerializeField]
    private float m_MaxFuelCapacity = 80;
    [SerializeField]
    private float m_MaxFuelPersecond = 2;
    private float m_CurrentFuelAmount = 80;

    private bool m_CarIsGoing = true;

    private Rigidbody m_Rigidbody;
    private AudioSource m_AudioSource;

    public static float s_Speed;
    public static int s_RPM;
    public static float s_Fuel;

    public static event System.Action NoFuel;
    public static event System.Action Crush;
    public static event System.Action Checkpoint;

    private void Awake()
    {
        s_Fuel = 1;
        s_RPM = 0;
        s_Speed = 0;
    }

    private void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.drag = 0.3f;

        m_AudioSource = GetComponent<AudioSource>();
    }

    private void FixedUpdate()
    {
        if (m_CarIsGoing)
        {
            GetInputSteering();
            GetInputAcceleration();
            SteerWheels();
            ApplyTorque();
            CalculateMetrics();
            DeductFuel();
        }
    }

    private void GetInputSteering()
    {
        // Steer amount lies between -1 and 1, so the front wheels turn at most 45 degrees; 0.5
        // gives 22.5.
        m_CurrentSteeringAngle = m_MaxSteeringAngle * SteeringWheel.s_SteerAmount;
    }

    private void GetInputAcceleration()
    {
        if (GearBox.s_Gear > 0)
        {
            m_CurrentTorque = m_MaxTorque * Gas.s_GasAmount;
        }
        else
        {
            // Speed is an unsigned magnitude, so in reverse the torque is cut at 5 whichever way
            // the car moves.
            m_CurrentTorque = s_Speed < m_MaxBackwardSpeed ? -m_MaxTorque * Gas.s_GasAmount : 0;
        }

        if (Break.s_Active)
        {
            m_CurrentBreakTorque = m_MaxBreakTorque;
        }
        else
        {
            m_CurrentBreakTorque = 0;
        }
    }

    private void SteerWheels()
    {
        m_WheelColliders[1].steerAngle = m_WheelColliders[0].steerAngle = m_CurrentSteeringAngle;
    }

    private void ApplyTorque()
    {
        m_WheelColliders[1].motorTorque = m_WheelColliders[0].motorTorque =
            m_WheelColliders[3].motorTorque = m_WheelColliders[2].motorTorque = m_CurrentTorque;

        // Brake torque goes 125% to each front wheel and 500% to each rear one: full brake 10000
        // gives 12500 and 50000.
        m_WheelColliders[1].brakeTorque = m_WheelColliders[0].brakeTorque = m_CurrentBreakTorque / 80f * 100f;
        m_WheelColliders[3].brakeTorque = m_WheelColliders[2].brakeTorque = m_CurrentBreakTorque / 20f * 100f;
    }

    private void CalculateMetrics()
    {
        s_Speed = m_Rigidbody.velocity.magnitude;
        // RPM eases toward seven times the absolute torque, aiming at 21000 at full gas, closing
        // only a deltaTime fraction of the gap each step.
        s_RPM = (int)Mathf.Lerp(s_RPM, Mathf.Abs(m_CurrentTorque * 7), Time.deltaTime);
    }

    private void DeductFuel()
    {
        if (s_Fuel > 0)
        {
            // At full RPM 2 units per second empty the default 80-unit tank in 40 seconds; engine
            // pitch rises from 1 to 2 over the same range.
            m_CurrentFuelAmount -= m_MaxFuelPersecond * Mathf.Clamp01(s_RPM / 21000f) * Time.deltaTime;
            m_AudioSource.pitch = Mathf.Lerp(1, 2, s_RPM / 21000f);
            s_Fuel = m_CurrentFuelAmount / m_MaxFuelCapacity;
        }
        else
        {
            m_CarIsGoing = false;

            StopTheCar();

            if (NoFuel != null)
            {
                NoFuel();
            }
        }
    }

    /// <summary>
    /// Brakes fully once and mutes the engine; with the step chain halted, the wheels keep these
    /// values.
    /// </summary>
    private void StopTheCar()
    {
        m_CurrentBreakTorque = m_MaxBreakTorque;
        m_AudioSource.volume = 0;
        ApplyTorque();
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Ground" && m_CarIsGoing)
        {
            m_CarIsGoing = false;

            StopTheCar();

            if (Crush != null)
            {
                Crush();
            }
        }

        // The m_CarIsGoing check keeps Checkpoint from firing after a crash or running out of fuel.
        if (col.gameObject.tag == "Checkpoint" && m_CarIsGoing)
        {
            m_CarIsGoing = false;

            StopTheCar();

            if (Checkpoint != null)
            {
                Checkpoint();
            }
        }
    }
}
