namespace ValdeZo
{
    /// <summary>
    /// The main window's place and size, read from and saved to config.xml by LectureL.
    /// </summary>
    public static class Fen
    {
        static int posx;
        static int posy;
        static int tailleh;
        static int taillew;
        public static int POSX
        {
            get { return posx; }
            set { posx = value; }
        }
        public static int POSY
        {
            get { return posy; }
            set { posy = value; }
        }
        public static int TAILLEH
        {
            get { return tailleh; }
            set { tailleh = value; }
        }
        public static int TAILLEW
        {
            get { return taillew; }
            set { taillew = value; }
        }
    }
}
