namespace Contract
{
    using System;

    /// <summary>
    /// The 64-bit id of one tracked item: the key of <see cref="ExtremeValueTimeList"/>.
    /// </summary>
    [Serializable]
    public struct ID64 : IEquatable<ID64>
    {
        private readonly long _value;

        public ID64(long value)
        {
            _value = value;
        }

        public long Value { get { return _value; } }

        public bool Equals(ID64 other)
        {
            return _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is ID64 && Equals((ID64)obj);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
    }
}
