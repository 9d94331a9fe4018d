/*
 * Holds one shared static string, initially empty, that any caller can read or overwrite through
 * CHANGE.
 */
namespace ValdeZo
{
    public static class Surveil
    {
        private static string chang = "";
        public static string CHANGE
        {
            get
            {
                return chang;
            }
            set
            {
                chang = value;
            }
        }
    }
}
