using System;

namespace Zennefen.Base
{
    /// <summary>
    /// Small helpers shared by the installer.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Case-insensitive equality of two strings.
        /// </summary>
        public static bool EqualsNoCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
