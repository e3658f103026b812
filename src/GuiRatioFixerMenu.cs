/*
 * At Start, computes the same ratio-corrected scale into the static field, but sets the object's
 * own scale to zero, which hides it.
 */
using UnityEngine;

public class GuiRatioFixerMenu : MonoBehaviour
{
    public static Vector3 scale;
    public float m_NativeRatio = 0.75f; // your default ratio
    void Start()
    {
        float screenRatio = (float)Screen.width / (float)Screen.height;
        scale = transform.localScale;
        scale.x *= m_NativeRatio / screenRatio;
        transform.localScale = Vector3.zero;
    }
}
