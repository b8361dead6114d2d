/*
 * Tracks, per ID64 key, the single most extreme value seen so far, either highest or lowest as
 * fixed at construction, together with a newest-first list of timestamped related-value entries
 * recorded at that extreme, capped at MaxExtremeCount. TryAdd has GetValueStatus and Comparer
 * classify each incoming value against the stored one, then replaces the entry, prepends to its
 * list, creates it, or ignores the value. A ReaderWriterLockSlim guards the dictionary and is
 * rebuilt on deserialization because it is not serialized. Reads go through
 * IdValuesDictionaryClone, which returns the result of Util.Misc.BinarySerializerClone taken under
 * the read lock.
 */
namespace Contract
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Threading;

    [Serializable]
    public class ExtremeValueTimeList
    {
        /// <summary>
        /// Ignore means the incoming value is worse than the stored extreme by at least the
        /// tolerance; NotExist means the key has no entry yet.
        /// </summary>
        public enum ValueStatus { Ignore, NotExist, NewExtreme, EqualExtreme }; // Test and Update status

        public const uint CONST_MAX_EXTREME_COUNT = 10; // magic number
        public const uint CONST_MIN_EXTREME_COUNT = 1; // magic number
        /// <summary>
        /// Comparer treats differences smaller than this as equal, so in high mode 100.3 against a
        /// stored 100.0 is EqualExtreme, while 100.5 is NewExtreme.
        /// </summary>
        public const double CONST_EXTREME_TOLERANCE = 0.5;

        // true -> high, false -> low
        private readonly bool _isHigh;

        /// <summary>
        /// Field initializers do not run during deserialization, so SetValuesOnDeserializing
        /// creates a fresh lock.
        /// </summary>
        [NonSerialized] private ReaderWriterLockSlim _dictLock = new ReaderWriterLockSlim();

        // the stored highest/lowest -> price, transaction date, Dictionary<rate, value>
        private readonly Dictionary<ID64, Tuple<double, List<Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>>>>> 
            _valueDateDictionary = new Dictionary<ID64, Tuple<double, List<Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>>>>>();

        private uint _maxExtremeCount = CONST_MAX_EXTREME_COUNT;

        // constructor
        public ExtremeValueTimeList(HighestLowest highLow, uint maxExtremeCount = 20)
        {
            _isHigh = highLow == HighestLowest.High;
            _maxExtremeCount = maxExtremeCount;

            // The default of 20 is above CONST_MAX_EXTREME_COUNT, so a caller relying on the
            // default gets a cap of 10; a value of 0 becomes 1.
            if (maxExtremeCount > CONST_MAX_EXTREME_COUNT)
            {
                _maxExtremeCount = CONST_MAX_EXTREME_COUNT;
            }

            if (maxExtremeCount < CONST_MIN_EXTREME_COUNT)
            {
                _maxExtremeCount = CONST_MIN_EXTREME_COUNT;
            }
        }
        // deserialize
        [OnDeserializing]
        private void SetValuesOnDeserializing(StreamingContext context)
        {
            _dictLock = new ReaderWriterLockSlim();
        }

        public Dictionary<ID64, Tuple<double, List<Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>>>>> IdValuesDictionaryClone
        {
            get
            {
                _dictLock.EnterReadLock();
                try { return Util.Misc.BinarySerializerClone(_valueDateDictionary); }
                finally { _dictLock.ExitReadLock(); }
            }  
        }

        /// <summary>
        /// Reads the dictionary count without taking the lock.
        /// </summary>
        public int Count { get { return _valueDateDictionary.Count; } }

        public uint MaxExtremeCount
        {
            get { return _maxExtremeCount; }
            set
            {
                // Values of 0 or above 10 are dropped and the old cap stays; a lower cap trims a
                // key's list only on its next EqualExtreme add.
                if (value > 0 && value <= CONST_MAX_EXTREME_COUNT)
                {
                    _maxExtremeCount = value;
                }
            }
        }

        private ValueStatus GetValueStatus(ID64 id, double value)
        {
            if (!_valueDateDictionary.ContainsKey(id))
            {
                return ValueStatus.NotExist;
            }

            // value > existing
            var result = Comparer(value, _valueDateDictionary[id].Item1);

            if (result > 0)
            {
                return ValueStatus.NewExtreme;
            }

            if (result == 0)
            {
                return ValueStatus.EqualExtreme;
            }

            return ValueStatus.Ignore;
        }

        // transaction date, rate, value
        public bool TryAdd(ID64 id, double newValue, Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>> valueTuple)
        {
            // The upgradeable read lock keeps the status check and the following write atomic with
            // respect to other TryAdd calls, since only one thread can hold it at a time.
            _dictLock.EnterUpgradeableReadLock();
            try
            {
                var valueStatus = GetValueStatus(id, newValue);

                if (valueStatus != ValueStatus.Ignore)
                {
                    _dictLock.EnterWriteLock();
                    try
                    {
                        switch (valueStatus)
                        {
                            case ValueStatus.EqualExtreme:
                                // Entries stay newest first, so trimming removes from the end;
                                // with a cap of 10 and 10 stored entries, the insert makes 11 and
                                // the loop drops the oldest.
                                _valueDateDictionary[id].Item2.Insert(0, valueTuple);

                                while (_valueDateDictionary[id].Item2.Count > _maxExtremeCount)
                                {
                                    _valueDateDictionary[id].Item2.RemoveAt(_valueDateDictionary[id].Item2.Count - 1);
                                }

                                return true;
                            case ValueStatus.NewExtreme:
                                // A better value discards all times recorded for the previous
                                // extreme and restarts the list with this one entry.
                                var newExtremeTimes = new List<Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>>> { valueTuple };
                                _valueDateDictionary[id] = new Tuple<double, List<Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>>>>(newValue, newExtremeTimes);

                                return true;
                            case ValueStatus.NotExist:
                                var firstTimes = new List<Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>>> { valueTuple };
                                var valueDateTime = new Tuple<double, List<Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>>>>(newValue, firstTimes);
                                _valueDateDictionary.Add(id, valueDateTime);
                                return true;
                        }
                    }
                    finally
                    {
                        _dictLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                _dictLock.ExitUpgradeableReadLock();
            }

            // Reached only when the status is Ignore.
            return false;
        }

        public void Clear()
        {
            _dictLock.EnterWriteLock();
            _valueDateDictionary.Clear();
            _dictLock.ExitWriteLock();
        }

        /// <summary>
        /// Determines if NewValue is closer to the extreme > Existing
        /// </summary>
        /// <returns>0 == same, 1 new extreme, -1 new.worse</returns>
        private int Comparer(double newValue, double existingValue)
        {
            double result;

            // High mode subtracts existing from new and low mode does the reverse, so a positive
            // result always means better; in low mode, existing 10 and new 9.2 give 0.8, which
            // returns 1.
            if (_isHigh)
            {
                result = newValue - existingValue;
            }
            else
            {
                result = existingValue - newValue;
            }

            if (Math.Abs(result) < CONST_EXTREME_TOLERANCE)
            {
                return 0;
            }

            return result > 0.0 ? 1 : -1;
        }
    }
}
