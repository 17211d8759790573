/*
 * Appends timestamped, type-tagged lines to one text file. Check renames that file to a single
 * .old backup once it reaches a size limit. Both methods swallow every exception, so a logging
 * failure never reaches the caller.
 */
using System;
using System.IO;
using TypeLog = LogHelp.LogManager.TypeLog;

namespace WSValvalixConsole
{
    public class TxtLog
    {
        private string sFileName;

        public TxtLog(string fileName)
        {
            sFileName = fileName;
        }

        /// <summary>
        /// Gestioned File, make backup
        /// </summary>
        public void Check(int maxMB)
        {
            try
            {
                FileInfo log = new FileInfo(sFileName);
                // The limit is in mebibytes, so maxMB 5 gives 5 * 1024 * 1024 = 5,242,880 bytes.
                if (log.Exists && log.Length >= maxMB * 1024 * 1024)
                {
                    // Only one backup is kept, and the previous one is deleted so File.Move does
                    // not fail on an existing target.
                    if (File.Exists(sFileName + ".old"))
                        File.Delete(sFileName + ".old");
                    File.Move(sFileName, sFileName + ".old");
                }
            }
            catch { }
        }

        /// <summary>
        /// Write message in log TxtLog with type
        /// </summary>
        /// <param name="message">Message to write</param>
        /// <param name="info">Type of the message</param>
        public void Write(string message, TypeLog info)
        {
            if (string.IsNullOrEmpty(sFileName))
                return;

            try
            {
                string sMessage = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                // Each tag is five characters wide so messages line up, and other TypeLog values
                // get no tag.
                switch (info)
                {
                    case TypeLog.Error:
                        sMessage += " ERR ";
                        break;
                    case TypeLog.Information:
                        sMessage += "     ";
                        break;
                    case TypeLog.Warning:
                        sMessage += "  W  ";
                        break;
                }
                sMessage += message;

                // The file is opened in append mode and closed on every call, so no handle is held
                // between writes.
                StreamWriter sw = new StreamWriter(sFileName, true);
                sw.WriteLine(sMessage);
                sw.Close();
            }
            catch
            {
            }
        }

    }
}
