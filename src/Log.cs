/*
 * Appends timestamped text to a per-day log file in the ValdeZo\Log folder under roaming
 * application data, and on each write deletes any .dat file there not written for over 400 days.
 */
using System;
using System.IO;

using System.Threading;

namespace ValdeZo
{
    class Log
    {
        public String WLOG
        {
            set
            {
                ecritureLog(value);
            }
        }

        String ecritureLog(String texte)
        {
            try
            {
                // trouvé %appdata%
                String Appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (!Directory.Exists(Appdata + "\\ValdeZo\\Log"))
                {
                    Directory.CreateDirectory(Appdata + "\\ValdeZo\\Log");
                    Thread.Sleep(100);
                }
                // One file per local calendar day, named log plus the yyyyMMdd date and .dat;
                // AppendText creates it if absent.
                String datelog = (Appdata + "\\ValdeZo\\Log\\log" + String.Format("{0:yyyyMMdd}", DateTime.Now) + ".dat");

                String[] fichiers = Directory.GetFiles(Appdata + "\\ValdeZo\\Log\\", "*.dat");
                foreach (String f in fichiers)
                {
                    DateTime lastwritetime = File.GetLastWriteTime(f);
                    DateTime Xdate = DateTime.Now;
                    TimeSpan Xspan = Xdate - lastwritetime;
                    // Age counts from each file's last write time, so a file still being appended
                    // to is kept however old its first entry is.
                    if (Xspan.TotalDays > 400) File.Delete(f);
                }
                using (StreamWriter wLogs = File.AppendText(datelog))
                {
                    wLogs.WriteLine(String.Format("{0:yyyy-MM-dd HH-mm-ss}", DateTime.Now) + ":");
                    wLogs.WriteLine(texte);
                    wLogs.WriteLine("");
                }
                // The WLOG setter discards this result and the error text, so a failed write has
                // no visible effect.
                return "OK log";
            }
            catch { return "Err Write Log"; }
        }
    }
}
