/*
 * Pools GainReward objects per ParticleType through a lazily created singleton, which is a plain
 * class rather than a component. Init must run once before Spawn or Despawn; a second call throws
 * because Dictionary.Add finds the keys already present. Spawn pops an inactive instance or
 * creates a new one and tracks it as active. Despawn finds the instance in an active list, pushes
 * it back onto that type's stack, puts it under the pool root and deactivates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticelPollingSystem {

    public static int maxParticlesInGiftBox = 7;

    public static ParticelPollingSystem Insatnce
    {
        get
        {
            if (instance == null)
            {
                instance = new ParticelPollingSystem();
            }
            return instance;
        }
    }

    private static ParticelPollingSystem instance;

    private GameObject poolObject;
    private Dictionary<ParticleType, ParticleInfo> particleInfo = new Dictionary<ParticleType, ParticleInfo>();
    private Dictionary<ParticleType, List<GainReward>> ActiveParticles = new Dictionary<ParticleType, List<GainReward>>();
    private Dictionary<ParticleType, Stack<GainReward>> InactiveParticles = new Dictionary<ParticleType, Stack<GainReward>>();
    
    public void Init(GainReward _coinPrefab, GainReward _diamondPrefab, GainReward _energyPrefab, GainReward _keyPrefab)
    {
        poolObject = GameObject.Instantiate(new GameObject("ParticlePoll"));
        GameObject.DontDestroyOnLoad(poolObject);

        particleInfo.Add(ParticleType.coin,new ParticleInfo(_coinPrefab));
        particleInfo.Add(ParticleType.diamond,new ParticleInfo(_diamondPrefab));
        particleInfo.Add(ParticleType.energy, new ParticleInfo(_energyPrefab));
        particleInfo.Add(ParticleType.key, new ParticleInfo(_keyPrefab));

        Array particelTypes = Enum.GetValues(typeof(ParticleType));
        foreach (ParticleType particelType in particelTypes)
        {
            InactiveParticles.Add(particelType,new Stack<GainReward>());
            ActiveParticles.Add(particelType, new List<GainReward>());
            // The number of pre-made instances equals the enum member's integer value: a member
            // with value 3 gets three, and one with value 0 gets none.
            for (int i=0; i<(int)particelType; i++)
            {
                GainReward NewGainReward = GameObject.Instantiate(particleInfo[particelType].prefab);
                InactiveParticles[particelType].Push(NewGainReward);
                NewGainReward.transform.parent = poolObject.transform;
            }
           
        }


    }

    /// <summary>
    /// Used when a type's stack is empty; the new instance goes straight into the active list
    /// without passing through the stack.
    /// </summary>
    private GainReward AddInstance(ParticleType type)
    {
        GainReward NewGainReward = GameObject.Instantiate(particleInfo[type].prefab);
        ActiveParticles[type].Add(NewGainReward);
        GameObject.DontDestroyOnLoad(NewGainReward);
        return NewGainReward;
    }

    /// <summary>
    /// Reuses an inactive instance first, places it under parent at the world position, and
    /// activates it.
    /// </summary>
    public GainReward Spawn(ParticleType type, Transform parent,Vector3 position)
    {
        GainReward particle = null;
        if (InactiveParticles[type].Count > 0)
        {
            particle = InactiveParticles[type].Pop();
            ActiveParticles[type].Add(particle);
        }
        else
        {
            particle = AddInstance(type);
        }

        particle.transform.parent = parent;
        particle.transform.position = position;
        particle.gameObject.SetActive(true);
      
        return particle;

    }
    /// <summary>
    /// Searches the active list of every type; an object that is not in any active list is ignored.
    /// </summary>
    public void Despawn(GainReward particle)
    {
        Array particelTypes = Enum.GetValues(typeof(ParticleType));
        foreach (ParticleType particelType in particelTypes)
        {
            if (ActiveParticles[particelType].Contains(particle))
            {
                InactiveParticles[particelType].Push(particle);
                ActiveParticles[particelType].Remove(particle);
                particle.transform.parent = poolObject.transform;
                particle.gameObject.SetActive(false);
                return;
            }
        }
    }


}

/// <summary>
/// Stores the prefab used to create more instances of one particle type.
/// </summary>
public class ParticleInfo
{

    public GainReward prefab;

    public ParticleInfo(GainReward _prefab)
    {
        prefab = _prefab;
    }

}
