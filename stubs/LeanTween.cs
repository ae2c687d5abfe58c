// Stand-in for the LeanTween tweening library: move (a RectTransform's anchoredPosition) and scale (a
// GameObject's localScale) with the two eases the game uses, run frame by frame on scaled time by a
// hidden runner object, as the library does. Written from the game's calls, not the library's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutBack, easeInOutBack }

public class LTDescr
{
    internal UnityEngine.Object target;
    internal Action<Vector3> apply;
    internal Vector3 from, to;
    internal float duration, passed;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    internal float Eased(float t)
    {
        const float back = 1.70158f, inOut = back * 1.525f;
        switch (ease)
        {
            case LeanTweenType.easeOutBack:
                return 1f + (back + 1f) * (t - 1f) * (t - 1f) * (t - 1f) + back * (t - 1f) * (t - 1f);
            case LeanTweenType.easeInOutBack:
                return t < 0.5f
                    ? 2f * t * 2f * t * ((inOut + 1f) * 2f * t - inOut) / 2f
                    : ((2f * t - 2f) * (2f * t - 2f) * ((inOut + 1f) * (2f * t - 2f) + inOut) + 2f) / 2f;
            default:
                return t;
        }
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(rectTransform, rectTransform.anchoredPosition, to, time, v => rectTransform.anchoredPosition = v);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, gameObject.transform.localScale, to, time, v => gameObject.transform.localScale = v);
    }

    static LTDescr Add(UnityEngine.Object target, Vector3 from, Vector3 to, float time, Action<Vector3> apply)
    {
        // Unlike the library, which marks its runner DontDestroyOnLoad, this runner is a plain
        // object; once it is gone, the next tween drops every earlier one before a new runner
        // starts.
        if (!runner)
        {
            tweens.Clear();
            runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        }
        var tween = new LTDescr { target = target, from = from, to = to, duration = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            tween.passed += Time.deltaTime;
            float t = tween.duration > 0f ? Mathf.Clamp(tween.passed / tween.duration, 0f, 1f) : 1f;
            if (tween.target)
            {
                tween.apply(tween.from + (tween.to - tween.from) * tween.Eased(t));
            }
            if (t >= 1f || !tween.target)
            {
                tweens.Remove(tween);
            }
        }
    }
}
