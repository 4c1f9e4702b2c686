using System.Collections;

namespace ZalleVia.WAC.Common
{
    public static class WiHDLocalization
    {
        /// <summary>
        /// The language dictionary the program loaded, keyed by label name. Without it, or without
        /// the key, a label shows its name.
        /// </summary>
        public static IDictionary Strings { get; set; }

        public static string ToLocalizedString(this WacLabelId label)
        {
            string key = label.ToString();
            if (Strings != null && Strings.Contains(key))
                return (string)Strings[key];
            return key;
        }
    }
}
