/*
 * Holds one process-wide string in a static field, null until first assigned.
 */
using System.Windows.Forms;
using System.Management;

namespace ValdeZo
{
	public static class Anim
	{
		private static string animation;
		public static string Animation
		{
			get { return animation; }
			set { animation = value; }
		}
	}
}
