/*
 * Uses the same out-then-in timing and callback order as the GL fader, but sets the alpha of an
 * assigned NGUI sprite. It runs as an ordinary per-object component rather than a shared instance.
 */
using System.Collections;
using UnityEngine;
public class AutoFadeUi : MonoBehaviour
{
    public UISprite _fadeSp;
    VoidCallback m_fadeInEndCb;
    VoidCallback m_fadeOutEndCb;

    private bool m_Fading;

    public bool Fading
    {
        get { return m_Fading; }
    }

    void Awake()
    {

    }
    void DrawQuad(Color aColor, float aAlpha)
    {
        // Only alpha changes and the sprite keeps its own colour, so aColor has no visible effect
        // here.
        _fadeSp.alpha = aAlpha;
    }

    IEnumerator Fade(float aFadeOutTime, float aFadeInTime, Color aColor)
    {
        float t = 0.0f;
        while (t < 1.0f)
        {
            yield return new WaitForEndOfFrame();
            // Time.deltaTime divided by the duration gives the alpha step for each frame. Clamp01
            // holds t within 0..1.
            t = Mathf.Clamp01(t + Time.deltaTime / aFadeOutTime);
            DrawQuad(aColor, t);
        }

        if (m_fadeInEndCb != null)
            m_fadeInEndCb();

        while (t > 0.0f)
        {
            yield return new WaitForEndOfFrame();
            t = Mathf.Clamp01(t - Time.deltaTime / aFadeInTime);
            DrawQuad(aColor, t);
        }
        // Cleared before the callback so the callback can chain another fade.
        m_Fading = false;

        if (m_fadeOutEndCb != null)
            m_fadeOutEndCb();
    }
    void Fade(float aFadeOutTime, float aFadeInTime, Color aColor, VoidCallback fadeInEndCb, VoidCallback fadeOutEndCb)
    {
        m_fadeInEndCb = fadeInEndCb;
        m_fadeOutEndCb = fadeOutEndCb;

        m_Fading = true;

        StartCoroutine(Fade(aFadeOutTime, aFadeInTime, aColor));
    }

     public void StartFade(float aFadeOutTime, float aFadeInTime, VoidCallback fadeInEndCb, VoidCallback fadeOutEndCb)
    {
        if (Fading)
        {
            return;
        }

        // Always fades through black. A call made while a fade runs is ignored, along with its
        // callbacks.
        Fade(aFadeOutTime, aFadeInTime, Color.black, fadeInEndCb, fadeOutEndCb);
    }
}
