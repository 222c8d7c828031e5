// Stand-in for the maker's CoveUtil library: the culture that new threads of the process use.
using System.Globalization;
using System.Threading;

namespace CoveUtil
{
    public static class Culture
    {
        private static readonly CultureInfo OriginalCulture = Thread.CurrentThread.CurrentCulture;
        private static readonly CultureInfo OriginalUICulture = Thread.CurrentThread.CurrentUICulture;

        /// <summary>Makes the named culture the formatting and/or the display-language culture.</summary>
        public static void SetDefaultCulture(string cultureName, bool setCulture, bool setUICulture)
        {
            var culture = CultureInfo.GetCultureInfo(cultureName);
            if (setCulture)
                Apply(culture, null);
            if (setUICulture)
                Apply(null, culture);
        }

        /// <summary>Returns to the cultures the process started with.</summary>
        public static void ResetDefaultCulture()
        {
            Apply(OriginalCulture, OriginalUICulture);
        }

        private static void Apply(CultureInfo culture, CultureInfo uiCulture)
        {
            if (culture != null)
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
                Thread.CurrentThread.CurrentCulture = culture;
            }
            if (uiCulture != null)
            {
                CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }
    }
}
