/*
 * Keeps one process-wide string in a static field, read and replaced through the Coul property.
 */
namespace ValdeZo
{
    public static class Couleurs
    {
        /// <summary>
        /// Null until first assigned.
        /// </summary>
        private static string coul;
        public static string Coul
        {
            get
            {
                return Couleurs.coul;
            }
            set 
            {
                Couleurs.coul = value;
            }
        }
    }
}
