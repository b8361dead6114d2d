namespace Contract.Util
{
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    public static class Misc
    {
        /// <summary>
        /// Deep copy through a serialization round trip, so the copy shares no lists or
        /// dictionaries with the source.
        /// </summary>
        public static T BinarySerializerClone<T>(T source)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
