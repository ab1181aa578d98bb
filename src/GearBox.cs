/*
 * Flips a static gear between 1 for drive and -1 for reverse on each press and shows the matching
 * sprite; the static value outlives scene reloads, and Start shows it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GearBox : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private Sprite m_GeardDriveImage;
    [SerializeField]
    private Sprite m_GeardReverseImage;

    private Image m_Image;

    public static int s_Gear = 1;

    // Use this for initialization
    private void Start()
    {
        m_Image = GetComponent<Image>();
        SetSprite();
    }

    public void OnPointerDown(PointerEventData data)
    {
        s_Gear *= -1;
        SetSprite();
    }

    private void SetSprite()
    {
        m_Image.sprite = s_Gear == 1 ? m_GeardDriveImage : m_GeardReverseImage;
    }
}
