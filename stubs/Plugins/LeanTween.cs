// Stand-in for the LeanTween tween library (LeanTween, LTDescr, LeanTweenType): every tween applies
// its end value once its delay (scaled time) is over, with no animation in between. The LeanTween
// component on a hidden object, created on first use, is the driver whose Update applies due tweens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    easeInQuad, easeOutQuad, easeInOutQuad, easeOutCubic, easeOutQuart, easeInSine, easeInOutSine,
    easeOutBack, easeInOutBack, pingPong
}

public class LTDescr
{
    static int lastId;
    internal UnityEngine.Object target;
    internal Action<Vector3> apply;
    internal Vector3 to;
    internal float start, delay;

    public int uniqueId { get; private set; }

    internal LTDescr(UnityEngine.Object target, Vector3 to, Action<Vector3> apply)
    {
        this.target = target;
        this.to = to;
        this.apply = apply;
        start = Time.time;
        uniqueId = ++lastId;
    }

    public LTDescr setFrom(Vector3 from)
    {
        if (target != null) apply(from);
        return this;
    }

    public LTDescr setFrom(float from) { return setFrom(new Vector3(from, 0f, 0f)); }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    // Easing, repeats, loops and frame rate shape the animation only; the end value is applied once.
    public LTDescr setEase(LeanTweenType easeType) { return this; }
    public LTDescr setRepeat(int repeat) { return this; }
    public LTDescr setLoopPingPong() { return this; }
    public LTDescr setLoopClamp() { return this; }
    public LTDescr setFrameRate(float frameRate) { return this; }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween driver;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(UnityEngine.Object target, Vector3 to, Action<Vector3> apply)
    {
        if (driver == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            driver = go.AddComponent<LeanTween>();
        }
        LTDescr d = new LTDescr(target, to, apply);
        tweens.Add(d);
        return d;
    }

    void Update()
    {
        for (int i = 0; i < tweens.Count; i++)
        {
            LTDescr d = tweens[i];
            if (Time.time < d.start + d.delay) continue;
            tweens.RemoveAt(i--);
            if (d.target != null) d.apply(d.to);
        }
    }

    // Drops the pending tweens on the object (or its components), or only the one with that id.
    public static void cancel(GameObject gameObject, int uniqueId = -1)
    {
        tweens.RemoveAll(d => (d.target == gameObject || (d.target is Component c && c != null && c.gameObject == gameObject))
            && (uniqueId < 0 || d.uniqueId == uniqueId));
    }

    /// <summary>
    /// The time argument is dropped in every tween here: the end value lands at the first Update
    /// after the delay, where LeanTween reaches it only after time seconds.
    /// </summary>
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans, to, v => rectTrans.anchoredPosition3D = v);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, to, v => gameObject.transform.position = v);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, to, v => gameObject.transform.localPosition = v);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, new Vector3(to, 0f, 0f), v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z));
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans, to, v => rectTrans.localScale = v);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, to, v => gameObject.transform.localScale = v);
    }

    public static LTDescr size(RectTransform rectTrans, Vector2 to, float time)
    {
        return Add(rectTrans, to, v => rectTrans.sizeDelta = new Vector2(v.x, v.y));
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans, new Vector3(to, 0f, 0f), v => SetAlpha(rectTrans.gameObject, v.x));
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return Add(gameObject, new Vector3(to, 0f, 0f), v => SetAlpha(gameObject, v.x));
    }

    static void SetAlpha(GameObject go, float a)
    {
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group != null)
        {
            group.alpha = a;
            return;
        }
        foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true))
        {
            Color c = g.color;
            c.a = a;
            g.color = c;
        }
    }

    public static LTDescr textAlpha(RectTransform rectTransform, float to, float time)
    {
        return Add(rectTransform, new Vector3(to, 0f, 0f), v =>
        {
            foreach (Text t in rectTransform.GetComponentsInChildren<Text>(true))
            {
                Color c = t.color;
                c.a = v.x;
                t.color = c;
            }
        });
    }

    // Rotations add the angle (x of the value) to the rotation the target had when the tween began.
    public static LTDescr rotateAround(RectTransform rectTrans, Vector3 axis, float add, float time)
    {
        return RotateWorld(rectTrans, rectTrans.transform, axis, add);
    }

    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        return RotateWorld(gameObject, gameObject.transform, axis, add);
    }

    static LTDescr RotateWorld(UnityEngine.Object target, Transform t, Vector3 axis, float add)
    {
        Quaternion origin = t.rotation;
        return Add(target, new Vector3(add, 0f, 0f), v => t.rotation = Quaternion.AngleAxis(v.x, axis) * origin);
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Transform t = gameObject.transform;
        Quaternion origin = t.localRotation;
        return Add(gameObject, new Vector3(add, 0f, 0f), v => t.localRotation = origin * Quaternion.AngleAxis(v.x, axis));
    }

    /// <summary>
    /// Adds the angle to the local rotation the object had when the tween began, where LeanTween's
    /// rotateY turns the object to that Y angle.
    /// </summary>
    public static LTDescr rotateY(GameObject gameObject, float to, float time)
    {
        return rotateAroundLocal(gameObject, Vector3.up, to, time);
    }

    // Sprite frames: the last frame is shown.
    public static LTDescr play(RectTransform rectTransform, Sprite[] sprites)
    {
        return Add(rectTransform, Vector3.zero, v =>
        {
            Image image = rectTransform.GetComponent<Image>();
            if (image != null && sprites != null && sprites.Length > 0) image.sprite = sprites[sprites.Length - 1];
        });
    }
}
