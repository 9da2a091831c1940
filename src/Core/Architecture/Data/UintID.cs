using System;

namespace ElleLia.Core.Architecture.Data
{
    /// <summary>
    /// Identifier of a database element.
    /// </summary>
    [Serializable]
    public struct UintID : IEquatable<UintID>
    {
        public uint Value;

        public UintID(uint p_value) => Value = p_value;

        public bool Equals(UintID p_other) => Value == p_other.Value;
        public override bool Equals(object p_other) => p_other is UintID other && Equals(other);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();

        public static bool operator ==(UintID p_left, UintID p_right) => p_left.Value == p_right.Value;
        public static bool operator !=(UintID p_left, UintID p_right) => p_left.Value != p_right.Value;
    }
}
