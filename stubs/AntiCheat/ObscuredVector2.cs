// Stand-in for Code Stage Anti-Cheat Toolkit (ObscuredTypes): an obscured Vector2 that behaves as its plain value. Not the real library.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>A Vector2 kept as its plain value; GetEncrypted gives both components' bits XOR-ed with a fixed key.</summary>
    [Serializable]
    public struct ObscuredVector2 : IEquatable<ObscuredVector2>
    {
        private Vector2 value;

        private ObscuredVector2(Vector2 value)
        {
            this.value = value;
        }

        /// <summary>The encoded components of an ObscuredVector2.</summary>
        [Serializable]
        public struct RawEncryptedVector2
        {
            public int x;
            public int y;
        }

        public RawEncryptedVector2 GetEncrypted()
        {
            RawEncryptedVector2 raw;
            raw.x = BitConverter.SingleToInt32Bits(value.x) ^ ObscuredKey.Int;
            raw.y = BitConverter.SingleToInt32Bits(value.y) ^ ObscuredKey.Int;
            return raw;
        }

        /// <summary>The value whose encoded form GetEncrypted gave.</summary>
        public static ObscuredVector2 FromEncrypted(RawEncryptedVector2 encrypted)
        {
            return new ObscuredVector2(new Vector2(
                BitConverter.Int32BitsToSingle(encrypted.x ^ ObscuredKey.Int),
                BitConverter.Int32BitsToSingle(encrypted.y ^ ObscuredKey.Int)));
        }

        public static implicit operator ObscuredVector2(Vector2 value) { return new ObscuredVector2(value); }
        public static implicit operator Vector2(ObscuredVector2 value) { return value.value; }

        public bool Equals(ObscuredVector2 other) { return value.x.Equals(other.value.x) && value.y.Equals(other.value.y); }
        public override bool Equals(object obj) { return obj is ObscuredVector2 other && Equals(other); }
        public override int GetHashCode() { return HashCode.Combine(value.x, value.y); }
        public override string ToString() { return value.ToString(); }
    }
}
