using UnityEngine;

namespace ScriptableObjectsArchitecture
{
    /// ScriptableObject should not be instantiated at runtime.
    /// They are meant to only store data.
    /// When an instance is created as an asset, it saves the referenced value in the Unity editor even in Play mode.
    /// That value is saved when you change it in playmode, which means that the value will remain changed when you switch to editor mode.
    /// If you store any temporary data on a ScriptableObject which needs to be reset at the beginning of the scene, do so in an 
    /// OnEnable call, since ScriptableObjects are deserialized when entering play mode and subsequently they are reenabled.
    [CreateAssetMenu(fileName = "AnimationCurveVariable", menuName = "ScriptableObjectsArchitecture/Variables/AnimationCurveVariable")]
    public class AnimationCurveVariable : ScriptableObject
    {
        
        /// <summary>
        /// Edits made in play mode persist in the asset, as described above.
        /// </summary>
        public AnimationCurve value;
    }
}
