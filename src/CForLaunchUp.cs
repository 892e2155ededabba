using System;
using System.Collections.Generic;
using System.IO;

namespace RenbeRix
{
    /// <summary>
    /// The program's edition and usage state. It starts as the free edition; nothing in the
    /// program activates a licence.
    /// </summary>
    public static class CForLaunchUp
    {
        public static string m_Universal_Name = "Obveza Free MBOX Converter";
        public static bool m_bFreeVersion = true;
        public static bool m_bExpiredVersion = false;
        // Licensed quotas: number of files and total size in GB.
        public static int m_nTotalFile = 0;
        public static long m_nTotalSize = 0;
        public static List<string> m_UsedFiles = new List<string>();
        public static long m_UsedSize = 0;
        public static List<string> m_UsedFilesFree = new List<string>();
        public static List<string> m_UsedFilesNameFree = new List<string>();
        public static long m_UsedSizeFree = 0;

        // The IV and key of the usage record's AES, defined once for both windows.
        internal const string m_AesIV = "R7bX2qLp9VwT4mZc";
        internal const string m_AesKey = "k3N8sQv1XyZ6tB0uHc5LmW2pRj7GfD9a";

        /// <summary>
        /// Appends a line to the program's error log file.
        /// </summary>
        public static void WriteLog(string text)
        {
            try
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RenbeRix");
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, "ErrorLog.txt"), text);
            }
            catch (Exception)
            {
            }
        }
    }
}
