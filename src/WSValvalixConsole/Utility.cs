using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

namespace WSValvalixConsole
{
    public class Utility
    {
        /// <summary>
        /// Scrive nella cartella di lavoro un file scaricato dal servizio.
        /// </summary>
        public static bool CreateFile(string lvPath, byte[] lbBuffer, string lvFileName, ref string lvMessage)
        {
            try
            {
                File.WriteAllBytes(Path.Combine(lvPath, lvFileName), lbBuffer);
            }
            catch (Exception ex)
            {
                lvMessage = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Legge tutto il file; null se il file non esiste, così il chiamante segnala il file mancante.
        /// </summary>
        public static byte[] ConvertStreamToByteBuffer(string lvFileName)
        {
            return File.Exists(lvFileName) ? File.ReadAllBytes(lvFileName) : null;
        }

        /// <summary>
        /// Crea nella cartella di lavoro l'archivio 7z con i file indicati, con il 7z.exe della cartella del programma.
        /// </summary>
        public static bool ComprimiFile(string lvProgramPath, string lvWorkingPath, string lvArchivio, ArrayList lalFiles, ref string lvMessage)
        {
            string lvFileArchivio = Path.GetFullPath(Path.Combine(lvWorkingPath, lvArchivio));
            string lvArgs = @"a -t7z """ + lvFileArchivio + @"""";
            foreach (string lvFile in lalFiles)
            {
                lvArgs += @" """ + Path.GetFullPath(lvFile) + @"""";
            }
            File.Delete(lvFileArchivio);
            return Esegui7z(lvProgramPath, lvWorkingPath, lvArgs, ref lvMessage);
        }

        /// <summary>
        /// Estrae l'archivio 7z nella cartella di lavoro.
        /// </summary>
        public static bool DecomprimiFile(string lvProgramPath, string lvWorkingPath, string lvArchivio, ref string lvMessage)
        {
            return Esegui7z(lvProgramPath, lvWorkingPath, @"e -y """ + Path.GetFullPath(Path.Combine(lvWorkingPath, lvArchivio)) + @"""", ref lvMessage);
        }

        private static bool Esegui7z(string lvProgramPath, string lvWorkingPath, string lvArgs, ref string lvMessage)
        {
            try
            {
                ProcessStartInfo lvStartInfo = new ProcessStartInfo(Path.Combine(lvProgramPath, "7z.exe"), lvArgs);
                lvStartInfo.WorkingDirectory = lvWorkingPath;
                lvStartInfo.UseShellExecute = false;
                lvStartInfo.CreateNoWindow = true;
                lvStartInfo.RedirectStandardOutput = true;
                using (Process lvProc = Process.Start(lvStartInfo))
                {
                    string lvOutput = lvProc.StandardOutput.ReadToEnd();
                    lvProc.WaitForExit();
                    if (lvProc.ExitCode != 0)
                    {
                        lvMessage = lvOutput;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                lvMessage = ex.Message;
                return false;
            }
            return true;
        }
    }
}
