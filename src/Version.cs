/*
 * Exposes a version string through a getter-only property, so callers cannot change it.
 */
using System;

namespace ValdeZo
{
    public static class Version
    {
        private static string ver = "1.02";
        public static string VER
        {
            get
            {
                return ver;
            }
        }
    }
}
