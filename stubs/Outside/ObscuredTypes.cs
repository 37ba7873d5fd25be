// Stand-in for the anti-cheat library's obscured types (CodeStage.AntiCheat.ObscuredTypes): values kept
// xor'ed with a random per-instance key in memory, implicit conversions both ways.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // Keys come from System.Random, so the game's own UnityEngine.Random sequence is untouched.
    internal static class ObscuredKeys
    {
        static readonly System.Random random = new System.Random();

        public static int NewIntKey()
        {
            return random.Next(1, int.MaxValue);
        }

        public static long NewLongKey()
        {
            return random.NextInt64(1, long.MaxValue);
        }
    }

    /// <summary>
    /// Keeps only the key and the xor'ed value; the anti-cheat library's obscured types also hold a
    /// decoy copy and report tampering to its cheating detector, none of which exists in this stub.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        [SerializeField] private int _key;
        [SerializeField] private int _hidden;

        private ObscuredInt(int value)
        {
            _key = ObscuredKeys.NewIntKey();
            _hidden = value ^ _key;
        }

        int GetValue()
        {
            return _hidden ^ _key;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.GetValue();
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return new ObscuredInt(value.GetValue() + 1);
        }

        public bool Equals(ObscuredInt other)
        {
            return GetValue() == other.GetValue();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
        }

        public override int GetHashCode()
        {
            return GetValue().GetHashCode();
        }

        public override string ToString()
        {
            return GetValue().ToString();
        }
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        [SerializeField] private int _key;
        [SerializeField] private int _hidden;

        private ObscuredFloat(float value)
        {
            _key = ObscuredKeys.NewIntKey();
            _hidden = BitConverter.SingleToInt32Bits(value) ^ _key;
        }

        float GetValue()
        {
            return BitConverter.Int32BitsToSingle(_hidden ^ _key);
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.GetValue();
        }

        public bool Equals(ObscuredFloat other)
        {
            return GetValue().Equals(other.GetValue());
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
        }

        public override int GetHashCode()
        {
            return GetValue().GetHashCode();
        }

        public override string ToString()
        {
            return GetValue().ToString();
        }
    }

    [Serializable]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>
    {
        [SerializeField] private long _key;
        [SerializeField] private long _hidden;

        private ObscuredDouble(double value)
        {
            _key = ObscuredKeys.NewLongKey();
            _hidden = BitConverter.DoubleToInt64Bits(value) ^ _key;
        }

        double GetValue()
        {
            return BitConverter.Int64BitsToDouble(_hidden ^ _key);
        }

        public static implicit operator ObscuredDouble(double value)
        {
            return new ObscuredDouble(value);
        }

        public static implicit operator double(ObscuredDouble value)
        {
            return value.GetValue();
        }

        public bool Equals(ObscuredDouble other)
        {
            return GetValue().Equals(other.GetValue());
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredDouble && Equals((ObscuredDouble)obj);
        }

        public override int GetHashCode()
        {
            return GetValue().GetHashCode();
        }

        public override string ToString()
        {
            return GetValue().ToString();
        }
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        [SerializeField] private int _key;
        [SerializeField] private int _hidden;

        private ObscuredBool(bool value)
        {
            _key = ObscuredKeys.NewIntKey();
            _hidden = (value ? 1 : 0) ^ _key;
        }

        bool GetValue()
        {
            return (_hidden ^ _key) != 0;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.GetValue();
        }

        public bool Equals(ObscuredBool other)
        {
            return GetValue() == other.GetValue();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool && Equals((ObscuredBool)obj);
        }

        public override int GetHashCode()
        {
            return GetValue().GetHashCode();
        }

        public override string ToString()
        {
            return GetValue().ToString();
        }
    }

    // A class, so a null ObscuredString converts to a null string.
    [Serializable]
    public class ObscuredString : IEquatable<ObscuredString>
    {
        [SerializeField] private int _key;
        [SerializeField] private char[] _hidden;

        private ObscuredString(string value)
        {
            _key = ObscuredKeys.NewIntKey();
            _hidden = new char[value.Length];
            for (int i = 0; i < value.Length; i++)
                _hidden[i] = (char)(value[i] ^ _key);
        }

        string GetValue()
        {
            if (_hidden == null) return string.Empty;
            char[] chars = new char[_hidden.Length];
            for (int i = 0; i < chars.Length; i++)
                chars[i] = (char)(_hidden[i] ^ _key);
            return new string(chars);
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value is null ? null : value.GetValue();
        }

        public bool Equals(ObscuredString other)
        {
            return !(other is null) && GetValue() == other.GetValue();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObscuredString);
        }

        public override int GetHashCode()
        {
            return GetValue().GetHashCode();
        }

        public override string ToString()
        {
            return GetValue();
        }
    }
}
