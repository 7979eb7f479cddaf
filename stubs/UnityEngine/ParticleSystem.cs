// SKELETON (generated from INVENTORY): to be replaced
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public int maxParticles { get; set; }
        public int particleCount { get; }
        public float startSize { get; set; }
        public float startLifetime { get; set; }
        public ParticleSystem.EmissionModule emission { get; }
        public void Emit(ParticleSystem.EmitParams emitParams, int count) { }
        public void SetParticles(ParticleSystem.Particle[] particles, int size) { }
        public struct EmissionModule
        {
            public bool enabled { get; set; }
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
