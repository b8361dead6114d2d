namespace Contract
{
    using System;

    /// <summary>
    /// Names one related value (such as a rate) stored with each time of an extreme.
    /// </summary>
    [Serializable]
    public struct RelatedValueId : IEquatable<RelatedValueId>
    {
        private readonly int _value;

        public RelatedValueId(int value)
        {
            _value = value;
        }

        public int Value { get { return _value; } }

        public bool Equals(RelatedValueId other)
        {
            return _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is RelatedValueId && Equals((RelatedValueId)obj);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
    }
}
