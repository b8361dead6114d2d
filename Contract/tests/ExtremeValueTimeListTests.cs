/*
 * Exercises ExtremeValueTimeList through TryAdd and the cloned dictionary, mostly for one id: ties
 * within a price tolerance on either side of the extreme, the cap on stored times, the
 * independence of the clone, and a binary serialization round trip. The helpers read the stored
 * price and the minutes of the stored times, newest first.
 */
namespace Contract.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xunit;

    public class ExtremeValueTimeListTests
    {
        private static readonly ID64 Id = new ID64(7);
        private static readonly RelatedValueId Rate = new RelatedValueId(1);

        // A time at the given minute, with one related value.
        private static Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>> At(int minute, double rate = 0)
        {
            // Only the minute varies, so Minutes can identify each stored time by it.
            return Tuple.Create(new DateTimeOffset(2026, 1, 1, 0, minute, 0, TimeSpan.Zero),
                new Dictionary<RelatedValueId, double> { { Rate, rate } });
        }

        private static double Price(ExtremeValueTimeList list)
        {
            // Throws KeyNotFoundException if Id has no entry yet.
            return list.IdValuesDictionaryClone[Id].Item1;
        }

        private static int[] Minutes(ExtremeValueTimeList list)
        {
            return list.IdValuesDictionaryClone[Id].Item2.Select(t => t.Item1.Minute).ToArray();
        }

        [Fact]
        public void HighListKeepsTheHighestPriceWithItsTimesNewestFirst()
        {
            var list = new ExtremeValueTimeList(HighestLowest.High);

            Assert.True(list.TryAdd(Id, 100.0, At(1)));
            // Within the tolerance, even below, is a tie: its time goes first, the price stays.
            Assert.True(list.TryAdd(Id, 99.8, At(2)));
            Assert.Equal(100.0, Price(list));
            Assert.Equal(new[] { 2, 1 }, Minutes(list));

            // 99.4 is 0.6 below the high, outside the tolerance, so it is rejected and the times
            // stay.
            Assert.False(list.TryAdd(Id, 99.4, At(3)));
            Assert.Equal(new[] { 2, 1 }, Minutes(list));

            // Higher by exactly the tolerance is a new high and drops the earlier times.
            Assert.True(list.TryAdd(Id, 100.5, At(4)));
            Assert.Equal(100.5, Price(list));
            Assert.Equal(new[] { 4 }, Minutes(list));
        }

        [Fact]
        public void LowListKeepsTheLowestPrice()
        {
            var list = new ExtremeValueTimeList(HighestLowest.Low);

            Assert.True(list.TryAdd(Id, 50.0, At(1)));
            // 50.3 lies within the tolerance above 50.0, so it counts as a tie and keeps the
            // price.
            Assert.True(list.TryAdd(Id, 50.3, At(2)));
            Assert.Equal(50.0, Price(list));
            Assert.Equal(new[] { 2, 1 }, Minutes(list));

            Assert.True(list.TryAdd(Id, 49.5, At(3)));
            Assert.Equal(49.5, Price(list));
            Assert.Equal(new[] { 3 }, Minutes(list));

            // 50.1 is 0.6 above the low of 49.5, outside the tolerance, so it is rejected.
            Assert.False(list.TryAdd(Id, 50.1, At(4)));
            Assert.Equal(new[] { 3 }, Minutes(list));
        }

        [Fact]
        public void TiesAreCutToMaxExtremeCount()
        {
            Assert.Equal(10u, new ExtremeValueTimeList(HighestLowest.High).MaxExtremeCount);
            // Expects a count of 0 to be raised to 1 by the constructor.
            Assert.Equal(1u, new ExtremeValueTimeList(HighestLowest.High, 0).MaxExtremeCount);

            var list = new ExtremeValueTimeList(HighestLowest.High, 3);
            // Unlike the constructor, the setter is expected to ignore 0 and 11 and keep the old
            // value of 3.
            list.MaxExtremeCount = 0;
            list.MaxExtremeCount = 11;
            Assert.Equal(3u, list.MaxExtremeCount);

            for (int minute = 1; minute <= 4; minute++)
            {
                list.TryAdd(Id, 100.0, At(minute));
            }
            // Four ties with a cap of 3 keep the newest three, dropping minute 1.
            Assert.Equal(new[] { 4, 3, 2 }, Minutes(list));

            // A lower count leaves the stored times until the next tie.
            list.MaxExtremeCount = 1;
            Assert.Equal(new[] { 4, 3, 2 }, Minutes(list));
            list.TryAdd(Id, 100.0, At(5));
            Assert.Equal(new[] { 5 }, Minutes(list));
        }

        [Fact]
        public void CloneIsADeepCopyWithTheRelatedValues()
        {
            var list = new ExtremeValueTimeList(HighestLowest.High);
            list.TryAdd(Id, 100.0, At(1, 1.25));
            list.TryAdd(new ID64(8), 5.0, At(1));
            Assert.Equal(2, list.Count);

            var clone = list.IdValuesDictionaryClone;
            Assert.Equal(1.25, clone[Id].Item2[0].Item2[Rate]);
            // Clearing and removing on the copy must leave the list's times and count untouched.
            clone[Id].Item2.Clear();
            clone.Remove(new ID64(8));
            Assert.Equal(new[] { 1 }, Minutes(list));
            Assert.Equal(2, list.Count);

            list.Clear();
            Assert.Equal(0, list.Count);
        }

        [Fact]
        public void SerializedListKeepsItsEntriesAndTakesNewPrices()
        {
            var list = new ExtremeValueTimeList(HighestLowest.High);
            list.TryAdd(Id, 100.0, At(1));

            // The copy must keep working after deserialization and stay separate from the source.
            var copy = Util.Misc.BinarySerializerClone(list);

            Assert.True(copy.TryAdd(Id, 100.2, At(2)));
            Assert.Equal(new[] { 2, 1 }, Minutes(copy));
            Assert.Equal(new[] { 1 }, Minutes(list));
        }
    }
}
