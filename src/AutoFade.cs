/*
 * Fades the whole screen out to a colour and back by drawing a quad with immediate-mode GL after
 * each frame, through a lazily created instance that persists across scene loads. StartFade does
 * nothing while a fade runs. Otherwise it stores both callbacks and starts the coroutine. The
 * coroutine invokes the first callback at full cover and the second once the quad is clear again.
 */
using System.Collections;
using UnityEngine;

public class AutoFade : MonoBehaviour
{
    private static AutoFade m_Instance = null;
    public Material mat;

    private Mesh mesh;
    VoidCallback m_fadeInEndCb;
    VoidCallback m_fadeOutEndCb;

    private bool m_Fading;
    static AutoFade Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // AddComponent runs Awake at once, which registers this object as the instance,
                // keeps it across loads and builds the material.
                m_Instance = new GameObject("AutoFade").AddComponent<AutoFade>();
            }

            return m_Instance;
        }
    }

    public static bool Fading
    {
        get { return Instance.m_Fading; }
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
        m_Instance = this;
        mat = new Material(Shader.Find("UI/Default"));
    }
    void DrawQuad(Color aColor, float aAlpha)
    {
        if (!mat)
        {
            Debug.LogError("Please Assign a material on the inspector");
            return;
        }

        GL.PushMatrix();
        mat.SetPass(0);
        // LoadOrtho maps the screen to 0..1 on both axes, so the four vertices below cover it
        // exactly.
        GL.LoadOrtho();

        GL.Begin(GL.QUADS);
        GL.Color(new Vector4(aColor.r, aColor.g, aColor.b, aAlpha));
        GL.Vertex3(0, 0, -1);
        GL.Vertex3(0, 1, -1);
        GL.Vertex3(1, 1, -1);
        GL.Vertex3(1, 0, -1);

        GL.End();
        GL.PopMatrix();
    }

    IEnumerator Fade(float aFadeOutTime, float aFadeInTime, Color aColor)
    {
        float t = 0.0f;
        while (t < 1.0f)
        {
            // Drawing after WaitForEndOfFrame puts the quad over the finished frame.
            yield return new WaitForEndOfFrame();
            // With aFadeOutTime 0.5 and a frame delta of about 0.0167, t rises by about 0.033 per
            // frame and reaches 1 after about 30 frames. Clamp01 stops it overshooting.
            t = Mathf.Clamp01(t + Time.deltaTime / aFadeOutTime);
            DrawQuad(aColor, t);
        }

        if(m_fadeInEndCb!=null)
            m_fadeInEndCb();

        while (t > 0.0f)
        {
            yield return new WaitForEndOfFrame();
            t = Mathf.Clamp01(t - Time.deltaTime / aFadeInTime);
            DrawQuad(aColor, t);
        }
        // Cleared before the callback runs, so the callback can start another fade without
        // StartFade rejecting it.
        m_Fading = false;

        if(m_fadeOutEndCb!=null)
            m_fadeOutEndCb();
    }
    void Fade(float aFadeOutTime, float aFadeInTime, Color aColor, VoidCallback fadeInEndCb, VoidCallback fadeOutEndCb)
    {
        // Callbacks live in fields that the coroutine reads. The Fading check in StartFade keeps a
        // running fade's callbacks from being replaced.
        m_fadeInEndCb = fadeInEndCb;
        m_fadeOutEndCb = fadeOutEndCb;

        m_Fading = true;

        StartCoroutine(Fade(aFadeOutTime, aFadeInTime, aColor));
    }

    public static void StartFade(float aFadeOutTime, float aFadeInTime, Color aColor, VoidCallback fadeInEndCb, VoidCallback fadeOutEndCb)
    {
        if (Fading)
        {
            return;
        }

        Instance.Fade(aFadeOutTime, aFadeInTime, aColor, fadeInEndCb, fadeOutEndCb);
    }
}
