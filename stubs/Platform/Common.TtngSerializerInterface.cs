// Replacement for the maker's platform (Valdano.DradaRio.Common.TtngSerializerInterface): a small working replacement holding only the members the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Valdano.DradaRio.Common.TtngSerializerInterface
{
    public interface TiSerializable
    {
        Guid TypeGuid { get; }

        Guid InstanceGuid { get; set; }

        void TtngSerialize(TiSerializationContainer container);
    }

    public interface TiSerializableCollection<T> : IEnumerable<T>
    {
    }

    public class TcSerializableCollection<T> : List<T>, TiSerializableCollection<T>
    {
        public TcSerializableCollection(IEnumerable<T> items) : base(items)
        {
        }
    }

    public interface TiSerializationContainer
    {
        void AddValue(string key, object value);

        void RegisterElement(object element);

        bool GetBoolean(string key);

        int GetInt32(string key);

        long GetLong(string key);

        double GetDouble(string key);

        string GetString(string key);

        T GetObject<T>(string key);

        TiSerializableCollection<T> GetCollection<T>(string key);
    }

    // Holds the values a TiSerializable writes and gives them back by key.
    public class TcSerializationContainer : TiSerializationContainer
    {
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        public List<object> Elements { get; } = new List<object>();

        public IEnumerable<string> Keys => mValues.Keys;

        public void AddValue(string key, object value)
        {
            mValues[key] = value is IEnumerable enumerable && !(value is string) ? enumerable.Cast<object>().ToList() : value;
        }

        public void RegisterElement(object element) => Elements.Add(element);

        public bool GetBoolean(string key) => Convert.ToBoolean(Get(key));

        public int GetInt32(string key) => Convert.ToInt32(Get(key));

        public long GetLong(string key) => Convert.ToInt64(Get(key));

        public double GetDouble(string key) => Convert.ToDouble(Get(key));

        public string GetString(string key) => Get(key) as string;

        public T GetObject<T>(string key) => Get(key) is T value ? value : default(T);

        public TiSerializableCollection<T> GetCollection<T>(string key) =>
            Get(key) is IEnumerable items ? new TcSerializableCollection<T>(items.OfType<T>()) : null;

        private object Get(string key) => mValues.TryGetValue(key, out var value) ? value : null;
    }
}
