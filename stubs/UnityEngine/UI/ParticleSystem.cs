// Stand-in for Unity's UnityEngine.ParticleSystem (engine not available headless): Play/Stop state and module values;
// no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float lifetimeMultiplier = 1f, emissionRate;
        bool playing;
        public bool isPlaying => playing;
        /// <summary>
        /// No particles exist here: the count and GetParticles always give 0 and SetParticles does
        /// nothing, unlike Unity, which reports the live particles.
        /// </summary>
        public int particleCount => 0;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Clear() { }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float startLifetimeMultiplier { get => ps.lifetimeMultiplier; set => ps.lifetimeMultiplier = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public float rateOverTime { get => ps.emissionRate; set => ps.emissionRate = value; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
        }
    }
}
