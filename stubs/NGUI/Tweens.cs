// Stand-in for NGUI (outside code, not rebuilt): the tweens, which really tween on Update over their duration
// and call their finished callbacks, EventDelegate, and the widgets the game sets (UILabel, UI2DSprite).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    public readonly Callback callback;
    public bool oneShot;
    public EventDelegate(Callback call) { callback = call; }
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToList())
        {
            if (d.oneShot) list.Remove(d);
            d.callback?.Invoke();
        }
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public static UITweener current;
    private float factor;
    private float direction = 1f;
    private float starttime = -1f;

    public float tweenFactor { get { return factor; } }
    public Transform cachedTransform { get { return transform; } }

    [System.Obsolete("Use PlayForward() instead")]
    public void Play() { Play(true); }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }
    /// <summary>
    /// NGUI's Play also runs one Update at once and restarts the delay only for a disabled tween;
    /// this stub always restarts the delay and first steps on the next frame.
    /// </summary>
    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        starttime = -1f;
        enabled = true;
    }
    public void ResetToBeginning()
    {
        starttime = -1f;
        factor = direction < 0f ? 1f : 0f;
        Sample(factor, false);
    }
    public void SetOnFinished(EventDelegate.Callback del) { onFinished.Clear(); onFinished.Add(new EventDelegate(del)); }

    protected virtual void Start() { Update(); }

    private void Update()
    {
        if (starttime < 0f) starttime = Time.time + delay;
        if (Time.time < starttime) return;
        // This stub always steps by Time.deltaTime, so a tween stalls while Time.timeScale is 0;
        // NGUI's tweens by default (ignoreTimeScale) use unscaled time and keep running.
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        factor += step * direction;
        bool finished = false;
        if (style == Style.Loop) { if (factor > 1f) factor -= Mathf.Floor(factor); }
        else if (style == Style.PingPong)
        {
            if (factor > 1f) { factor = 1f - (factor - 1f); direction = -direction; }
            else if (factor < 0f) { factor = -factor; direction = -direction; }
        }
        else if (factor >= 1f || factor <= 0f) { factor = Mathf.Clamp01(factor); finished = true; }
        Sample(factor, finished);
        if (finished)
        {
            enabled = false;
            UITweener before = current;
            current = this;
            EventDelegate.Execute(onFinished);
            current = before;
        }
    }

    public void Sample(float f, bool isFinished) { OnUpdate(f, isFinished); }
    protected abstract void OnUpdate(float f, bool isFinished);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;
    public Vector3 value
    {
        set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
    }
    protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public Quaternion value { set { transform.localRotation = value; } }
    protected override void OnUpdate(float f, bool isFinished)
    {
        value = Quaternion.Euler(new Vector3(Mathf.LerpUnclamped(from.x, to.x, f), Mathf.LerpUnclamped(from.y, to.y, f), Mathf.LerpUnclamped(from.z, to.z, f)));
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { set { transform.localScale = value; } }
    protected override void OnUpdate(float f, bool isFinished) { value = from * (1f - f) + to * f; }
}

/// <summary>Tweens the alpha of whatever the object shows: a widget, a sprite, a uGUI graphic or a material.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    public float value
    {
        set
        {
            UIWidget w = GetComponent<UIWidget>(); if (w != null) { w.alpha = value; return; }
            SpriteRenderer s = GetComponent<SpriteRenderer>(); if (s != null) { Color c = s.color; c.a = value; s.color = c; return; }
            UnityEngine.UI.Graphic g = GetComponent<UnityEngine.UI.Graphic>(); if (g != null) { Color c = g.color; c.a = value; g.color = c; return; }
            Renderer r = GetComponent<Renderer>(); if (r != null) { Color c = r.material.color; c.a = value; r.material.color = c; }
        }
    }
    protected override void OnUpdate(float f, bool isFinished) { value = Mathf.LerpUnclamped(from, to, f); }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { color.a = value; } }
    public Transform cachedTransform { get { return transform; } }
    public GameObject cachedGameObject { get { return gameObject; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically }
    public Flip flip = Flip.Nothing;
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}
