/*
 * Feeds whitespace-separated price lines from standard input into a high list and a low list that
 * share one count limit, then prints each id's two extremes from deep-copied dictionaries.
 */
namespace Contract.Example
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    // Reads lines "id time price" (time in ISO 8601) from standard input and prints each id's
    // high and low with their times, newest first. The optional argument is the maximum extreme
    // count for both lists.
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // uint.Parse throws on a negative or non-numeric argument, so the program stops before
            // reading any input.
            uint maxExtremeCount = args.Length > 0 ? uint.Parse(args[0]) : ExtremeValueTimeList.CONST_MAX_EXTREME_COUNT;
            var high = new ExtremeValueTimeList(HighestLowest.High, maxExtremeCount);
            var low = new ExtremeValueTimeList(HighestLowest.Low, maxExtremeCount);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // A null separator array splits on any whitespace, and removing empty entries
                // turns a blank line into zero fields, which is skipped.
                var fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0)
                {
                    continue;
                }

                var id = new ID64(long.Parse(fields[0], CultureInfo.InvariantCulture));
                // A line with fewer than three fields throws here, and extra fields are ignored.
                var price = double.Parse(fields[2], CultureInfo.InvariantCulture);
                var valueTuple = Tuple.Create(DateTimeOffset.Parse(fields[1], CultureInfo.InvariantCulture), new Dictionary<RelatedValueId, double>());
                high.TryAdd(id, price, valueTuple);
                low.TryAdd(id, price, valueTuple);
            }

            var lows = low.IdValuesDictionaryClone;
            foreach (var entry in high.IdValuesDictionaryClone)
            {
                Console.WriteLine("{0} high {1}", entry.Key.Value, Format(entry.Value));
                // The indexer throws if an id has no low entry; both lists see every line, so
                // their ids are expected to match.
                Console.WriteLine("{0} low {1}", entry.Key.Value, Format(lows[entry.Key]));
            }
        }

        private static string Format(Tuple<double, List<Tuple<DateTimeOffset, Dictionary<RelatedValueId, double>>>> extreme)
        {
            // Times use the round-trip "o" format and are joined in their stored order.
            return extreme.Item1.ToString(CultureInfo.InvariantCulture) + " at "
                + string.Join(", ", extreme.Item2.Select(t => t.Item1.ToString("o")));
        }
    }
}
