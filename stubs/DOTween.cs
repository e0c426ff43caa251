// Stand-in for DOTween (DG.Tweening): a small working replacement with the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public enum Ease { Linear, InQuad, OutQuad, InBack, OutBack, OutElastic }

public enum RotateMode { Fast, FastBeyond360 }

public class Tween
{
    internal static List<Tween> running = new();
    internal object target;
    internal bool unscaled, done;
    internal float duration, delay;
    float elapsed;
    Ease ease = Ease.OutQuad;
    // Reads the start values after the delay; gives the setter of the eased progress.
    Func<Action<float>> begin;
    Action<float> apply;
    Action onComplete;

    internal Tween(object target, float duration, Func<Action<float>> begin)
    {
        (this.target, this.duration, this.begin) = (target, duration, begin);
        running.Add(this);
    }

    public Tween SetEase(Ease ease) { this.ease = ease; return this; }

    public Tween SetDelay(float delay) { this.delay = delay; return this; }

    /// <summary>
    /// autoKill is ignored in this stub and every tween is dropped once done; in DOTween,
    /// SetAutoKill(false) keeps a finished tween for reuse.
    /// </summary>
    public Tween SetAutoKill(bool autoKill) => this;

    public Tween OnComplete(Action action) { onComplete = action; return this; }

    public bool IsPlaying() => !done;

    public void Kill() => done = true;

    bool Advance(float dt)
    {
        elapsed += dt;
        if (elapsed < delay) return false;
        apply ??= begin();
        var t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
        const float s = 1.70158f;
        apply(ease switch
        {
            Ease.Linear => t,
            Ease.InQuad => t * t,
            Ease.InBack => t * t * ((s + 1) * t - s),
            Ease.OutBack => (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1,
            Ease.OutElastic => t == 0 || t == 1 ? t : MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * 2 * MathF.PI / 3) + 1,
            _ => t * (2 - t),
        });
        return t >= 1;
    }

    internal static void Step(float scaled, float unscaled)
    {
        foreach (var t in running.ToArray())
        {
            if (!t.done && t.Advance(t.unscaled ? unscaled : scaled))
            {
                t.done = true;
                t.onComplete?.Invoke();
            }
        }
        running.RemoveAll(t => t.done);
    }
}

public class Sequence : Tween
{
    internal Sequence() : base(null, 0, () => p => { }) { }

    // An appended tween waits for the ones before it; the sequence is stepped after them.
    public Sequence Append(Tween tween)
    {
        tween.delay += duration;
        duration = tween.delay + tween.duration;
        running.Remove(this);
        running.Add(this);
        return this;
    }
}

public static class DOTween
{
    public static Sequence Sequence() => new Sequence();
}

public static class DOVirtual
{
    public static Tween Float(float from, float to, float duration, Action<float> onUpdate) =>
        new Tween(null, duration, () => p => onUpdate(from + (to - from) * p));

    public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = true) =>
        new Tween(null, delay, () => p => { if (p >= 1) callback(); }) { unscaled = ignoreTimeScale };
}

public static class ShortcutExtensions
{
    public static void DOKill(this UnityEngine.Object target) => Tween.running.ForEach(t => t.done |= t.target == target);

    static Tween To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end) =>
        new Tween(target, duration, () =>
        {
            var start = get();
            return p => set(Vector3.LerpUnclamped(start, end, p));
        });

    public static Tween DOMove(this Transform t, Vector3 end, float duration) =>
        To(t, duration, () => t.position, v => t.position = v, end);

    public static Tween DOLocalMoveY(this Transform t, float end, float duration) =>
        To(t, duration, () => new(0, t.localPosition.y, 0), v => t.localPosition = t.localPosition with { y = v.y }, new(0, end, 0));

    public static Tween DOScale(this Transform t, float end, float duration) =>
        To(t, duration, () => t.localScale, v => t.localScale = v, Vector3.one * end);

    /// <summary>
    /// Rotates in local space here, like DOLocalRotate, whereas DOTween's DORotate sets the world
    /// rotation.
    /// </summary>
    public static Tween DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
        t.DOLocalRotate(end, duration, mode);

    // Either mode turns the whole amount.
    public static Tween DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
        To(t, duration, () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v), end);

    public static Tween DOLocalJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration) =>
        new Tween(t, duration, () =>
        {
            var start = t.localPosition;
            return p => t.localPosition = Vector3.LerpUnclamped(start, end, p) + Vector3.up * (4 * jumpPower * (p * numJumps % 1) * (1 - p * numJumps % 1));
        });

    // A new random offset each frame, fading to nothing.
    public static Tween DOShakePosition(this Transform t, float duration, float strength, int vibrato) =>
        Shake(t, duration, new Vector3(strength, strength, 0), () => t.localPosition, v => t.localPosition = v);

    /// <summary>
    /// vibrato is ignored by both shakes in this stub; in DOTween it sets how much the shake
    /// vibrates.
    /// </summary>
    public static Tween DOShakeRotation(this Transform t, float duration, float strength, int vibrato) =>
        Shake(t, duration, new Vector3(0, 0, strength), () => t.localRotation.eulerAngles, v => t.localRotation = Quaternion.Euler(v));

    static Tween Shake(Transform t, float duration, Vector3 strength, Func<Vector3> get, Action<Vector3> set) =>
        new Tween(t, duration, () =>
        {
            var start = get();
            return p => set(start + Vector3.Scale(strength, new Vector3(Shift(), Shift(), Shift())) * (1 - p));
        }).SetEase(Ease.Linear);

    static float Shift() => UnityEngine.Random.Range(-1f, 1f);

    public static Tween DOFade(this SpriteRenderer sr, float end, float duration) =>
        To(sr, duration, () => new(sr.color.a, 0, 0), v => sr.color = sr.color with { a = v.x }, new(end, 0, 0));
}
