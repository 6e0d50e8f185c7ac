// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): no server answers here, so every value is the
// in-app default that the game set.
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public class FirebaseRemoteConfig
    {
        static FirebaseRemoteConfig defaultInstance;

        readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        public static FirebaseRemoteConfig DefaultInstance => defaultInstance ?? (defaultInstance = new FirebaseRemoteConfig());

        public Task SetDefaultsAsync(IDictionary<string, object> defaults)
        {
            foreach (var pair in defaults)
            {
                this.defaults[pair.Key] = System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            }
            return Task.CompletedTask;
        }

        public ConfigValue GetValue(string key)
        {
            defaults.TryGetValue(key, out string value);
            return new ConfigValue(value ?? string.Empty);
        }
    }

    public struct ConfigValue
    {
        readonly string value;

        internal ConfigValue(string value)
        {
            this.value = value;
        }

        /// <summary>The value as a whole number; 0 when it is missing or not a number.</summary>
        public long LongValue => long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l : 0;
    }
}
