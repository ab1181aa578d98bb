using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{

    [SerializeField]
    private Text m_TextField;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Shows a whole-number frame rate from the smoothed frame time, to steady the number. While
        // paused that time is zero, so the last reading stays.
        if (Time.smoothDeltaTime > 0)
        {
            m_TextField.text = ((int)(1f / Time.smoothDeltaTime)).ToString();
        }

        
    }
}
