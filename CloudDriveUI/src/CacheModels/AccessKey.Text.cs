using System.Linq;

namespace CacheModels
{
    internal sealed partial class AccessKey
    {
        /// <summary>
        /// The hex form that Parse reads back: "H" and 64 hex digits, byte 0 first.
        /// </summary>
        public string ToText()
        {
            return "H" + string.Concat(_Data.Select(B => B.ToString("X2")));
        }
    }
}
