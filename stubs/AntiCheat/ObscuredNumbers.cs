// Stand-in for Code Stage Anti-Cheat Toolkit (ObscuredTypes): obscured bool/int/float/long that behave as their plain values. Not the real library.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>The fixed key the stand-in's encoded forms are XOR-ed with.</summary>
    internal static class ObscuredKey
    {
        internal const int Int = 0x5A3C96E1;
        internal const string Text = "rW4r!0rs";
    }

    /// <summary>A bool kept as its plain value.</summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private bool value;

        private ObscuredBool(bool value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }

        public bool Equals(ObscuredBool other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredBool other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>An int kept as its plain value; GetEncrypted gives it XOR-ed with a fixed key.</summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable, IFormattable
    {
        private int value;

        private ObscuredInt(int value)
        {
            this.value = value;
        }

        /// <summary>The encoded form: the value XOR-ed with the stand-in's fixed key.</summary>
        public int GetEncrypted()
        {
            return value ^ ObscuredKey.Int;
        }

        /// <summary>The value whose encoded form GetEncrypted gave.</summary>
        public static ObscuredInt FromEncrypted(int encrypted)
        {
            return new ObscuredInt(encrypted ^ ObscuredKey.Int);
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(unchecked(input.value + 1)); }

        public bool Equals(ObscuredInt other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredInt other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public int CompareTo(ObscuredInt other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredInt other ? CompareTo(other) : value.CompareTo(obj); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }

    /// <summary>A float kept as its plain value; GetEncrypted gives its bits XOR-ed with a fixed key.</summary>
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable, IFormattable
    {
        private float value;

        private ObscuredFloat(float value)
        {
            this.value = value;
        }

        /// <summary>The encoded form: the float's bits XOR-ed with the stand-in's fixed key.</summary>
        public int GetEncrypted()
        {
            return BitConverter.SingleToInt32Bits(value) ^ ObscuredKey.Int;
        }

        /// <summary>The value whose encoded form GetEncrypted gave.</summary>
        public static ObscuredFloat FromEncrypted(int encrypted)
        {
            return new ObscuredFloat(BitConverter.Int32BitsToSingle(encrypted ^ ObscuredKey.Int));
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public int CompareTo(ObscuredFloat other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredFloat other ? CompareTo(other) : value.CompareTo(obj); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }

    /// <summary>A long kept as its plain value.</summary>
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IComparable, IFormattable
    {
        private long value;

        private ObscuredLong(long value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.value; }

        public bool Equals(ObscuredLong other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredLong other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public int CompareTo(ObscuredLong other) { return value.CompareTo(other.value); }
        public int CompareTo(object obj) { return obj is ObscuredLong other ? CompareTo(other) : value.CompareTo(obj); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format, IFormatProvider provider) { return value.ToString(format, provider); }
    }
}
