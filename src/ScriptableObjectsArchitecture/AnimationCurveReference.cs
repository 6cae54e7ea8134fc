using System;
using UnityEngine;

namespace ScriptableObjectsArchitecture
{
    /// Use this class as a type for fields where you want to give the option to link a variable, or set a constant value
    [Serializable]
    public class AnimationCurveReference
    {
        [SerializeField]
        private bool useConstant = false;
        [SerializeField]
        private AnimationCurve constantValue = default(AnimationCurve);
        [SerializeField]
        private AnimationCurveVariable variable = default(AnimationCurveVariable);


        /// <summary>
        /// When useConstant is false, variable must be assigned or this throws.
        /// </summary>
        public AnimationCurve Value => useConstant ? constantValue : variable.value;
    }
}
