// Stand-in for the LeanTween tweening library, written from its callers here: delayed calls and
// tweens of local position, anchored position, alpha, scale and a value callback over the engine's
// simulated time, with easing and delay; a tween or delayed call tied to a destroyed object is
// dropped. Engine.Step advances it once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only three of LeanTween's easing types are defined in this stub; the library has many more.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInOutCubic,
}

public class LTDescr
{
    internal GameObject owner;
    internal bool hasOwner;
    internal float delay;
    internal float duration;
    internal float startedAt;
    internal bool begun;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Func<float> from;
    internal Action<float, float> apply;
    internal float startValue;
    internal float endValue;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType in_ease)
    {
        ease = in_ease;
        return this;
    }

    public LTDescr setDelay(float in_delay)
    {
        delay = in_delay;
        return this;
    }

    internal float Eased(float in_t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutQuad: return in_t * (2f - in_t);
            case LeanTweenType.easeInOutCubic: return in_t < 0.5f ? 4f * in_t * in_t * in_t : 1f - (float)Math.Pow(-2f * in_t + 2f, 3) / 2f;
            default: return in_t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> TWEENS = new List<LTDescr>();

    static LTDescr Add(GameObject in_owner, float in_time, Func<float> in_from, float in_to, Action<float, float> in_apply, Action in_onComplete = null)
    {
        LTDescr tween = new LTDescr
        {
            owner = in_owner,
            hasOwner = !ReferenceEquals(in_owner, null),
            duration = in_time,
            startedAt = Time.time,
            from = in_from,
            endValue = in_to,
            apply = in_apply,
            onComplete = in_onComplete,
        };
        TWEENS.Add(tween);
        return tween;
    }

    public static LTDescr delayedCall(float in_delay, Action in_callback)
    {
        return Add(null, in_delay, null, 0f, null, in_callback);
    }

    public static LTDescr delayedCall(GameObject in_owner, float in_delay, Action in_callback)
    {
        return Add(in_owner, in_delay, null, 0f, null, in_callback);
    }

    public static LTDescr moveLocalY(GameObject in_object, float in_to, float in_time)
    {
        Transform t = in_object.transform;
        return Add(in_object, in_time, () => t.localPosition.y, in_to, (value, ratio) =>
            t.localPosition = new Vector3(t.localPosition.x, value, t.localPosition.z));
    }

    public static LTDescr moveY(RectTransform in_transform, float in_to, float in_time)
    {
        return Add(in_transform.gameObject, in_time, () => in_transform.anchoredPosition.y, in_to, (value, ratio) =>
            in_transform.anchoredPosition = new Vector2(in_transform.anchoredPosition.x, value));
    }

    public static LTDescr move(RectTransform in_transform, Vector3 in_to, float in_time)
    {
        Vector2 start = Vector2.zero;
        // Only x and y of in_to are used in this stub; LeanTween's move for a RectTransform tweens
        // anchoredPosition3D, z included.
        return Add(in_transform.gameObject, in_time, () => { start = in_transform.anchoredPosition; return 0f; }, 1f, (value, ratio) =>
            in_transform.anchoredPosition = new Vector2(start.x + (in_to.x - start.x) * value, start.y + (in_to.y - start.y) * value));
    }

    /// <summary>Fades the colour of every graphic on the object.</summary>
    public static LTDescr alpha(RectTransform in_transform, float in_to, float in_time)
    {
        Graphic first = in_transform.GetComponent<Graphic>();
        return Add(in_transform.gameObject, in_time, () => first != null ? first.color.a : 1f, in_to, (value, ratio) =>
        {
            foreach (Graphic graphic in in_transform.gameObject.GetComponents<Graphic>())
            {
                Color c = graphic.color;
                graphic.color = new Color(c.r, c.g, c.b, value);
            }
        });
    }

    public static LTDescr alphaText(RectTransform in_transform, float in_to, float in_time)
    {
        Text text = in_transform.GetComponent<Text>();
        return Add(in_transform.gameObject, in_time, () => text.color.a, in_to, (value, ratio) =>
            text.color = new Color(text.color.r, text.color.g, text.color.b, value));
    }

    public static LTDescr scale(GameObject in_object, Vector3 in_to, float in_time)
    {
        Transform t = in_object.transform;
        Vector3 start = Vector3.one;
        return Add(in_object, in_time, () => { start = t.localScale; return 0f; }, 1f, (value, ratio) =>
            t.localScale = start + (in_to - start) * value);
    }

    public static LTDescr value(GameObject in_owner, Action<float, float> in_callback, float in_from, float in_to, float in_time)
    {
        return Add(in_owner, in_time, () => in_from, in_to, in_callback);
    }

    public static void cancel(GameObject in_owner)
    {
        TWEENS.RemoveAll(tween => ReferenceEquals(tween.owner, in_owner));
    }

    /// <summary>Not LeanTween's: advances every tween to the engine's current time.</summary>
    public static void Step()
    {
        foreach (LTDescr tween in TWEENS.ToArray())
        {
            if (!TWEENS.Contains(tween))
            {
                continue;
            }
            if (tween.hasOwner && !tween.owner)
            {
                TWEENS.Remove(tween);
                continue;
            }
            float elapsed = Time.time - tween.startedAt - tween.delay;
            if (elapsed < 0f)
            {
                continue;
            }
            if (tween.apply != null && !tween.begun)
            {
                tween.begun = true;
                tween.startValue = tween.from();
            }
            float t = tween.duration <= 0f ? 1f : Mathf.Clamp01(elapsed / tween.duration);
            bool finished = t >= 1f;
            if (finished)
            {
                TWEENS.Remove(tween);
            }
            if (tween.apply != null)
            {
                float eased = tween.Eased(t);
                Engine.Guard(() => tween.apply(tween.startValue + (tween.endValue - tween.startValue) * eased, t));
            }
            if (finished && tween.onComplete != null)
            {
                Engine.Guard(tween.onComplete);
            }
        }
    }
}
