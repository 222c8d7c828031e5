// Stand-in for the maker's CloudDriveComm library: the providers' application settings, such as OAuth
// client ids and redirect addresses (CloudDriveComm.ProviderSettings).
using Newtonsoft.Json.Linq;

namespace CloudDriveComm
{
    /// <summary>
    /// Settings by provider name: Settings are the application's, UserSettings what the user has
    /// set in their place. Both are empty unless set; a provider that has none reads as an empty
    /// object, so its values read as null.
    /// </summary>
    public static class ProviderSettings
    {
        public static JToken Settings { get; set; } = new Sections();
        public static JToken UserSettings { get; set; } = new Sections();

        private sealed class Sections : JObject
        {
            public override JToken this[object key]
            {
                get { return base[key] ?? new JObject(); }
                set { base[key] = value; }
            }
        }
    }
}
