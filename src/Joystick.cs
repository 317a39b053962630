using UnityEngine;

/// <summary>
/// The on-screen stick. A finger that begins within radius of the stick's screen position steers it
/// while held; each axis is the finger's offset divided by radius, clamped to -1..1.
/// </summary>
public class Joystick : MonoBehaviour
{
    public float radius = 100f;
    public float AxisHoryzontal;
    public float AxisVertical;
    private int fingerId = -1;

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            Vector2 offset = touch.position - new Vector2(transform.position.x, transform.position.y);
            if (touch.phase == TouchPhase.Began && fingerId == -1 && offset.magnitude <= radius)
            {
                fingerId = touch.fingerId;
            }
            if (touch.fingerId != fingerId)
            {
                continue;
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                fingerId = -1;
                AxisHoryzontal = 0;
                AxisVertical = 0;
            }
            else
            {
                AxisHoryzontal = Mathf.Clamp(offset.x / radius, -1f, 1f);
                AxisVertical = Mathf.Clamp(offset.y / radius, -1f, 1f);
            }
        }
    }
}
