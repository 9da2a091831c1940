/*
 * Wraps a serialized uint as the identifier of a database element, compared by value.
 */
using System;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Identifier of a database element.
    /// </summary>
    [Serializable]
    public struct UintID
    {
        public uint Value;

        public UintID(uint p_value) => Value = p_value;

        /// <summary>
        /// Equals, the hash and both operators use Value alone, so two IDs made from the same
        /// number are equal and hash alike.
        /// </summary>
        public override bool Equals(object p_other) => p_other is UintID other && Value == other.Value;
        public override int GetHashCode() => Value.GetHashCode();

        public static bool operator ==(UintID p_left, UintID p_right) => p_left.Value == p_right.Value;
        public static bool operator !=(UintID p_left, UintID p_right) => p_left.Value != p_right.Value;
    }
}
