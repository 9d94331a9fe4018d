/*
 * Keeps two string lists in static fields behind instance properties, so every ListeComptes
 * instance reads and replaces the same shared lists.
 */
using System.Collections.Generic;

namespace ValdeZo
{
    public class ListeComptes
    {
        private static IList<string> _comptesactifs = new List<string>();
        private static IList<string> _lcdat = new List<string>();

        public IList<string> comptesactifs
        {
            get { return _comptesactifs; }
            set { _comptesactifs = value; }
        }
        public IList<string> lcdat
        {
            get { return _lcdat; }
            set { _lcdat = value; }
        }
    }
}
