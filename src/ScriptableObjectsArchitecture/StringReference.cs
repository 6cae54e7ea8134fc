using System;
using UnityEngine;

namespace ScriptableObjectsArchitecture
{
    /// Use this class as a type for fields where you want to give the option to link a variable, or set a constant value
    [Serializable]
    public class StringReference
    {
        [SerializeField]
        private bool useConstant = false;
        [SerializeField]
        private string constantValue = default(string);
        [SerializeField]
        private StringVariable variable = default(StringVariable);


        /// <summary>
        /// When useConstant is false, variable must be assigned or this throws.
        /// </summary>
        public string Value => useConstant ? constantValue : variable.value;
    }
}
