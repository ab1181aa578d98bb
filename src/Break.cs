/*
 * Holds whether the brake button is pressed in a static flag that the car's physics step reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class Break : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public static bool s_Active = false;

    public void OnPointerDown(PointerEventData data)
    {
        s_Active = true;
    }

    public void OnPointerUp(PointerEventData data)
    {
        s_Active = false;
    }
}
