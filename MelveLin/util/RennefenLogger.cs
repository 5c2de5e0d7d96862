/*
 * Writes timestamped lines tagged INFO, WARN or ERROR to courier.log beside the executable,
 * appending anew on each call.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MelveLin.util
{
    /// <summary>
    /// Appends time, level and text to courier.log in the program's folder.
    /// </summary>
    public static class RennefenLogger
    {
        public static void info(string msg) { write("INFO", msg); }

        public static void warn(string msg) { write("WARN", msg); }

        public static void error(string msg) { write("ERROR", msg); }

        static void write(string level, string msg)
        {
            // The local clock is shown in 24-hour time, and nothing here catches a failed write,
            // so it throws to the caller.
            File.AppendAllText(Path.Combine(Application.StartupPath, "courier.log"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + msg + Environment.NewLine);
        }
    }
}
