using UnityEngine;

/// <summary>
/// Fades a sprite from startAlpha toward transparent by velocityAlpha each frame, restarting
/// whenever the object is re-enabled.
/// </summary>
public class FadeFootPrint : MonoBehaviour
{
    public SpriteRenderer sprite;
    public byte startAlpha;
    public byte velocityAlpha;
    byte alpha;

    bool onAlpha;

    public bool vomiting;
    public Color32 colorSprite;

   
    void OnEnable()
    {
        if(vomiting)
        {
            RandomizeSize();
        }
        alpha = startAlpha;
        onAlpha = true;
    }

    void RandomizeSize()
    {
        // The integer overload of Random.Range excludes the max, so the uniform scale is 2 to 7.
        var randomScaleValue = Random.Range(2, 8);
        transform.localScale = new Vector3(randomScaleValue, randomScaleValue, randomScaleValue);
    }

    void LateUpdate()
    {
        if(onAlpha)
        {
            // alpha is a byte, so a step larger than the remaining value stops at zero instead of
            // wrapping around to near 255.
            alpha = (byte)Mathf.Max(alpha - velocityAlpha, 0);
            sprite.color = new Color32(colorSprite.r, colorSprite.g, colorSprite.b, alpha);
            if (alpha < 5)
            {
                onAlpha = false;
            }
        }
    }
}
