namespace BingMapBrowser.CrmSdk {
    using System.Collections.Generic;


    /// <summary>
    /// Dictionary access to the lists of key value pairs that the contracts carry, such as an
    /// entity's attributes. Keys match exactly.
    /// </summary>
    public static class CollectionExtensions {

        public static bool TryGetValue<TKey, TValue>(IList<KeyValuePair<TKey, TValue>> collection, TKey key, out TValue value) {
            foreach (KeyValuePair<TKey, TValue> pair in collection) {
                if (EqualityComparer<TKey>.Default.Equals(pair.Key, key)) {
                    value = pair.Value;
                    return true;
                }
            }
            value = default(TValue);
            return false;
        }

        /// <summary>
        /// Throws KeyNotFoundException when no pair has the key.
        /// </summary>
        public static TValue GetItem<TKey, TValue>(IList<KeyValuePair<TKey, TValue>> collection, TKey key) {
            TValue value;
            if (TryGetValue(collection, key, out value)) {
                return value;
            }
            throw new KeyNotFoundException("Key = " + key);
        }

        /// <summary>
        /// Replaces the pair with the key, or adds one.
        /// </summary>
        public static void SetItem<TKey, TValue>(IList<KeyValuePair<TKey, TValue>> collection, TKey key, TValue value) {
            for (int i = 0; i < collection.Count; i++) {
                if (EqualityComparer<TKey>.Default.Equals(collection[i].Key, key)) {
                    collection[i] = new KeyValuePair<TKey, TValue>(key, value);
                    return;
                }
            }
            collection.Add(new KeyValuePair<TKey, TValue>(key, value));
        }
    }
}
