/*
 * Keeps ten process-wide string values in static fields, each read and written through its own
 * property with no checks, so any caller sees the last value stored by any other.
 */
using System.Windows.Forms;
using System.Management;

namespace ValdeZo
{
	public static class Chk
	{
		/// <summary>
		/// Every field starts as null, so reads before any assignment return null.
		/// </summary>
		private static string chk01;
		private static string chk02;
		private static string chk03;
		private static string chk04;
		private static string chk05;
		private static string chk06;
		private static string chk07;
		private static string chk08;
		private static string chk09;
		/// <summary>
		/// The slots run 01 through 09 and then 16; there are no properties for 10 to 15.
		/// </summary>
		private static string chk16;
		public static string CHK01
		{
			get { return chk01; }
			set { chk01 = value; }
		}
		public static string CHK02
		{
			get { return chk02; }
			set { chk02 = value; }
		}
		public static string CHK03
		{
			get { return chk03; }
			set { chk03 = value; }
		}
		public static string CHK04
		{
			get { return chk04; }
			set { chk04 = value; }
		}
		public static string CHK05
		{
			get { return chk05; }
			set { chk05 = value; }
		}
		public static string CHK06
		{
			get { return chk06; }
			set { chk06 = value; }
		}
		public static string CHK07
		{
			get { return chk07; }
			set { chk07 = value; }
		}
		public static string CHK08
		{
			get { return chk08; }
			set { chk08 = value; }
		}
		public static string CHK09
		{
			get { return chk09; }
			set { chk09 = value; }
		}
		public static string CHK16
		{
			get { return chk16; }
			set { chk16 = value; }
		}
	}
}
