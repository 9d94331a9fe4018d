/*
 * Holds two shared integers, S1 and S2, both starting at zero, readable and writable from anywhere
 * in the program.
 */
namespace ValdeZo
{
    public static class Split
    {
        static int sp1;
        static int sp2;
        public static int S1
        {
            get { return sp1; }
            set { sp1 = value; }
        }
        public static int S2
        {
            get { return sp2; }
            set { sp2 = value; }
        }
    }
}
