// Stand-in for Code Stage Anti-Cheat Toolkit (ObscuredTypes): an obscured string that behaves as its plain value, with a run-independent hash. Not the real library.
using System;
using System.Text;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// A string kept as its plain value. GetHashCode is the same in every run (the game seeds its
    /// track generator with it); GetEncrypted gives the text XOR-ed with a fixed key.
    /// </summary>
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        private readonly string value;

        private ObscuredString(string value)
        {
            this.value = value;
        }

        /// <summary>The encoded form: every char XOR-ed with the matching char of a fixed key.</summary>
        public string GetEncrypted()
        {
            var key = ObscuredKey.Text;
            var result = new StringBuilder(value.Length);
            for (var i = 0; i < value.Length; i++)
            {
                result.Append((char)(value[i] ^ key[i % key.Length]));
            }
            return result.ToString();
        }

        /// <summary>The value whose encoded form GetEncrypted gave (the same XOR undoes it).</summary>
        public static ObscuredString FromEncrypted(string encrypted)
        {
            return new ObscuredString(new ObscuredString(encrypted).GetEncrypted());
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : value.value;
        }

        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return false;
            return string.Equals(a.value, b.value, StringComparison.Ordinal);
        }

        public static bool operator !=(ObscuredString a, ObscuredString b)
        {
            return !(a == b);
        }

        public bool Equals(ObscuredString other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObscuredString);
        }

        /// <summary>Java-style 31-multiplier hash of the chars: the same in every run.</summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 0;
                foreach (var c in value)
                {
                    hash = hash * 31 + c;
                }
                return hash;
            }
        }

        public override string ToString()
        {
            return value;
        }
    }
}
