// Stand-in for DOTween (DG.Tweening): the shortcuts and settings the game calls, written from those
// calls. The engine stand-in advances every tween once a frame; a finished tween fires OnComplete,
// then OnKill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public enum Ease { Linear, InQuad, OutQuad, InBack, OutBack, InOutSine }

    public enum LoopType { Restart, Yoyo }

    public class Tween {
        internal object target;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 start, end;
        // Value at eased time t between start and end; a shake replaces it.
        internal Func<float, Vector3> value;
        float duration, elapsed;
        Ease ease = Ease.OutQuad;
        AnimationCurve curve;
        int loops = 1;
        LoopType loopType;
        bool relative, started, paused;
        Action onUpdate, onComplete, onKill;

        internal Tween(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 end) {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            value = t => Vector3.LerpUnclamped(start, this.end, t);
            DOTween.tweens.Add(this);
        }

        public Tween SetEase(Ease ease) { this.ease = ease; curve = null; return this; }
        public Tween SetEase(AnimationCurve curve) { this.curve = curve; return this; }
        public Tween SetRelative() { relative = true; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tween OnUpdate(Action action) { onUpdate = action; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }
        public Tween OnKill(Action action) { onKill = action; return this; }
        public void Pause() { paused = true; }
        public void Play() { paused = false; }

        // Back to the start value, paused.
        public void Rewind() {
            elapsed = 0;
            if (started) setter(start);
            paused = true;
        }

        public void Kill(bool complete = false) {
            if (!DOTween.tweens.Remove(this)) return;
            if (complete) {
                StartUp();
                Apply(1);
                if (onComplete != null) onComplete();
            }
            if (onKill != null) onKill();
        }

        void StartUp() {
            if (started) return;
            started = true;
            start = getter();
            if (relative) end = start + end;
        }

        internal void Update(float deltaTime) {
            if (paused) return;
            StartUp();
            elapsed += deltaTime;
            if (duration <= 0 || loops >= 0 && elapsed >= duration * Math.Max(loops, 1)) {
                Kill(true);
                return;
            }
            int loop = (int)(elapsed / duration);
            float t = elapsed / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            Apply(t);
        }

        void Apply(float t) {
            setter(value(Eased(t)));
            if (onUpdate != null) onUpdate();
        }

        float Eased(float t) {
            if (curve != null) return curve.Evaluate(t);
            const float s = 1.70158f;
            switch (ease) {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: return (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1;
                case Ease.InOutSine: return (1 - Mathf.Cos(Mathf.PI * t)) / 2;
                default: return t;
            }
        }
    }

    public static class DOTween {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static void Update(float deltaTime) {
            foreach (Tween tween in tweens.ToArray()) {
                if (tweens.Contains(tween)) tween.Update(deltaTime);
            }
        }
    }

    public static class ShortcutExtensions {
        public static Tween DOScale(this Transform target, float endValue, float duration) {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) {
            return new Tween(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration) {
            return new Tween(target, duration, () => new Vector3(0, target.localPosition.y, 0),
                v => target.localPosition = new Vector3(target.localPosition.x, v.y, target.localPosition.z), new Vector3(0, endValue, 0));
        }

        public static Tween DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) {
            return new Tween(target, duration, () => target.sizeDelta, v => target.sizeDelta = v, endValue);
        }

        // Circles around the start position vibrato times a second, shrinking to nothing at the end.
        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato) {
            Tween tween = new Tween(target, duration, () => target.position, v => target.position = v, Vector3.zero).SetEase(Ease.Linear);
            tween.value = t => {
                float angle = 2 * Mathf.PI * vibrato * duration * t;
                return tween.start + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * strength * (1 - t);
            };
            return tween;
        }

        // Kills every tween on the target, completing them first when asked.
        public static int DOKill(this Component target, bool complete = false) {
            List<Tween> killed = DOTween.tweens.FindAll(t => ReferenceEquals(t.target, target));
            foreach (Tween tween in killed) tween.Kill(complete);
            return killed.Count;
        }
    }
}
