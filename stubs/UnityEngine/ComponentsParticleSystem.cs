// Stand-in for UnityEngine.ParticleSystem and its MainModule, TrailModule and MinMaxGradient. No particles: the system holds its settings and whether it plays. The modules are handles: setting a field on one writes into the system, as in Unity.
namespace UnityEngine
{
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public class ParticleSystem : Component
    {
        MinMaxGradient m_StartColor = Color.white;
        float m_Duration = 5f;
        ParticleSystemSimulationSpace m_SimulationSpace;
        Transform m_CustomSimulationSpace;
        MinMaxGradient m_TrailColorOverLifetime = new MinMaxGradient { mode = ParticleSystemGradientMode.Gradient, gradient = new Gradient() };
        MinMaxGradient m_TrailColorOverTrail = Color.white;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play and Stop take no withChildren argument and touch only this system; Unity's calls by
        /// default also play or stop every child particle system.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public float duration => m_Duration;
        public Color startColor { get => m_StartColor.colorMax; set => m_StartColor = value; }
        public float startLifetime { get; set; } = 5f;
        public float startRotation { get; set; }
        public float startSize { get; set; } = 1f;

        public MainModule main => new MainModule { m_System = this };
        public TrailModule trails => new TrailModule { m_System = this };

        public struct MainModule
        {
            internal ParticleSystem m_System;

            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            /// <summary>
            /// The duration setter here takes a new value even while the system is playing; Unity
            /// refuses that with an error until the system has been stopped.
            /// </summary>
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => m_System.m_SimulationSpace; set => m_System.m_SimulationSpace = value; }
            public Transform customSimulationSpace { get => m_System.m_CustomSimulationSpace; set => m_System.m_CustomSimulationSpace = value; }
        }

        public struct TrailModule
        {
            internal ParticleSystem m_System;

            public MinMaxGradient colorOverLifetime { get => m_System.m_TrailColorOverLifetime; set => m_System.m_TrailColorOverLifetime = value; }
            public MinMaxGradient colorOverTrail { get => m_System.m_TrailColorOverTrail; set => m_System.m_TrailColorOverTrail = value; }
        }

        // A value: edits count once it is assigned back to a module.
        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }

            public static implicit operator MinMaxGradient(Color color) =>
                new MinMaxGradient { mode = ParticleSystemGradientMode.Color, colorMax = color };
        }
    }
}
