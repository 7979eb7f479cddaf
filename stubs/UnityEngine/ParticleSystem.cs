// Stand-in for UnityEngine.ParticleSystem: draws nothing, but counts its live particles: each one lives its
// lifetime in game time (Time.time), at most maxParticles at once.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        List<float> m_deathTimes = new List<float>();
        bool m_emissionEnabled = true;

        public int maxParticles { get; set; } = 1000;
        public float startSize { get; set; } = 1;
        public float startLifetime { get; set; } = 5;

        public int particleCount
        {
            get
            {
                m_deathTimes.RemoveAll(t => t <= Time.time);
                return m_deathTimes.Count;
            }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Emit(EmitParams emitParams, int count)
        {
            float lifetime = emitParams.startLifetime > 0 ? emitParams.startLifetime : startLifetime;
            for (int i = 0; i < count && particleCount < maxParticles; i++)
                m_deathTimes.Add(Time.time + lifetime);
        }

        /// <summary>Replaces the live particles by the first size ones given (each lives its remaining lifetime).</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            m_deathTimes.Clear();
            for (int i = 0; i < size && i < maxParticles; i++)
                m_deathTimes.Add(Time.time + particles[i].lifetime);
        }

        internal override Object MemberwiseCopy()
        {
            ParticleSystem copy = (ParticleSystem)base.MemberwiseCopy();
            copy.m_deathTimes = new List<float>();
            return copy;
        }

        /// <summary>A view of the system's emission settings, as in Unity: setting it changes the system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_system;

            internal EmissionModule(ParticleSystem system) { m_system = system; }

            public bool enabled { get { return m_system.m_emissionEnabled; } set { m_system.m_emissionEnabled = value; } }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
            public float rotation { get; set; }
            public Color32 startColor { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float startLifetime { get; set; }
            public float lifetime { get; set; }
            public float rotation { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
        }
    }
}
