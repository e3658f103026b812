/*
 * At Start, multiplies the object's x scale by native ratio over screen ratio (0.75 / 1.5 halves
 * it) and shares the result statically.
 */
using UnityEngine;

public class GuiRatioFixer : MonoBehaviour
{
    public static Vector3 scale;
    public float m_NativeRatio = 0.75f; // your default ratio
    void Start()
    {
        float screenRatio = (float)Screen.width / (float)Screen.height;
        scale = transform.localScale;
        scale.x *= m_NativeRatio / screenRatio;
        transform.localScale = scale;

    }
}
