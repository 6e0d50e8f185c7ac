// Stand-in for the Facebook SDK's Utilities: a typed look-up in a parsed JSON dictionary.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public static class Utilities
    {
        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary != null && dictionary.TryGetValue(key, out object found) && found is T typed)
            {
                value = typed;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
