using UnityEngine;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Asset holding the elements of one kind, e.g. every effect UI config.
    /// </summary>
    public abstract class DatabaseSO<T> : ScriptableObject where T : DatabaseElementSO
    {
        public abstract T[] Elements { get; set; }
    }

    /// <summary>
    /// Element of a database: an asset with an ID and a display name.
    /// </summary>
    public abstract class DatabaseElementSO : ScriptableObject
    {
        [SerializeField] private uint _elementID;

        public virtual UintID ElementID => new UintID(_elementID);

        /// <summary>
        /// The asset's name unless a subclass gives a display name.
        /// </summary>
        public virtual string ElementName => name;
    }
}
