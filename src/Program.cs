using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Velbelio.DataRecovery.AutoUpdateUtil
{
    /// <summary>
    /// Post-update launcher: installs any pending downloaded files under its own folder, then
    /// always starts DataRecovery.exe from the same folder.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                string appFolder = Application.StartupPath;
                // The marker file decides whether to install; it is deleted only after all swaps
                // succeed, so a failure leaves it for the next run.
                if (File.Exists(appFolder + "\\update"))
                {                    
                    DirectoryInfo dir = new DirectoryInfo(appFolder);                    
                    try
                    {
                        updateFolder(dir);
                        File.Delete(appFolder + "\\update");
                    }
                    catch (Exception)
                    {
                        // A failed swap keeps the marker; DataRecovery.exe still starts below.
                    }
                    Process.Start(appFolder + "\\" + "DataRecovery.exe");                    
                }
                else
                {
                    Process.Start(appFolder + "\\" + "DataRecovery.exe");
                }
            }
            catch (Exception)
            {                
            }
        }

        private static void updateFolder(DirectoryInfo di)
        {
            //rename all the .upd.pending files
            FileInfo[] files = di.GetFiles("*.upd.pending");
            foreach (FileInfo file in files)
            {
                // Target is the path cut at the first ".upd.pending", e.g.
                // "C:\App\lib.dll.upd.pending" gives "C:\App\lib.dll".
                string targetFile = StringGetLeft(file.FullName, ".upd.pending", false);
                // The old file must be gone first because MoveTo fails when the target exists;
                // deleting a missing file is not an error.
                File.Delete(targetFile);
                Thread.Sleep(10);
                file.MoveTo(targetFile);
            }

            //subfolders
            DirectoryInfo[] childDIs = di.GetDirectories();
            foreach (DirectoryInfo childDI in childDIs)
            {
                // Recurses through every subfolder, so pending files at any depth get swapped.
                updateFolder(childDI);
            }
        }

        /// <summary>
        /// return top part of a string
        /// </summary>
        /// <param name="s">source string</param>
        /// <param name="mid">mid for split</param>
        /// <param name="include">if include the mid string</param>
        /// <returns></returns>
        public static string StringGetLeft(string s, string mid, bool include)
        {
            int iPos = s.IndexOf(mid);
            // Returns empty when mid is absent.
            if (iPos < 0) return "";

            if (include) iPos += mid.Length;

            return s.Substring(0, iPos);
        }
    }
}
