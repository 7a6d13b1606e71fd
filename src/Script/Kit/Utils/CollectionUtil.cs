/*
 * Extension that fetches a dictionary value; for reference types a missing key gets a new T stored
 * and returned, while value types are never null, so a missing key yields default(T) unstored.
 */
using System.Collections.Generic;

namespace Script.Kit.Utils {
    public static class CollectionUtil {
        public static T GetValueOrDefault<K,T>(this Dictionary<K,T> dic ,K tag )where T:new() {
            T result=default(T);
            dic.TryGetValue(tag, out result);
            if (result == null) {
                result = new T();
                dic.Add(tag, result);
            }
            return result;
        }
    }
}
