// Stand-in for DOTween (DG.Tweening, Demigiant): a small working tween engine written from the game's calls.
// Tweens play on creation and are advanced every frame by a hidden driver behaviour (Time.deltaTime, or
// Time.unscaledDeltaTime after SetUpdate(true)); at the end they run OnComplete, then OnKill.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only some of DOTween's Ease values exist here; DOTween also has OutCubic, InSine and others.
    /// Each value has one fixed curve, with no SetEase overload for amplitude or period.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InCubic, InOutCubic, InQuart, InQuint, InExpo, OutElastic, OutBounce }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    /// <summary>
    /// Tween has no public members here, while DOTween's Tween exposes fields such as id and
    /// timeScale and has extension methods such as Pause, Restart and IsActive.
    /// </summary>
    public abstract class Tween
    {
        internal const float Eps = 0.0001f;
        internal object m_Id;
        internal object m_Target;
        internal float m_Duration;
        internal float m_Pos;
        internal float m_Delay;
        internal int m_Loops = 1;
        internal bool m_Independent;
        internal bool m_Started;
        internal bool m_Complete;
        internal bool m_Active = true;
        internal bool m_Nested;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnStart;
        internal TweenCallback m_OnComplete;
        internal TweenCallback m_OnKill;

        internal Tween()
        {
            DOTween.Add(this);
        }

        internal float FullDuration { get { return Math.Max(m_Duration, 0f) * Math.Max(m_Loops, 1); } }

        internal abstract void Startup();
        // pos: time inside the current loop. update: false when jumping (Complete/Kill(true)): no OnStart, no sequence callbacks.
        internal abstract void ApplyLoop(float pos, bool update);
        internal virtual void Rewind() { }

        int LoopOf(float pos)
        {
            if (m_Duration <= 0f) return 0;
            int loop = (int)(pos / m_Duration);
            return m_Loops < 0 ? loop : Math.Min(loop, m_Loops - 1);
        }

        internal void Goto(float pos, bool update)
        {
            if (!m_Started)
            {
                m_Started = true;
                Startup();
                if (update && m_OnStart != null) m_OnStart();
                if (!m_Active) return;
            }
            bool end = m_Duration <= 0f || (m_Loops >= 0 && pos >= FullDuration - Eps);
            if (end) pos = FullDuration;
            int from = LoopOf(m_Pos), to = LoopOf(pos);
            for (; from < to; from++)
            {
                ApplyLoop(m_Duration, update);
                if (!m_Active) return;
                Rewind();
            }
            ApplyLoop(pos - to * m_Duration, update);
            m_Pos = pos;
            if (end && m_Active && !m_Complete)
            {
                m_Complete = true;
                if (m_OnComplete != null) m_OnComplete();
                if (!m_Nested) Kill(false);
            }
        }

        // Back to the start of the first loop (a sequence restarting its loop).
        internal void Restart()
        {
            if (m_Started)
            {
                Rewind();
                ApplyLoop(0f, false);
            }
            m_Pos = 0f;
            m_Complete = false;
        }

        internal void Complete()
        {
            if (m_Active && m_Loops >= 0) Goto(FullDuration, false);
        }

        internal void Kill(bool complete)
        {
            if (complete) Complete();
            if (!m_Active) return;
            m_Active = false;
            DOTween.s_Tweens.Remove(this);
            if (m_OnKill != null) m_OnKill();
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> m_Setup;
        Action<float> m_Apply;

        // setup reads the start value when the tween starts and returns what sets the value for an eased 0..1.
        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            m_Target = target;
            m_Duration = duration;
            m_Setup = setup;
        }

        internal override void Startup()
        {
            if (!(m_Target is UnityEngine.Object o) || o != null) m_Apply = m_Setup();
        }

        internal override void ApplyLoop(float pos, bool update)
        {
            if (m_Apply == null || (m_Target is UnityEngine.Object o && o == null)) return;
            m_Apply(m_Duration <= 0f ? 1f : Evaluate(m_Ease, Math.Min(pos / m_Duration, 1f)));
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                case Ease.InQuart: return t * t * t * t;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutElastic: return t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    public sealed class Sequence : Tween
    {
        internal class Item { public float m_Time; public Tween m_Tween; public TweenCallback m_Callback; public bool m_Fired; }
        internal readonly List<Item> m_Items = new List<Item>();
        internal float m_LastInsert;

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        internal void Add(float time, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.s_Tweens.Remove(tween);
                tween.m_Nested = true;
                if (tween.m_Loops < 0) tween.m_Loops = 1;
                m_Duration = Math.Max(m_Duration, time + tween.FullDuration);
            }
            int i = m_Items.Count;
            while (i > 0 && m_Items[i - 1].m_Time > time) i--;
            m_Items.Insert(i, new Item { m_Time = time, m_Tween = tween, m_Callback = callback });
        }

        internal override void Startup() { }

        internal override void ApplyLoop(float pos, bool update)
        {
            foreach (Item item in m_Items.ToArray())
            {
                if (pos + Eps < item.m_Time) break;
                if (item.m_Tween == null)
                {
                    if (item.m_Fired) continue;
                    item.m_Fired = true;
                    if (update && item.m_Callback != null) item.m_Callback();
                }
                else if (!item.m_Tween.m_Complete)
                {
                    item.m_Tween.Goto(Math.Max(pos - item.m_Time, 0f), update);
                }
                if (!m_Active) return;
            }
        }

        internal override void Rewind()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                m_Items[i].m_Fired = false;
                if (m_Items[i].m_Tween != null) m_Items[i].m_Tween.Restart();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenDriver s_Driver;

        /// <summary>
        /// Takes no arguments and returns nothing here. DOTween.Init takes optional recycling,
        /// safe-mode and log settings and returns an IDOTweenInit for chaining SetCapacity.
        /// </summary>
        public static void Init()
        {
            EnsureDriver();
        }

        static void EnsureDriver()
        {
            if (s_Driver != null) return;
            // No driver (first use, or the engine was reset): the old tweens died with their world.
            s_Tweens.Clear();
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Driver = go.AddComponent<DOTweenDriver>();
        }

        internal static void Add(Tween t)
        {
            EnsureDriver();
            s_Tweens.Add(t);
        }

        internal static void Update()
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.m_Active) continue;
                if (t.m_Target is UnityEngine.Object o && o == null)
                {
                    t.m_Active = false;
                    s_Tweens.Remove(t);
                    continue;
                }
                float dt = t.m_Independent ? Time.unscaledDeltaTime : Time.deltaTime;
                if (t.m_Delay > 0f)
                {
                    // The delay runs out first; what is left of the frame goes to the tween.
                    t.m_Delay -= dt;
                    if (t.m_Delay > Tween.Eps) continue;
                    dt = Math.Max(-t.m_Delay, 0f);
                    t.m_Delay = 0f;
                }
                t.Goto(t.m_Pos + dt, true);
            }
        }

        // Runs action on every playing tween whose target (or, byId, id) is targetOrId.
        internal static void ForEach(object targetOrId, bool byId, Action<Tween> action)
        {
            if (s_Driver == null) s_Tweens.Clear();
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Active && (t.m_Target == targetOrId || (byId && t.m_Id != null && t.m_Id.Equals(targetOrId)))) action(t);
            }
        }

        /// <summary>
        /// Returns nothing here; DOTween.Kill returns the number of tweens it killed.
        /// </summary>
        public static void Kill(object targetOrId, bool complete = false)
        {
            ForEach(targetOrId, true, t => t.Kill(complete));
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// The getter and setter are plain Func and Action delegates here and the result is a
        /// Tweener, where DOTween takes DOGetter and DOSetter and returns a TweenerCore with float
        /// options.
        /// </summary>
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () => { float s = getter(); return f => setter(s + (endValue - s) * f); });
        }
    }

    // The hidden behaviour whose Update advances every tween.
    internal class DOTweenDriver : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update();
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.Sequence().AppendInterval(delay).AppendCallback(callback).SetUpdate(ignoreTimeScale);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.m_Ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.m_Delay = delay; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.m_Id = id; return t; }
        /// <summary>
        /// Only a loop count is taken, and every loop restarts from the start, as with DOTween's
        /// default LoopType.Restart; the overload taking a LoopType such as Yoyo or Incremental is
        /// absent.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.m_Loops = loops; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.m_Independent = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.m_OnStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.m_OnKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.m_LastInsert = s.m_Duration;
            s.Add(s.m_Duration, t, null);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s.m_LastInsert, t, null);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.m_LastInsert = atPosition;
            s.Add(atPosition, t, null);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.m_Duration, null, callback);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.m_LastInsert = s.m_Duration;
            s.m_Duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            foreach (Sequence.Item item in s.m_Items) item.m_Time += interval;
            s.m_LastInsert += interval;
            s.m_Duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Tweens play as soon as they are made.
        public static T Play<T>(this T t) where T : Tween { return t; }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null) t.Kill(complete);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Imported by the game (TheHoleAct.cs); none of its option types is used.
    internal static class PluginOptions { }
}
