/*
 * Pulls each particle of the chosen system toward this object's position during the last part of
 * its life, reading and writing the particles every frame.
 */
using UnityEngine;

public class ParticleAttractor : MonoBehaviour {

    [SerializeField]
    private ParticleSystem ps;
    
    [SerializeField, Range(0.1f, 0.9f)]
    private float attractionDuration = 0.5f;
    private float attractionTime;

    private void Start()
    {
        // Computed once, so later lifetime changes are not picked up; a lifetime of 2 s with 0.5
        // gives 1 s.
        attractionTime = ps.main.startLifetimeMultiplier * attractionDuration;
    }

    void Update () {
        int maxPartices = ps.particleCount;
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[maxPartices];
        ps.GetParticles(particles);

        for (int i = 0; i < particles.Length; i++)
        {
            // A particle qualifies once its remaining life drops below attractionDuration of its
            // start life. With 0.8 s left of 2 s and attractionTime at 1 s, this frame moves it
            // 0.2 of the way, and the factor grows toward 1 as its life runs out.
            if(particles[i].remainingLifetime/particles[i].startLifetime < attractionDuration)
                particles[i].position = Vector3.Lerp(particles[i].position, transform.position, 1 - particles[i].remainingLifetime / attractionTime);
        }
        ps.SetParticles(particles, particles.Length);
    }
}
