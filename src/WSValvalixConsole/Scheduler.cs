/*
 * Runs as a hidden Windows Forms tray application that exchanges export files with a SOAP transfer
 * service on a timer. Main parses the command line and loads Settings.xml into static fields
 * before the form exists, and Scheduler_Load then starts a 10-second timer. Each tick may run a
 * scheduled batch program, run one exchange cycle, or poll the update service for remote actions
 * and post their results back. An exchange cycle validates the credentials, deletes files of
 * disabled categories, and packs sales, fidelity, purchase and table files into .7z archives with
 * an invio.txt header before uploading them. Downloads run only when nothing was sent in that
 * cycle. Every member is static except the form handlers, so all routines share the working path,
 * the credentials and one transfer proxy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Timers;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Collections.Specialized;

using System.Diagnostics;

using System.Xml;


using WSValvalixConsole.WsValvalix;

namespace WSValvalixConsole
{
    /// <summary>
    /// The form stays hidden and mainly hosts the message loop and the tray icon. Almost all logic
    /// is static and works on the static fields below, so it can run from the timer thread as well
    /// as from menu clicks.
    /// </summary>
    public class Scheduler : System.Windows.Forms.Form
    {
        #region private static fields
        /// <summary>
        /// Set in Scheduler_Load to the form caption plus the assembly version, and shown as the
        /// tray tooltip whenever SetNotifyIcon receives an empty message.
        /// </summary>
        private static string csApplicationTitle = string.Empty;
        /// <summary>
        /// Filled only by the -V argument. When this field and csFileNameRighe are both non-empty,
        /// the send routines process exactly these files instead of scanning the working folder
        /// with a mask.
        /// </summary>
        private static string csFileNameTeste = string.Empty;
        private static string csFileNameRighe = string.Empty;
        /// <summary>
        /// Read from cartella_locale and given a trailing separator by SetPath in
        /// InizializeGlobalVar, so that plain string concatenation and Path.Combine both produce
        /// valid paths.
        /// </summary>
        private static string csWorkingPath = string.Empty;
        /// <summary>
        /// A new TxtLog is built on this path for every write, so a path changed by a configuration
        /// reload applies from the next message on.
        /// </summary>
        private static string csWorkingLogFile = string.Empty;
        /// <summary>
        /// Copied from csUserId in InizializeGlobalVar. A first character of 'C' switches
        /// FileDaInviare and EliminaFileDaNonInviare to their alternate fixed file lists.
        /// </summary>
        private static string csCdFarmacia = string.Empty;
        /// <summary>
        /// Elapsed for a System.Timers.Timer is raised on a thread-pool thread. Each long step
        /// stops the timer and restarts it afterwards, so that no further ticks arrive while the
        /// work is running.
        /// </summary>
        private static System.Timers.Timer timer1;

        /// <summary>
        /// 0 is normal tray mode, 1 is config (set by the config arguments), 2 is -V single send,
        /// and 3 is -inviaora for one exchange then exit. 99 is set only while closing after an
        /// update, so that FormClosing lets the close through.
        /// </summary>
        private static int csMode = 0; 
        /// <summary>
        /// Returned by Main as the process exit code. It is set to 2 only after a successful
        /// update.
        /// </summary>
        private static int returnCode =0;
        private static string csUserId = string.Empty;
        private static string csPwd = string.Empty;
        /// <summary>
        /// A non-empty mask changes how FileDaInviare picks files when the code does not start with
        /// 'C', and in that case it makes EliminaFileDaNonInviare delete nothing.
        /// </summary>
        private static string csFileMask = string.Empty;
        /// <summary>
        /// These flags are read with bool.Parse in LetturaConfigurazione. A missing or non-boolean
        /// value throws there, and the whole configuration load fails.
        /// </summary>
        private static bool csInviaAcquisti = false;
        private static bool csInviaAnagrafiche = false;
        private static bool csInviaGiacenze = false;
        private static bool csInviaMagazzino = false;
        private static bool csInviaTabelle = false;
        private static bool csInviaVendite = false;
        private static bool csScaricaCard = false;
        private static bool csScaricaMancanti = false;
        /// <summary>
        /// When true, source text files are deleted after a successful upload. When false, they
        /// stay in the working folder and are picked up again on the next cycle.
        /// </summary>
        private static bool csCancellaFileOriginali = true;

        /// <summary>
        /// In minutes. Forced to at least 15 when no debugger is attached, and multiplied by 60 for
        /// the updater poller, which takes seconds.
        /// </summary>
        private static int csUpdateInterval = 15; //# minuti
        
        private static string csWsValvalixUrl = string.Empty;
        private static string csWsValvalixUpdateUrl = string.Empty;

        private static int startApplication=0;

        /// <summary>
        /// In minutes between exchange cycles, forced to at least 5 outside the debugger. It is
        /// compared against csLastSendDownload on every 10-second tick.
        /// </summary>
        private static int csSendDownloadInterval = 1; // # minuti

        /// <summary>
        /// Always reset to 15 by LetturaConfigurazione. No setting changes it.
        /// </summary>
        private static int csActionsInterval = 15; // # minuti

        /// <summary>
        /// When it differs from csWorkingPath and is not empty, CopyFromOldPath copies pending
        /// files from it into the current working folder at the start of each cycle.
        /// </summary>
        private static string csOldWorkingPath = string.Empty;

        /// <summary>
        /// The shared service proxy. ListFiles, GetFile and SendXmlFileVenditaFidelity create and
        /// dispose their own instance. SendFile, SendFileVenditaFidelity, SendFileAnagrafiche and
        /// SendFileInfoCard use whichever instance is current, which InizializeGlobalVar creates
        /// first.
        /// </summary>
        private static WsValvalix.TransferFiles csWsTransfer;

        /// <summary>
        /// Rebuilt by every InitSoapHeaderAuth call from csUserId and csPwd, and set to null after
        /// SendFileInfoCard and SendXmlFileVenditaFidelity.
        /// </summary>
        private static WsValvalix.ValvalixAuthHeader WsAuthentication;

        /// <summary>
        /// Carries error text out of GetValidateUser and CreaFileCards, whose callers log it or
        /// show it on the tray icon.
        /// </summary>
        private static string csMessage = string.Empty;

        /// <summary>
        /// The result of the last credential check. EseguiScambioDati compares it with the new
        /// result so that it logs only changes between connected and disconnected.
        /// </summary>
        private static bool csNetWorkStatus = true;

        /// <summary>
        /// Set to the load time in Scheduler_Load, so the first exchange waits one full
        /// csSendDownloadInterval. It is then updated after each cycle.
        /// </summary>
        private static DateTime csLastSendDownload;

        /// <summary>
        /// Left at DateTime.MinValue until the first actions run, so the very first timer tick
        /// already polls for remote actions.
        /// </summary>
        private static DateTime csLastActions;

        /// <summary>
        /// Set by /restart. It skips the configuration dialog and the single-instance check in
        /// Main.
        /// </summary>
        private static bool csRestartApp = false;

        /// <summary>
        /// The batch settings are optional keys. csBatchTime holds comma-separated HH:mm times,
        /// csBatchDay holds seven digits indexed by weekday, and csLastTimeBatch keeps a batch from
        /// running twice on the same date.
        /// </summary>
        private static string csBatchFile = string.Empty;
        private static string csBatchParm = string.Empty;
        private static string csBatchTime = string.Empty;
        private static string csBatchDay = string.Empty;
        private static string csBatchWorkingPath = string.Empty;
        private static DateTime csLastTimeBatch;


        #endregion

        #region private static methods

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem LogToolStripMenuItem;
        private ContextMenuStrip iconMenu;
        private ToolStripMenuItem Configurazioni;
        private ToolStripMenuItem VisualizzaLog;
        private ToolStripMenuItem InviaOra;
        private ToolStripMenuItem Esci;

        /// <summary>
        /// Static, like notifyIcon1, so that static code can reach it. InitializeComponent assigns
        /// both fields, so a second Scheduler instance would replace them.
        /// </summary>
        private static Microsoft.Samples.AppUpdater.AppUpdater appUpdater1;

        private static NotifyIcon notifyIcon1;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuToolStripMenuItem;
        private ToolStripMenuItem configurazioneToolStripMenuItem;
        private ToolStripMenuItem visualizzaLogToolStripMenuItem;
        private ToolStripMenuItem eSciToolStripMenuItem;
        private PictureBox pictureBox1;
        private Panel panel1;

        /// <summary>
        /// Calls TxtLog.Check with argument 2 on the working log file. It runs before every
        /// exchange, both timed and manual.
        /// </summary>
        private static void CheckEventLog()
        {
            TxtLog cscLog = new TxtLog(csWorkingLogFile);
            cscLog.Check(2);
            return;
        }

        /// <summary>
        /// Scrive un messaggio nel file di log.
        /// </summary>
        /// <param name="type">Tipo di log</param>
        /// <param name="lvMessage">Messaggio da scrivere nel file di log</param>
        private static void CreateEventLog(LogHelp.LogManager.TypeLog type, string lvMessage)
        {
            // A fresh logger per call, so no file handle is kept open between messages.
            TxtLog cscEventLog = new TxtLog(csWorkingLogFile);

            cscEventLog.Write(lvMessage, type);

            return;
        }

        /// <summary>
        /// Appends a directory separator only when the last separator is not already the final
        /// character. For example "C:\data" has its last separator at 2, which is less than 6, so
        /// it becomes "C:\data\". "C:\data\" has it at 7, which equals the length minus one, so it
        /// is returned unchanged. An empty string is also returned unchanged.
        /// </summary>
        private static string SetPath(string lvPath)
        {
            int li_len = lvPath.LastIndexOf(Path.DirectorySeparatorChar);

            if (li_len < lvPath.Length - 1)
            {
                lvPath += Path.DirectorySeparatorChar;
            }

            return lvPath;
        }
        
        /// <summary>
        /// Deletes only if the file exists. Any error is logged rather than thrown, so a locked
        /// file never aborts the send sequence. Callers pass full paths, and Path.Combine with a
        /// rooted second part yields that path itself in the message.
        /// </summary>
        private static void DeleteFile(string filesend)
        {
            try
            {
                FileInfo cfi = new FileInfo(filesend);
                if (cfi.Exists == true)
                {
                    cfi.Delete();
                }
            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in cancellazione file " + Path.Combine(Scheduler.csWorkingPath, filesend) + " ERR : " + ex.Message);
            }
            return;
        }

        /// <summary>
        /// Needs csWsTransfer to be non-null. It attaches fresh credentials to the proxy's SOAP
        /// header and raises the call timeout to 300000 ms, so large archives have five minutes to
        /// upload.
        /// </summary>
        private static void InitSoapHeaderAuth()
        {
            // Initizlize a SOAP Header object for authentication
            Scheduler.WsAuthentication = new ValvalixAuthHeader();
            Scheduler.WsAuthentication.Username = Scheduler.csUserId;
            Scheduler.WsAuthentication.Password = Scheduler.csPwd;
            Scheduler.csWsTransfer.ValvalixAuthHeaderValue = Scheduler.WsAuthentication;

            csWsTransfer.Timeout = 300000;//5minuti

            return;
        }

        /// <summary>
        /// Builds a new proxy, asks the service for file names matching the mask, and returns null
        /// on a service-side or transport failure. The error is logged either way, and the proxy is
        /// disposed in every case.
        /// </summary>
        private static string[] ListFiles(string FileMask)
        {
            string[] sFile = null;
            string lvMessage = string.Empty;

            try
            {
                Scheduler.csWsTransfer = new TransferFiles();
                Scheduler.csWsTransfer.Url = Scheduler.csWsValvalixUrl;

                InitSoapHeaderAuth();

                if ((sFile = csWsTransfer.ListFiles(FileMask, ref lvMessage)) == null)
                {
                    CreateEventLog(LogHelp.LogManager.TypeLog.Error, lvMessage);
                }

            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in richiesta elenco files " + FileMask + ". ERROR: " + ex.Message);
            }
            finally
            {
                Scheduler.csWsTransfer.Dispose();
            }

            return sFile;
        }

        /// <summary>
        /// Downloads one named file and writes it into csWorkingPath under the same name through
        /// Utility.CreateFile. It returns true only when both the download and the write succeed. A
        /// null download simply returns false without logging.
        /// </summary>
        private static bool GetFile(string FileName)
        {
            bool lbRet = false;
            byte[] lbFileCopy;

            string lvMessage = string.Empty;

            try
            {
                Scheduler.csWsTransfer = new TransferFiles();
                Scheduler.csWsTransfer.Url = Scheduler.csWsValvalixUrl;

                InitSoapHeaderAuth();

                if ((lbFileCopy = csWsTransfer.Download(FileName, ref lvMessage)) != null)
                {
                    if ((lbRet = Utility.CreateFile(Scheduler.csWorkingPath, lbFileCopy, FileName, ref lvMessage)) != true)
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Error in CreateFile: " + lvMessage);
                    }
                }

            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in richiesta file " + FileName + ". ERROR: " + ex.Message);
            }
            finally
            {
                Scheduler.csWsTransfer.Dispose();
            }

            return lbRet;
        }

        /// <summary>
        /// Uploads an already built archive of table files. The returned message is the protocol on
        /// success or the error on failure. The archive is then deleted whatever the outcome, so
        /// the next cycle rebuilds it from the source files, which the caller deletes only after
        /// success.
        /// </summary>
        private static bool SendFileAnagrafiche(string fullpath, string nrProgressivo, string cdSales,string FileSend)
        {
            byte[] lbFileCopy;
            string lvMessage = string.Empty;

            bool lbRetOperation = true;

            try
            {
                lbFileCopy = Utility.ConvertStreamToByteBuffer(Path.Combine(fullpath, FileSend));

                InitSoapHeaderAuth();

                if (File.Exists(Path.Combine(fullpath, FileSend)) == false)
                {
                    CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Impossibile trovare il file archivio " + Path.Combine(fullpath, FileSend) + " da inviare ");
                    return false;
                }

                if (csWsTransfer.UpLoad(nrProgressivo, lbFileCopy, FileSend, ref lvMessage) == false)
                {
                    CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in invio file " + FileSend + ". ERROR: " + lvMessage);
                    lbRetOperation = false;
                }
                else
                {
                    CreateEventLog(LogHelp.LogManager.TypeLog.Information, @"Inviato file " + FileSend + ". Protocollo di invio: " + lvMessage);
                }

                DeleteFile(Path.Combine(fullpath, FileSend));

            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in SendFileAnagrafiche. ERROR: " + ex.Message);
                lbRetOperation = false;
            }

            return lbRetOperation;
        }

        /// <summary>
        /// Uploads a sales/fidelity archive. When giornaliero is true, the daily service call
        /// returns a plain bool. Otherwise the service returns a string that may carry card data,
        /// which is written to a .Card.txt file. The archive and invio.txt are removed afterwards
        /// whether or not the upload succeeded.
        /// </summary>
        private static bool SendFileVenditaFidelity(string fullpath, string cdSales, string filezip, string FileTesta, string FileRighe, bool giornaliero)
        {
            byte[] lbFileCopy;
            string lvMessage = string.Empty, lvMessageNotify = string.Empty;

            bool lbRetOperation = true;

            string lvResult = string.Empty;
            DateTime dtModified = DateTime.Now;
            string CdFidCard = string.Empty;
            string IsFid = string.Empty, IsSEC = string.Empty;
            string sMessageNoRecord = string.Empty;

            try
            {
                lbFileCopy = Utility.ConvertStreamToByteBuffer(Path.Combine(fullpath, filezip));

                if (File.Exists(Path.Combine(fullpath, filezip)) == false)
                {
                    CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Impossibile trovare il file archivio " + Path.Combine(fullpath, filezip) + " da inviare");
                    return false;
                }

                InitSoapHeaderAuth();

                if (giornaliero == false)
                {

                    sMessageNoRecord = csWsTransfer.UploadVenditeCardFid(lbFileCopy, filezip, FileTesta, FileRighe, ref lvMessage);

                    // The call fails when the reply is empty, or when it is "NO RECORD" together
                    // with an error message. A reply of "ALL", or "NO RECORD" with no message,
                    // counts as success and produces no notification.
                    if (string.IsNullOrEmpty(sMessageNoRecord) || (sMessageNoRecord ==@"NO RECORD" && string.IsNullOrEmpty(lvMessage) == false))
                    {
                        lvMessageNotify = lvMessage;
                        lbRetOperation = false;
                    }
                    else if (sMessageNoRecord != @"ALL" && sMessageNoRecord != @"NO RECORD")
                    {
                        lvMessageNotify = @"Inviati file vendita / fidelity: " + FileTesta;
                        System.IO.StringReader lvXmlInfoCard = new System.IO.StringReader(sMessageNoRecord);

                        DataSet lvDsInfoCard = new DataSet();

                        lvDsInfoCard.ReadXml(lvXmlInfoCard);

                        if (lvDsInfoCard.Tables.Count > 0)
                        {
                            CdFidCard = lvDsInfoCard.Tables[0].Rows[0]["CdFidCard"].ToString();
                            lvResult = lvDsInfoCard.Tables[0].Rows[0]["CreditBalance"].ToString();
                            dtModified = DateTime.Now;
                            // A single space stands for a null flag, which keeps the fixed-width
                            // layout that CreazioneFileCard writes.
                            IsFid = @" ";
                            IsSEC = @" ";

                            if (lvDsInfoCard.Tables[0].Rows[0]["IsFidelity"] != System.DBNull.Value)
                            {
                                IsFid = lvDsInfoCard.Tables[0].Rows[0]["IsFidelity"].ToString();
                            }

                            if (lvDsInfoCard.Tables[0].Rows[0]["IsSEC"] != System.DBNull.Value)
                            {
                                IsSEC = lvDsInfoCard.Tables[0].Rows[0]["IsSEC"].ToString();
                            }

                            CreazioneFileCard(CdFidCard, lvResult, dtModified, IsFid, IsSEC);
                        }
                    }
                }
                else
                {
                    if ((lbRetOperation = csWsTransfer.UploadVenditeCardFidGiornaliero(lbFileCopy, filezip, FileTesta, FileRighe, ref lvMessage)) != true)
                    {
                        lvMessageNotify = lvMessage;
                        lbRetOperation = false;
                    }
                    else
                    {
                        lvMessageNotify = @"Inviati file vendita / fidelity  : " + FileTesta;
                    }
                }

                // Success and failure are both logged and shown on the tray icon, but only when a
                // message was produced. A silent "ALL" or "NO RECORD" skips this block.
                if (string.IsNullOrEmpty(lvMessageNotify) == false)
                {
                    CreateEventLog(lbRetOperation == true ? LogHelp.LogManager.TypeLog.Information: LogHelp.LogManager.TypeLog.Error, lvMessageNotify);

                    SetNotifyIcon(lvMessageNotify, lbRetOperation == true ? IconNotifyError.OnLine : IconNotifyError.Errore);

                    if (lbRetOperation == false)
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Information, "err in sendfilevenditafidelity");
                    }
                }

                // The text files are removed only after a successful upload. After a failure they
                // stay in place for the next cycle's retry.
                if (Scheduler.csCancellaFileOriginali && lbRetOperation)
                {
                    DeleteFile(Path.Combine(fullpath, FileTesta));
                    DeleteFile(Path.Combine(fullpath, FileRighe));
                }

            }
            catch (Exception ex)
            {
                lbRetOperation = false;

                CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in SendFileVenditaFidelity. ERROR: " + ex.Message);
            }

            // Runs outside the try, so the archive and invio.txt are removed even after an
            // exception. The early return for a missing archive skips it.
            DeleteFile (Path.Combine(fullpath, "invio.txt"));
            DeleteFile (Path.Combine(fullpath, filezip));

            return lbRetOperation;
        }

        /// <summary>
        /// Uploads info_card.txt. The service answers with card XML, which CreaFileCards turns into
        /// a .Card.txt file. An empty answer counts as failure. The shared proxy is disposed and
        /// the auth header cleared in every case.
        /// </summary>
        private static bool SendFileInfoCard(string fullpath, string cdSales,string lvFileInfoCard)
        {
            byte[] lbFileCopy;

            string lvErrorMessage = string.Empty;

            bool lbRetOperation = true;

            string lvXmlInfoCard = string.Empty;

            try
            {
                lbFileCopy = Utility.ConvertStreamToByteBuffer(Path.Combine(fullpath, lvFileInfoCard));

                if (File.Exists(Path.Combine(fullpath, lvFileInfoCard)) == false)
                {
                    CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Impossibile trovare il file " + Path.Combine(fullpath, lvFileInfoCard) + " da inviare ");
                    return false;
                }

                InitSoapHeaderAuth();

                lvXmlInfoCard = csWsTransfer.UploadInfoCardFid(lbFileCopy, lvFileInfoCard, ref lvErrorMessage);
                if (string.IsNullOrEmpty (lvXmlInfoCard) == false )
                {
                    // On failure CreaFileCards leaves its error in csMessage rather than logging
                    // it, so it is logged here.
                    if ((lbRetOperation = CreaFileCards(fullpath, lvXmlInfoCard)) == false)
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Error, csMessage);
                    }
                    else
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Information, "Recupero informazioni CARD");
                    }
                }
                else
                {
                    lbRetOperation = false;
                }

                if (Scheduler.csCancellaFileOriginali && lbRetOperation)
                {
                    DeleteFile(Path.Combine(fullpath, lvFileInfoCard));
                }

            }
            catch (Exception ex)
            {
                lbRetOperation = false;
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in SendFileInfoCard. ERROR: " + ex.Message);
            }
            finally
            {
                Scheduler.csWsTransfer.Dispose();
                WsAuthentication = null;
            }

            return lbRetOperation;
        }
        /// <summary>
        /// Sends the working folder's info_card.txt if present. If the file is absent it returns
        /// true without calling the service. The loop only keeps the last matched name, and the
        /// exact-name pattern matches at most one file.
        /// </summary>
        private static bool InvioInfoCard(ref bool Inviati)
        {
            bool lbRis = true;

            DirectoryInfo lvDir;
            FileInfo lvFileInfo;
            FileInfo[] lvFiles;

            try
            {
                string sNameFile = string.Empty;
                
                lvDir = new DirectoryInfo(Scheduler.csWorkingPath);
                lvFiles = lvDir.GetFiles("info_card.txt");
                
                if (lvFiles.Length == 0)
                {
                    return lbRis;
                }

                for(int i=0;i<lvFiles.Length;i++ )
                {
                    sNameFile = lvFiles[i].Name;
                }

                lbRis = SendFileInfoCard(Scheduler.csWorkingPath, Scheduler.csCdFarmacia,sNameFile);
                if (lbRis == true)
                {
                    if (Scheduler.csCancellaFileOriginali)
                    {
                        lvFileInfo = new FileInfo(sNameFile);
                        if (lvFileInfo.Exists == true)
                        {
                            lvFileInfo.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lbRis = false;
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore in InvioInfoCard. ERROR: " + ex.Message);
            }

            return lbRis;
        }
        
        /// <summary>
        /// Sends one fidelity XML file as a string and saves the service's XML answer as
        /// &lt;code&gt;.Card.xml in the same folder. The code is the inner text of the first node
        /// three levels down. The source file is deleted only when an answer came back and deletion
        /// is enabled.
        /// </summary>
        private static void SendXmlFileVenditaFidelity(string fullpath, string cdSales, string FileXml)
        {
            string lvMessage = string.Empty;

            string lvRetCards = string.Empty;
            string lvCdAZ = string.Empty;
            string lvFileDest = string.Empty;

            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities referenced by
                // the file.
                doc.XmlResolver = null;

                doc.Load(Path.Combine(fullpath, FileXml));

                Scheduler.csWsTransfer = new TransferFiles();
                Scheduler.csWsTransfer.Url = Scheduler.csWsValvalixUrl;

                InitSoapHeaderAuth();

                lvRetCards = csWsTransfer.XmlUploadVenditeCardFid(doc.InnerXml, ref lvMessage);

                if (string.IsNullOrEmpty(lvRetCards) == true)
                {
                    CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in invio file xml. ERROR: " + lvMessage);
                }
                else
                {   
                    // The same XmlDocument is reused and now holds the reply, not the uploaded
                    // file.
                    doc.LoadXml(lvRetCards);
                    lvCdAZ = doc.ChildNodes[0].ChildNodes[0].ChildNodes[0].InnerText;
                    lvFileDest = Path.Combine(fullpath, lvCdAZ + ".Card.xml"); 
                    if (File.Exists(lvFileDest) == true)
                    {
                        File.Delete (lvFileDest);
                    }

                    doc.PreserveWhitespace = false;
                    doc.Save(lvFileDest);
                    CreateEventLog(LogHelp.LogManager.TypeLog.Information, "Inviati dati vendita/fidelity: " + lvFileDest);
                }

                if (Scheduler.csCancellaFileOriginali && string.IsNullOrEmpty(lvRetCards) == false)
                {
                    DeleteFile(Path.Combine(fullpath, FileXml));
                }
            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in SendXmlFileVenditaFidelity. ERROR: " + ex.Message);
            }
            finally
            {
                Scheduler.csWsTransfer.Dispose();
                WsAuthentication = null;
            }

            return;
        }

        /// <summary>
        /// Uploads a plain sales or purchase archive. It logs and notifies the protocol on success
        /// or the error on failure, then always deletes the archive. The text files inside it are
        /// deleted by the caller.
        /// </summary>
        private static bool SendFile(string fullpath, string cdSales, string filezip, string FileTesta, string FileRighe)
        {
            byte[] lbFileCopy;
            string lvMessage = string.Empty, lvMessageNotify = string.Empty;

            bool lbRetOperation = true;

            try
            {
                lbFileCopy = Utility.ConvertStreamToByteBuffer(Path.Combine(fullpath, filezip));

                if (File.Exists(Path.Combine (fullpath,filezip)) == false)
                {
                    CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Impossibile trovare il file archivio " + Path.Combine(fullpath,filezip) + " da inviare ");
                    return false;
                }

                InitSoapHeaderAuth();

                if ((lbRetOperation =csWsTransfer.UploadVendite(lbFileCopy, filezip, FileTesta, FileRighe, ref lvMessage)) != true)
                {
                    lvMessageNotify = @"Errore in invio file " + filezip + ". ERROR: " + lvMessage;
                }
                else
                {
                    lvMessageNotify = @"Inviati file: " + FileTesta + ". Protocollo di invio: " + lvMessage;
                }

                
                if (string.IsNullOrEmpty(lvMessageNotify) == false)
                {
                    CreateEventLog(lbRetOperation == true ? LogHelp.LogManager.TypeLog.Information : LogHelp.LogManager.TypeLog.Error, lvMessageNotify);

                    SetNotifyIcon(lvMessageNotify, lbRetOperation == true ? IconNotifyError.OnLine : IconNotifyError.Errore);

                    if (lbRetOperation == false)
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Information, "err in sendfilevenditafidelity");

                    }
                    
                }


                DeleteFile(Path.Combine (fullpath,filezip));

            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, @"Errore in SendFile. ERROR: " + ex.Message);
                lbRetOperation = false;
            }

            return lbRetOperation;
        }

        /// <summary>
        /// Writes one fixed-layout line to &lt;CdCard&gt;.Card.txt in the working folder. The line
        /// is the card code, the credits text as given (not padded), the date as four-digit year
        /// plus two-digit month and day, the two one-character flags, and then a fixed run of
        /// spaces. For example "A1", "15", flags "S" and " " give "A115", eight date digits, "S", a
        /// space, and the padding.
        /// </summary>
        private static bool CreazioneFileCard(string CdCard, string credits, DateTime dtModified, string isFid, string isSEC)
        {
            bool liRet = true;
            StringBuilder lvStrBuilder;
            StreamWriter lvFront = null;

            try
            {
                if (File.Exists(Path.Combine(Scheduler.csWorkingPath, CdCard + ".Card.txt")))
                {
                   File.Delete( Path.Combine(Scheduler.csWorkingPath, CdCard + ".Card.txt"));
                }
                
                
                // append is false, so the file is overwritten. An existing file was already
                // deleted just above.
                lvFront = new StreamWriter(Path.Combine(Scheduler.csWorkingPath, CdCard + ".Card.txt"), false);

                lvStrBuilder = new StringBuilder();
                lvStrBuilder.Append(CdCard);
                lvStrBuilder.Append (credits);
                lvStrBuilder.Append(dtModified.Year.ToString("0000") + dtModified.Month.ToString("00") + dtModified.Day.ToString("00"));
                lvStrBuilder.Append(isFid);
                lvStrBuilder.Append(isSEC);
                lvStrBuilder.Append(@"                                             ");

               lvFront.WriteLine(lvStrBuilder.ToString());
            }
            catch (Exception ex)
            {
                liRet = false;
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore in creazione file " + CdCard + ".Card.txt. ERROR: " + ex.Message);
            }
            finally
            {
                if (lvFront != null)
                {
                    lvFront.Close();
                }
            }

            return liRet;
        }



        /// <summary>
        /// Turns the service's card XML into a single &lt;first CdFidCard&gt;.Card.txt in fullpath,
        /// one line per row, with every row written into the file named after the first row. An
        /// empty table creates no file and still returns true. Errors go into csMessage and make
        /// the method return false.
        /// </summary>
        private static bool CreaFileCards(string fullpath, string lvXmlInfoCard)
        {
            
            bool liRet = true;
            StringBuilder lvStrBuilder;
            StreamWriter lvFront = null;
            DataTable lvDtInfoCard;
            DataSet lvDsInfoCard;

            try
            {
                StringReader lvXmlInfoCard1 = new StringReader(lvXmlInfoCard);

                lvDsInfoCard = new DataSet();

                lvDsInfoCard.ReadXml(lvXmlInfoCard1);

                if (lvDsInfoCard.Tables.Count > 0)
                {

                    lvDtInfoCard = lvDsInfoCard.Tables[0];
                    if (lvDtInfoCard.Rows.Count > 0)
                    {
                        lvFront = new StreamWriter(Path.Combine(fullpath,  lvDtInfoCard.Rows[0]["CdFidCard"].ToString() + ".Card.txt"), false);

                    }
                    foreach (DataRow lvDr in lvDtInfoCard.Rows)
                    {
                        lvStrBuilder = new StringBuilder();
                        lvStrBuilder.Append(lvDr["CdFidCard"]);
                        // The balance must parse as an integer and is zero-padded to eight digits,
                        // so 150 becomes "00000150". A non-numeric value throws and lands in the
                        // catch.
                        lvStrBuilder.Append(int.Parse(lvDr["CreditBalance"].ToString()).ToString("00000000"));

                        
                        if (lvDr["DtModified"] != System.DBNull.Value)
                        {
                            lvStrBuilder.Append(lvDr["DtModified"].ToString());
                        }
                        else
                        {
                            // Eight spaces keep the date column the same width when the date is
                            // null. Single spaces do the same for the two flag columns below.
                            lvStrBuilder.Append(@"        ");
                        }

                        if (lvDr["IsFidelity"] != System.DBNull.Value)
                        {
                            lvStrBuilder.Append(lvDr["IsFidelity"].ToString());
                        }
                        else
                        {
                            lvStrBuilder.Append(@" ");
                        }

                        if (lvDr["IsSEC"] != System.DBNull.Value)
                        {
                            lvStrBuilder.Append(lvDr["IsSEC"].ToString());
                        }
                        else
                        {
                            lvStrBuilder.Append(@" ");
                        }


                        lvStrBuilder.Append(@"                                             ");
                        lvFront.WriteLine(lvStrBuilder.ToString());

                    }
                }
            }
            catch (Exception ex)
            {
                csMessage = @"Errore in fase di scrittura file Card.txt. ERRORE: " + ex.Message;
                liRet = false;
            }
            finally
            {
                if (lvFront != null)
                {
                    lvFront.Close();
                }
            }

            return liRet;
        }

        /// <summary>
        /// Writes invio.txt only when no invio.7z exists in the working folder. The file is one
        /// tab-separated line of user id, the current time in sortable "s" format, and the running
        /// assembly's version. It is packed into every outgoing archive.
        /// </summary>
        private static bool CreazioneFileInvio()
        {
            bool lbRis = true;

            if (File.Exists(Path.Combine(Scheduler.csWorkingPath, "invio.7z")) == false)
            {
                try
                {
                    FileStream lvFS = new FileStream(Path.Combine(Scheduler.csWorkingPath, "invio.txt"), FileMode.Create, FileAccess.Write, FileShare.None);
                    StreamWriter lvSw = new StreamWriter(lvFS);
                    string lvStrWr = Scheduler.csUserId + "\t";
                    //Datetime in formato "s" => 2006-04-10T17:35:46
                    lvStrWr = lvStrWr + String.Format("{0:s}", DateTime.Now) + "\t";
                    lvStrWr += Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    lvSw.WriteLine(lvStrWr);
                    lvSw.Flush();
                    lvSw.Close();
                    lvFS.Close();
                    lvFS.Dispose();
                }
                catch (Exception ex)
                {
                    lbRis = false;
                    CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore in creazione file invio.txt. ERROR: " + ex.Message);
                }
            }

            return lbRis;
        }

        /// <summary>
        /// Aggiunge alla lista i file della cartella di lavoro che corrispondono alla maschera,
        /// con gli eventuali file righe corrispondenti.
        /// </summary>
        /// <param name="file">Lista dei file</param>
        /// <param name="nome">Maschera dei file da cercare</param>
        /// <param name="erighe">Aggiunge anche il file righe corrispondente</param>
        private static void AggiungiFile(StringCollection file, string nome, bool erighe)
        {
            // Each match is recorded by its base name with a .txt extension, whatever its real
            // extension.
            foreach (string tmp in Directory.GetFiles(Scheduler.csWorkingPath, nome))
            {
                string f = Path.GetFileNameWithoutExtension(tmp);
                if (erighe == true)
                {
                    // Strips the first five characters and prefixes "Righe". For example
                    // TesteVendite000123 gives RigheVendite000123.txt, so the rows file pairs with
                    // its header file.
                    file.Add("Righe" + f.Substring(5) + ".txt");
                }
                file.Add(f + ".txt");
            }
        }

        /// <summary>
        /// Returns the names of the table files that may be sent, always ending with invio.txt. A
        /// code starting with 'C' gets the shorter fixed list. Otherwise a non-empty mask selects
        /// matching working-folder files, and an empty mask gets the longer fixed list. The names
        /// may not exist on disk, and callers check.
        /// </summary>
        private static string[] FileDaInviare()
        {
            StringCollection coll;
            coll = new StringCollection();
            String cf = Scheduler.csCdFarmacia;
            String mask = Scheduler.csFileMask;
            if (cf[0] == 'C')
            {

                coll.Add("ModalitaPagamento.txt");
                coll.Add("CondizioniPagamento.txt");
                coll.Add("Reparto.txt");
                coll.Add("Magazzino.txt");
                coll.Add("CausaliConsegna.txt");
                coll.Add("CausaliMagazzino.txt");
                coll.Add("Anagrafiche.txt");
                coll.Add("Giacenze.txt");
                coll.Add("quadrature.txt");
                coll.Add("sessione.txt");
                coll.Add("FPFC_estrazioni.txt");
                coll.Add("FPFC_quadrature.txt");
                coll.Add("FPFC_sessione.txt");
                coll.Add("valoregiacenze.txt");
                coll.Add("criterivalorizzazionemagazzino.txt");
            }
            else
            {
                if (mask != "")
                {
                    // A mask such as "Export.txt" becomes "Export.*", so files of any extension
                    // with that base name match.
                    if (mask.EndsWith(".txt") == true)
                        mask = mask.Substring(0, mask.Length - 4) + ".*";
                    AggiungiFile(coll, mask, false);
                }
                else
                {
                    coll.Add("ModalitaPagamento.txt");
                    coll.Add("CondizioniPagamento.txt");
                    coll.Add("Settore.txt");
                    coll.Add("Reparto.txt");
                    coll.Add("Magazzino.txt");
                    coll.Add("Operatore.txt");
                    coll.Add("Terminale.txt");
                    coll.Add("CausaliVenditaBanco.txt");
                    coll.Add("CausaliMagazzino.txt");
                    coll.Add("Anagrafiche.txt");
                    coll.Add("Giacenze.txt");
                    coll.Add("quadrature.txt");
                    coll.Add("sessione.txt");
                    coll.Add("FPFC_estrazioni.txt");
                    coll.Add("FPFC_quadrature.txt");
                    coll.Add("FPFC_sessione.txt");
                    coll.Add("FPFC_Operatore.txt");
                    coll.Add("FPFC_Terminale.txt");
                    coll.Add("FPFC_CausaliVenditaBanco.txt");
                    coll.Add("valoregiacenze.txt");
                    coll.Add("criterivalorizzazionemagazzino.txt");
                }
            }

            coll.Add("invio.txt");
            string[] result = new string[coll.Count];
            coll.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Deletes, before sending, the files of every category whose send flag is off, so that
        /// they are neither uploaded nor left to pile up. MovMagazzino files are deleted in both
        /// branches whatever the flags say. With a mask set and a code not starting with 'C',
        /// nothing is deleted.
        /// </summary>
        private static void EliminaFileDaNonInviare()
        {
            try
            {
                StringCollection coll;
                coll = new StringCollection();
                String cf = Scheduler.csCdFarmacia;
                String mask = Scheduler.csFileMask;
                if (cf[0] == 'C')
                {
                    if (Scheduler.csInviaTabelle == false)
                    {
                        coll.Add("ModalitaPagamento.txt");
                        coll.Add("CondizioniPagamento.txt");
                        coll.Add("Reparto.txt");
                        coll.Add("Magazzino.txt");
                        coll.Add("CausaliConsegna.txt");
                        coll.Add("CausaliMagazzino.txt");
                    }
                    if (Scheduler.csInviaAnagrafiche == false)
                    {
                        coll.Add("Anagrafiche.txt");
                    }
                    if (Scheduler.csInviaGiacenze == false)
                    {
                        coll.Add("Giacenze.txt");
                    }
                    AggiungiFile(coll, "MovMagazzino*.*", false);
                    if (Scheduler.csInviaAcquisti == false)
                    {
                        AggiungiFile(coll, "TesteAcquisti*.*", true);
                    }
                    if (Scheduler.csInviaVendite == false)
                    {
                        AggiungiFile(coll, "TesteConsegne*.*", true);
                    }
                }
                else
                {
                    if (mask != "")
                    {
                        return;
                    }
                    if (Scheduler.csInviaTabelle == false)
                    {
                        coll.Add("ModalitaPagamento.txt");
                        coll.Add("CondizioniPagamento.txt");
                        coll.Add("Settore.txt");
                        coll.Add("Reparto.txt");
                        coll.Add("Magazzino.txt");
                        coll.Add("Operatore.txt");
                        coll.Add("Terminale.txt");
                        coll.Add("CausaliVenditaBanco.txt");
                        coll.Add("CausaliMagazzino.txt");
                    }
                    if (Scheduler.csInviaAnagrafiche == false)
                    {
                        coll.Add("Anagrafiche.txt");
                    }
                    if (Scheduler.csInviaGiacenze == false)
                    {
                        coll.Add("Giacenze.txt");
                    }
                    AggiungiFile(coll, "MovMagazzino*.*", false);
                    if (Scheduler.csInviaAcquisti == false)
                    {
                        AggiungiFile(coll, "TesteAcquisti*.*", true);
                    }
                    if (Scheduler.csInviaVendite == false)
                    {
                        AggiungiFile(coll, "TesteVendite*.*", true);
                        // Fidelity header, rows and XML files are deleted only when both sales and
                        // card handling are off, because fidelity files are sent only inside the
                        // sales step with card handling on.
                        if (Scheduler.csScaricaCard == false)
                        {
                            AggiungiFile(coll, "TesteFidelity*.txt", true);
                            AggiungiFile(coll, "TesteFidelity*.xml", false);
                        }
                    }
                }

                string[] result = new string[coll.Count];
                coll.CopyTo(result, 0);
                FileInfo fi;
                foreach (string tmp in result)
                {
                    fi = new FileInfo(Path.Combine(Scheduler.csWorkingPath, tmp));
                    if (fi.Exists == true)
                    {
                        fi.Delete();
                    }
                }
            }
            catch
            {
                // Se un file da non inviare non si cancella, lo scambio si ferma e lo registra
                throw;
            }
        }

        /// <summary>
        /// Packs every existing file from FileDaInviare except invio.txt into ANAGRAFICHE.7z, adds
        /// a fresh invio.txt, and uploads the archive. The source files are deleted after success
        /// when deletion is enabled. inviati reports whether the upload succeeded, and the return
        /// value only reports exceptions.
        /// </summary>
        private static bool InvioTracciatiAnagrafiche(ref bool inviati)
        {
            bool lbRis = true;
            string lvMessage = string.Empty;
            FileInfo lvFileInfo;
            string[] lvFiles;
            string lvProgressivo = string.Empty;
            ArrayList lalFileDaSpedire = new ArrayList();

            inviati = false;

            try
            {
                lvFiles = FileDaInviare();
                foreach (string lvFile in lvFiles)
                {
                    lvFileInfo = new FileInfo(Path.Combine(Scheduler.csWorkingPath, lvFile));
                    if (lvFileInfo.Exists == true && lvFileInfo.Name.ToUpper() != "INVIO.TXT")
                    {
                        lalFileDaSpedire.Add(lvFileInfo.FullName);
                    }
                }

                if (lalFileDaSpedire.Count > 0)
                {
                    string archivio = "ANAGRAFICHE.7z";
                    if (!lalFileDaSpedire.Contains("invio.txt"))
                    {
                        CreazioneFileInvio();
                        lalFileDaSpedire.Add(Path.Combine(Scheduler.csWorkingPath, "invio.txt"));
                    }

                    // Utility.ComprimiFile gets the current directory as its first argument, and
                    // the archive is written into the working folder.
                    if (Utility.ComprimiFile(Path.GetFullPath("."), Scheduler.csWorkingPath, archivio, lalFileDaSpedire, ref lvMessage) == true)
                    {
                        inviati = SendFileAnagrafiche(Scheduler.csWorkingPath, lvProgressivo, Scheduler.csCdFarmacia, archivio);
                        if (inviati == true && Scheduler.csCancellaFileOriginali == true)
                        {
                            foreach (string myFiles in lalFileDaSpedire)
                            {
                                lvFileInfo = new FileInfo(myFiles);
                                if (lvFileInfo.Exists == true)
                                {
                                    lvFileInfo.Delete();
                                }
                            }
                        }
                    }
                    else
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore file archivio " + Path.Combine(Scheduler.csWorkingPath, archivio) + " da inviare. ERRORE  " + lvMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                lbRis = false;
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore in InvioTracciatiAnagrafiche. ERROR: " + ex.Message);
            }

            return lbRis;
        }
        #endregion

        #region static methods

        /// <summary>
        /// Returns true for any file, so every rows file that is found is accepted as complete.
        /// </summary>
        private static bool FileCompleto(FileInfo righe)
        {
            return true;
        }

        /// <summary>
        /// Sends each purchase header with its matching rows file as ACQUISTI&lt;num&gt;.7z. The
        /// six characters after "TesteAcquisti" form the number: TesteAcquisti000042.txt (23
        /// characters) gives 000042, RigheAcquisti000042.txt and ACQUISTI000042.7z. Inviati becomes
        /// true as soon as an archive is built, even if the upload then fails.
        /// </summary>
        private static bool InvioTracciatiAcquisti (string mask,ref bool Inviati) 
        {
            bool result = true;

            string archivio = "";
            DirectoryInfo dir;
            FileInfo fi;
            FileInfo [] files;

           
            string num=string.Empty;

            string lvMessage = string.Empty;
            

            ArrayList lalFileDaSpedire = new ArrayList();
            string teste = string.Empty;
            string righe = string.Empty;

            try
            {
                dir = new DirectoryInfo(Scheduler.csWorkingPath);

                if (string.IsNullOrEmpty(csFileNameTeste) == true || string.IsNullOrEmpty(csFileNameRighe)==true)
                {
                    files = dir.GetFiles(mask);
                }
                else
                {
                    // In -V mode the explicit header and rows files are used, and both must exist.
                    // Otherwise the method logs and returns false without sending.
                    files = new FileInfo[2];

                    files[0] = new FileInfo(Path.Combine(csWorkingPath, csFileNameTeste));

                    if (files[0].Exists == false)
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Error, "File " + files[0].Name + " non presente nella cartella locale " + Scheduler.csWorkingPath);
                        return false;
                    }

                    files[1] = new FileInfo(Path.Combine(csWorkingPath, csFileNameRighe));
                    if (files[1].Exists == false)
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Error, "File " + files[1].Name + " non presente nella cartella locale " + Scheduler.csWorkingPath);
                        return false;
                    }

                }

                for (int i = 0; i < files.Length; i++)
                {
                    teste = files[i].Name;

                    if (teste.Length > 22)
                    {
                        num = files[i].Name.Substring(13, 6);
                    }

                    lalFileDaSpedire.Clear();
                    lalFileDaSpedire.Add(files[i].FullName);
                    foreach (FileInfo righefi in dir.GetFiles("RigheAcquisti" + num + ".txt"))
                    {
                        if (FileCompleto(righefi) == true)
                        {
                            righe = righefi.Name;
                            lalFileDaSpedire.Add(righefi.FullName);
                        }
                    }
                    // An archive is built only when at least the header and one rows file were
                    // found.
                    if (lalFileDaSpedire.Count >= 2)
                    {
                        archivio = "ACQUISTI" + num + ".7z";
                        if (!lalFileDaSpedire.Contains("invio.txt"))
                        {
                            CreazioneFileInvio();
                            lalFileDaSpedire.Add(Path.Combine(csWorkingPath, "invio.txt"));
                        }

                        if (Utility.ComprimiFile(Path.GetFullPath("."), Scheduler.csWorkingPath, archivio, lalFileDaSpedire, ref lvMessage) == true)
                        {
                            Inviati = true;

                            result = SendFile(csWorkingPath, csCdFarmacia, archivio, teste, righe);
                            if (csCancellaFileOriginali == true && result == true)
                            {
                                foreach (string myFiles in lalFileDaSpedire)
                                {
                                    fi = new FileInfo(myFiles);
                                    if (fi.Exists == true)
                                    {
                                        fi.Delete();
                                    }
                                }
                            }

                        }
                        else
                        {
                            result = false;
                            CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore file archivio " + Path.Combine(Scheduler.csWorkingPath, archivio) + " da inviare. ERRORE  " + lvMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore in InvioTracciatiAcquisti ERROR: " + ex.Message);
            }
            // A second deletion pass over the files of the last processed pair. Errors here are
            // ignored so that they cannot change the result.
            try
            {
                //cancello i file dopo la spedizione, se inviati
                if (csCancellaFileOriginali == true && result == true && lalFileDaSpedire.Count >= 2)
                {
                    foreach (string myFiles in lalFileDaSpedire)
                    {
                        fi = new FileInfo(myFiles);
                        if (fi.Exists == true)
                        {
                            fi.Delete();
                        }
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Sends each sales or fidelity header with its single matching rows file as
        /// VENDITE&lt;num&gt;.7z. Names beginning with TesteVendite (any case) take six characters
        /// after position 12 and go through SendFile. All other names take fourteen characters
        /// after position 13 and go through SendFileVenditaFidelity. A name too short for these
        /// substrings throws, and the method returns false.
        /// </summary>
        private static bool InvioTracciatiVendite (string mask,ref bool Inviati) 
        {
            bool result = true;
            DirectoryInfo dir;
            FileInfo fi;
            FileInfo[] files, rw;
            int tipo = 0; 

            string archivio="";

            string num=string.Empty;

            string lvMessage = string.Empty;

            ArrayList lalFileDaSpedire = new ArrayList();

            string teste = string.Empty;
            string righe = string.Empty;
            try
            {
                dir = new DirectoryInfo(Scheduler.csWorkingPath);
                if (string.IsNullOrEmpty(csFileNameTeste) == true || string.IsNullOrEmpty(csFileNameRighe)==true)
                {
                    files = dir.GetFiles(mask);
                }
                else
                {
                    files = new FileInfo[1];

                    files[0] = new FileInfo(Path.Combine(csWorkingPath, csFileNameTeste));

                    if (files[0].Exists == false)
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Error,"File " + files[0].Name + " non presente nella cartella locale " +  Scheduler.csWorkingPath);
                        return false;
                    }

                }

                for (int i = 0; i < files.Length; i++)
                {
                    teste = files[i].Name;
                    if (teste.Substring(0, 12).ToUpper() == @"TESTEVENDITE")
                    {
                        tipo = 1;
                        num = files[i].Name.Substring(12, 6);
                        rw = dir.GetFiles("RigheVendite" + num + ".txt");
                    }
                    else
                    {
                        tipo = 0;
                        num = files[i].Name.Substring(13, 14);
                        rw = dir.GetFiles("RigheFidelity" + num + ".txt");
                    }
                    lalFileDaSpedire.Clear();
                    if (rw.Length == 1)
                    {
                        FileInfo rwi = (FileInfo)rw[0];
                        if (FileCompleto(rwi))
                        {
                            righe = rwi.Name;
                            lalFileDaSpedire.Add(files[i].FullName);
                            lalFileDaSpedire.Add(rwi.FullName);
                        }
                    }
                    // Exactly one rows file must exist. Zero or several matches skip the header
                    // without any message.
                    if (lalFileDaSpedire.Count == 2)
                    {
                        archivio = "VENDITE" + num + ".7z";
                        if (!lalFileDaSpedire.Contains("invio.txt"))
                        {
                            CreazioneFileInvio();
                            lalFileDaSpedire.Add(Path.Combine(csWorkingPath, "invio.txt"));
                        }

                        if (Utility.ComprimiFile(Path.GetFullPath("."), Scheduler.csWorkingPath, archivio, lalFileDaSpedire, ref lvMessage) == true)
                        {
                            Inviati = true;
                            if (tipo == 1)
                            {
                                result = SendFile(csWorkingPath, csCdFarmacia, archivio, teste, righe);
                            }
                            else
                            {
                                // The last six of the fourteen characters choose the upload. For
                                // example "12345678000042" ends in 000042, which is above zero, so
                                // the card-returning upload is used. "12345678000000" ends in
                                // zero, so the daily upload is used.
                                if (int.Parse(num.Substring(num.Length - 6)) > 0)
                                {
                                    result = SendFileVenditaFidelity(csWorkingPath, csCdFarmacia, archivio, teste, righe, false);
                                }
                                else
                                {
                                    result = SendFileVenditaFidelity(csWorkingPath, csCdFarmacia, archivio, teste, righe, true);
                                }
                            }


                        }
                        else
                        {
                            result = false;
                            CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore file archivio " + Path.Combine(Scheduler.csWorkingPath, archivio) + " da inviare. ERRORE  " + lvMessage);
                        }
                    }

                    // lalFileDaSpedire also holds invio.txt, so that file is deleted together with
                    // the sent pair.
                    if (result == true && csCancellaFileOriginali == true)
                    {
                        foreach (string myFiles in lalFileDaSpedire)
                        {
                            fi = new FileInfo(myFiles);
                            if (fi.Exists == true)
                            {
                                fi.Delete();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore in InvioTracciatiVendite ERROR: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Sends every matching fidelity XML file through SendXmlFileVenditaFidelity, which logs
        /// its own failures. The result is false only when listing the files throws, and Inviati is
        /// never set, so XML sends do not block the later download steps.
        /// </summary>
        private static bool InvioXmlTracciatiVendite(string mask,ref bool Inviati) 
        {
            bool result = true;

            try
            {
                DirectoryInfo dir = new DirectoryInfo(Scheduler.csWorkingPath);
                FileInfo[] lvFiles;
                if (string.IsNullOrEmpty(csFileNameTeste) == true || string.IsNullOrEmpty(csFileNameRighe) == true)
                {
                    lvFiles = dir.GetFiles(mask);
                }
                else
                {
                    lvFiles = new FileInfo[1];

                    lvFiles[0] = new FileInfo(Path.Combine(csWorkingPath, csFileNameTeste));

                    if (lvFiles[0].Exists == false)
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Error, "File " + lvFiles[0].Name + " non presente nella cartella locale " + Scheduler.csWorkingPath);
                        return false;
                    }
                }


                foreach (FileInfo FileXml in lvFiles)
                {
                   SendXmlFileVenditaFidelity (csWorkingPath, csUserId,FileXml.Name);
                }
               
            }
            catch (Exception ex)
            {
                result = false;
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore in InvioXmlTracciatiVendite ERROR: " + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Copies the fixed-list table files from the previous working folder into the current one,
        /// skipping files already present. The mask is cleared around the FileDaInviare call so
        /// that the fixed list, not a mask match, is used, and it is restored right after.
        /// Originals in the old folder are kept.
        /// </summary>
        public static void CopyFromOldPath()
        {
            if (csOldWorkingPath == csWorkingPath || csOldWorkingPath == "")
            {
                return;
            }

            String mask = csFileMask;
            csFileMask = "";
            string[] files = FileDaInviare();
            csFileMask = mask;
            FileInfo f;
            foreach (string s in files)
            {
                f = new FileInfo(Path.Combine(csOldWorkingPath, s));
                if (f.Exists == true && File.Exists(Path.Combine(csWorkingPath, s)) == false)
                {
                    f.CopyTo(Path.Combine(csWorkingPath, s));
                }
            }
        }
        

        /// <summary>
        /// Asks the service for a token with a throwaway proxy. An empty token means wrong
        /// credentials and an exception means no connection, and each case leaves its own text in
        /// csMessage. The result is also stored in csNetWorkStatus.
        /// </summary>
        private static bool GetValidateUser(string userid, string password)
        {
            WsValvalix.TransferFiles fnp = new WsValvalix.TransferFiles();
            fnp.Url = Scheduler.csWsValvalixUrl;

            bool bretn = true;

            try
            {
                string token = fnp.GetTokenAuthenticated(userid, password);
                if (string.IsNullOrEmpty(token))
                {
                    bretn = false;
                    csMessage = "Credenziali di accesso non valide per accedere al servizio";
                }    
            }
            catch
            {
                bretn = false;
                csMessage = "Connessione ad internet assente. Impossibile accedere al servizio";
            }
            csNetWorkStatus = bretn;
            return bretn;
        }

        /// <summary>
        /// Returns true when the configured batch should start now. A seven-character csBatchDay is
        /// read at the weekday index (Sunday is 0), and the digit there picks which comma-separated
        /// time in csBatchTime applies, where 0 means no run. With day "0121110" and times
        /// "02:30,03:00", a Tuesday (index 2) reads '2' and matches at 03:00.
        /// </summary>
        private static bool EseguiPianificazione()
        {
            if (string.IsNullOrEmpty(csBatchFile))
            {
                return false;
            }
            try
            {
                if (csBatchTime=="")
                {
                    return false;
                }

                if (csBatchDay!="" && csBatchDay.Length !=7)
                {
                    return false;                    
                }
                
                DateTime  lvDt;
                lvDt = DateTime.Now;
                
                int  lvNumDay, lvCheckDay;
                lvNumDay =(int)lvDt.DayOfWeek  ;

                lvCheckDay = 1;
                if (csBatchDay != "")
                {
                    // Subtracting 48 turns the digit character into its value, so '1' becomes 1.
                    // An empty day string keeps slot 1, which means the first time applies every
                    // day.
                    lvCheckDay = csBatchDay[lvNumDay] - 48;
                }

                if (lvCheckDay <= 0 || lvCheckDay > 7)
                {
                    return false;
                }
                    

                string[] lva;
                lva = csBatchTime.Split (',');
                if (lva.Length <= lvCheckDay -1)
                {
                    return false;
                }


                // Ticks come every 10 seconds, so the matching minute is seen several times. The
                // date comparison with csLastTimeBatch allows only one start per day.
                if (lvDt.ToString(@"HH\:mm") == lva[lvCheckDay-1] && csLastTimeBatch.ToString("ddMMyyyy") != lvDt.ToString("ddMMyyyy"))
                {
                    return true;
                }

            }
            catch (Exception ex1)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore in pianificazione: " + ex1.Message);
            }

            return false;
        }

        /// <summary>
        /// Starts the batch program and returns at once without waiting for it to end. It returns
        /// an empty string when the process started and the exception text otherwise. Output is
        /// redirected and read asynchronously with no line handler, so it is discarded and the
        /// child is not blocked by a full pipe.
        /// </summary>
        private static string EseguiBatch()
        {
            try
            {
                Process proc = new Process();
                proc.StartInfo.FileName = csBatchFile;
                proc.StartInfo.WorkingDirectory = csBatchWorkingPath;

                if (string.IsNullOrEmpty(csBatchParm) == false)
                {
                    proc.StartInfo.Arguments = csBatchParm;
                }

               
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo.CreateNoWindow = false;
                proc.Start();
                proc.BeginOutputReadLine();

                return "";
            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Impossibile avviare l'operazione pianificata: " + ex.Message);
                return ex.Message;
            }

        }

        /// <summary>
        /// Persists the start time to last_execution in Settings.xml as DateTime.ToString(), which
        /// LetturaConfigurazione reads back with DateTime.Parse. Failures are ignored, because the
        /// caller also updates csLastTimeBatch in memory.
        /// </summary>
        private static void SetLastBatch (DateTime dt)
        {
            try
            {
                ConfigurationManager.ConfigurationManager csc = new ConfigurationManager.ConfigurationManager(Path.GetFullPath("."), @"Settings.xml");

                csc.AppSettings["last_execution"] = dt.ToString();
                csc.Save();
            }
            catch
            {
            }
        }

        /// <summary>
        /// On a static method this locks on the type, so a timer-driven cycle and a menu-driven
        /// "Invia Ora" cycle never run at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void EseguiScambioDati()
        {
            // Shared by every step. Once any sales, purchase or table send has happened, the table
            // upload and all downloads wait for a later cycle.
            bool bSend = false;

            try
            {
                bool lbLastNetWorkStatus = csNetWorkStatus;
                // With no valid token the cycle ends here, logging only the change from connected
                // to disconnected so that a long outage does not flood the log.
                if (GetValidateUser(csUserId, csPwd) == false)
                {
                    if (lbLastNetWorkStatus == true)
                    {
                        CreateEventLog(LogHelp.LogManager.TypeLog.Information, "Connessione caduta");
                    }
                    
                    SetNotifyIcon(csMessage, IconNotifyError.Errore);
                    return;
                }
                
                if (lbLastNetWorkStatus == false)
                {
                    CreateEventLog(LogHelp.LogManager.TypeLog.Information, "Connessione ripristinata");
                }

                SetNotifyIcon("", IconNotifyError.OnLine);

                
                //sposta dalla vecchia alla nuova cartella i files da inviare
                CopyFromOldPath();

                //Eliminazione dei files che non si vogliono inviare
                EliminaFileDaNonInviare();

                if (Scheduler.csScaricaCard == true)
                {
                    // bSend is passed but not updated by InvioInfoCard.
                    InvioInfoCard(ref bSend);
                }
                

                if (Scheduler.csInviaVendite == true)
                {
                    InvioTracciatiVendite("TesteVendite*.txt", ref bSend);
                    if (Scheduler.csScaricaCard == true)
                    {
                        InvioTracciatiVendite("TesteFidelity*.txt", ref bSend);
                        InvioXmlTracciatiVendite("TesteFidelity*.xml", ref bSend);
                        
                    }

                }

                if (Scheduler.csInviaAcquisti == true)
                {
                    InvioTracciatiAcquisti("TesteAcquisti*.txt", ref bSend);
                }

                // Tables are sent only when no sales or purchase archive was built in this cycle.
                if (Scheduler.csInviaTabelle == true && bSend == false)
                {
                    InvioTracciatiAnagrafiche(ref bSend);
                }

                if (csScaricaCard == true && bSend == false)
                {
                    String fileTest = "Card.7z";
                    // The card archive is downloaded, extracted into the working folder, and the
                    // archive file removed, even if extraction failed.
                    if (GetFile(fileTest) == true)
                    {
                        string lvMessage = "";
                        if (Utility.DecomprimiFile(Path.GetFullPath("."), csWorkingPath, fileTest, ref lvMessage) == false)
                        {                        
                            CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore decompressione file archivio " + Path.Combine(Scheduler.csWorkingPath , fileTest) + ". ERRORE: " + lvMessage);
                        }
                        System.IO.File.Delete(Path.Combine(Scheduler.csWorkingPath , fileTest));
                    }
                }

                if (bSend == false)
                {
                    String fileTest = "DMFPL_FILAGG.7z";
                    if (GetFile(fileTest) == true)
                    {
                        string lvMessage = "";
                        if (Utility.DecomprimiFile(Path.GetFullPath("."), csWorkingPath, fileTest, ref lvMessage) == false)
                        {
                            CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore decompressione file archivio " + Path.Combine(Scheduler.csWorkingPath , fileTest) + ". ERRORE  " + lvMessage);
                        }
                        System.IO.File.Delete(Path.Combine(Scheduler.csWorkingPath , fileTest));

                    }
                }

                if (Scheduler.csScaricaMancanti == true && bSend == false)
                {
                    GetFile("mancanti.txt");
                    GetFile("schedestraz.txt");
                }

                if (Scheduler.csScaricaMancanti == true && Scheduler.csScaricaCard == true && bSend == false)
                {
                    GetFile("FPFC_mancanti.txt");
                    GetFile("FPFC_sched_estrazione.txt");
                }


            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Errore in EseguiScambioDati ERROR: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs in Scheduler_Load after the configuration is loaded. It normalizes the working
        /// path, takes the user id as csCdFarmacia (only warning when it is empty), and creates the
        /// first shared proxy that the send routines reuse.
        /// </summary>
        private static void InizializeGlobalVar()
        {
            csWorkingPath = SetPath(csWorkingPath);

            if (string.IsNullOrEmpty(csCdFarmacia = csUserId))
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Warning, "Chiave Codice Farmacia mancante in file di configurazione");
            }

            Scheduler.csWsTransfer = new TransferFiles();

            Scheduler.csWsTransfer.Url = Scheduler.csWsValvalixUrl;


            return;

        }

        /// <summary>
        /// Each argument is split on spaces and only its first token is checked. -V therefore
        /// expects one quoted argument such as "-V TesteVendite000001.txt,RigheVendite000001.txt",
        /// where anything other than exactly two comma-separated names keeps mode 2 but sets no
        /// files. Unknown arguments are ignored.
        /// </summary>
        private static void InizializzazioneParametri(string[] args)
        {
            foreach (string arg in args)
            {
                string[] p = arg.Split(' ');

                switch (p[0])
                {
                    case "/restart":
                        csRestartApp = true;
                        continue;
                    case "-V":
                        csMode = 2;
                        string[] v = (p.Length > 1 ? p[1] : "").Split(',');
                        if (v.Length != 2)
                        {
                            continue;
                        }
                        csFileNameTeste = v[0];
                        csFileNameRighe = v[1];
                        continue;
                    case "-config":
                    case "config":
                    case "/config":
                    case "?config":
                        // A config argument only takes effect when no earlier argument has set
                        // another mode.
                        if (csMode != 0)
                        {
                            continue;
                        }
                        csMode = 1;

                        continue;
                    case "-inviaora":
                    case "/inviaora":                        
                        csMode = 3;
                        continue;
                     
                }
                
            }

            return;
        }

        /// <summary>
        /// Loads every setting from Settings.xml in the current directory. A missing required key
        /// or a bad bool or int throws, is logged, and returns false, and Main then exits with -1.
        /// It is called again after the configuration dialog, so intervals and flags change without
        /// a restart.
        /// </summary>
        private static bool LetturaConfigurazione()
        {
            try
            {
                ConfigurationManager.ConfigurationManager csc = new ConfigurationManager.ConfigurationManager(Path.GetFullPath("."), @"Settings.xml");

                csWorkingLogFile = csc.AppSettings["log_file"];
                csWorkingPath = csc.AppSettings["cartella_locale"];
                
                csOldWorkingPath = csc.AppSettings["old_cartella_attuale"];
                
                csUserId = csc.AppSettings["userid"];
                csPwd = csc.AppSettings["pwd"];
                csFileMask = csc.AppSettings["file_mask"];
                csInviaAcquisti = bool.Parse(csc.AppSettings["inviaAcquisti"]);
                csInviaAnagrafiche = bool.Parse(csc.AppSettings["inviaAnagrafiche"]);
                csInviaGiacenze = bool.Parse(csc.AppSettings["inviaGiacenze"]);
                csInviaMagazzino = bool.Parse(csc.AppSettings["inviaMagazzino"]);
                csInviaTabelle = bool.Parse(csc.AppSettings["inviaTabelle"]);
                csInviaVendite = bool.Parse(csc.AppSettings["inviaVendite"]);
                csScaricaCard= bool.Parse (csc.AppSettings["ScaricaCard"]);
                csScaricaMancanti = bool.Parse(csc.AppSettings["ScaricaMancanti"]);
                csCancellaFileOriginali = bool.Parse(csc.AppSettings["cancella_file_originali"]);
                
                // impostazioni batch pianificazione
                if (csc.AppSettings["batch_Time"] != null)
                {
                    csBatchTime = csc.AppSettings["batch_Time"];
                }
                if (csc.AppSettings["batch_Day"] != null)
                {
                    csBatchDay = csc.AppSettings["batch_Day"];
                }
                
                if (csc.AppSettings["batch_file"] != null)
                {
                    csBatchFile = csc.AppSettings["batch_file"];
                }

                if (csc.AppSettings["batch_param"] != null)
                {
                    csBatchParm = csc.AppSettings["batch_param"];
                }
                
                
                if (csc.AppSettings["batch_path"] != null)
                {
                    csBatchWorkingPath = csc.AppSettings["batch_path"];
                }

                if (csc.AppSettings["last_execution"] != null)
                {
                    if (csc.AppSettings["last_execution"].Length > 0)
                    {
                        csLastTimeBatch = DateTime.Parse(csc.AppSettings["last_execution"]);
                    }
                    else
                    {
                        csLastTimeBatch = new DateTime();
                    }
                }

                csWsValvalixUrl = csc.AppSettings["WsValvalix"];
                csWsValvalixUpdateUrl = csc.AppSettings["WsValvalixUpdate"];
                csUpdateInterval = int.Parse(csc.AppSettings["UpdateAggiornamenti"]);
                if (Debugger.IsAttached == false && csUpdateInterval < 15)
                {
                    csUpdateInterval = 15;
                }

                // The key name is read exactly as spelled here and must match Settings.xml.
                csSendDownloadInterval = int.Parse(csc.AppSettings["SendDonwload"]);
                if (Debugger.IsAttached == false && csSendDownloadInterval < 5)
                {
                    csSendDownloadInterval = 5;
                }

                csActionsInterval = 15;

            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, "Impossibile caricare la configurazione: " + ex.Message);
                return false;
            }
            return true;
        }
        #endregion

        #region main

        /// <summary>
        /// The order matters: arguments first, then the optional configuration dialog, then the
        /// configuration load, and only then the form, whose Load handler depends on the loaded
        /// fields. The exit code is returnCode, which is 2 after a successful self-update.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            bool found = false;
            int rn = 0;

            InizializzazioneParametri(args);

            if (csMode == 1 && csRestartApp == false)
            {
                Configurazione f = new Configurazione();
                f.ShowDialog();
            }              

            if (LetturaConfigurazione() == false)
            {
                return(-1);
            }

            try
            {
                Scheduler m1 = new Scheduler();
                m1.Hide();
                // The single-instance check is skipped for /restart, -V and -inviaora, so those
                // runs can work alongside a resident instance.
                if (csRestartApp == false && csMode != 2 && csMode != 3)
                {
                    //verifica che non sia giù un processo attivo
                    Process.GetProcesses();
                    foreach (Process p in Process.GetProcesses())
                    {
                        try
                        {
                            // Processes whose MainModule cannot be read throw and are skipped. The
                            // count includes this process, so a second match means another
                            // instance is already running and the message loop is not started.
                            if (p.MainModule.FileVersionInfo.ProductName == "ValvalixConsole")
                            {
                                rn = rn + 1;
                                if (rn > 1)
                                {
                                    found = true;
                                    Application.Exit();
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    if (found==false)
                    {
	                    Application.Run(m1);
                    }
                }
                else
                {
                    Application.Run(m1);
                }
                
            }
            catch (Exception exc) 
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Error, exc.Message);
            }

            return returnCode;
        }

        

        #endregion
        #region constructor
        public Scheduler()
        {
            InitializeComponent();
            
        }
        #endregion
        #region event handlers

        /// <summary>
        /// Shows the tray icon, finishes initialization, and points the updater at the configured
        /// URL. It then validates the credentials, handles the one-shot -V and -inviaora modes by
        /// closing, expands oversized archives, and starts the 10-second timer.
        /// </summary>
        private void Scheduler_Load(object sender, System.EventArgs e)
        {
            notifyIcon1.Visible = true;

            InizializeGlobalVar();


            appUpdater1.UpdateUrl = Scheduler.csWsValvalixUpdateUrl;
            appUpdater1.Poller.PollInterval = Scheduler.csUpdateInterval * 60;
            
            AssemblyName csAssemblyName = Assembly.GetExecutingAssembly().GetName();
            this.Text += csAssemblyName.Version.ToString ();
            csApplicationTitle = this.Text;


            csLastSendDownload = System.DateTime.Now;
            
            this.Hide();
            this.Visible = false;

            CreateEventLog(LogHelp.LogManager.TypeLog.Information, "Validazione accesso al servizio");

            if (Scheduler.GetValidateUser(Scheduler.csUserId, Scheduler.csPwd) == false)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Information, "Connessione non disponibile all'avvio: " + Scheduler.csMessage);
                SetNotifyIcon(Scheduler.csMessage, IconNotifyError.Errore);
            }
            else
            {
                SetNotifyIcon("", IconNotifyError.OnLine);   
                if (csMode == 0)
                {
                    // The remote start log is sent only in normal mode with a valid connection.
                    Scheduler.CreateRemoteLog("Start: " + csAssemblyName.Version.ToString());
                }
            }

      

            if (string.IsNullOrEmpty(csFileNameTeste) == false)
            {
                bool bsend=true;
                InvioTracciatiVendite(csFileNameTeste, ref bsend);
                this.Close();
            }

            if (csMode == 3)
            {
                 CheckEventLog();
                 EseguiScambioDati();
                 this.Close();
            }

            try
            {
                // Pulisce la cartella di lavoro dai 7z troppo grossi (oltre 4MB): li decomprime e li cancella
                DirectoryInfo lvDir = new DirectoryInfo(csWorkingPath);
                FileInfo[] li_7z = lvDir.GetFiles("*.7z");
                ProcessStartInfo lvStartInfo;
                foreach (FileInfo fi in li_7z)
                {
                    // 4096 * 1024 is 4,194,304 bytes. Each larger .7z is extracted with 7z.exe
                    // from the current directory ("e -y" extracts flat and overwrites) into the
                    // working folder, and then deleted, so its files are picked up as plain files.
                    if (fi.Length > 4096 * 1024)
                    {
                        lvStartInfo = new ProcessStartInfo();
                        lvStartInfo.WorkingDirectory = csWorkingPath;
                        lvStartInfo.FileName = Path.Combine(Path.GetFullPath(@"."), "7z.exe");
                        lvStartInfo.Arguments = @" e -y " + @"""" +  fi.FullName + @""" ";
                        lvStartInfo.UseShellExecute = true;
                        lvStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        Process.Start(lvStartInfo).WaitForExit();
                        fi.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                CreateEventLog(LogHelp.LogManager.TypeLog.Information, "Errore in gestione file 7z troppo grosso: " + ex.Message);
            }

            timer1 = new System.Timers.Timer();
            timer1.Elapsed += new ElapsedEventHandler(ElapsedEvent);

            // Tempo di attesa di 10 secondi
            timer1.Interval = 10000;

            timer1.Enabled = true;
            

        }

      

        /// <summary>
        /// Sends a short message with the user id to the update service. Failures are ignored, so
        /// remote logging can never stop the tool.
        /// </summary>
        private static void CreateRemoteLog(string msg)
        {
            try
            {
                WsUpdate.UpdateService lvUpd = new WSValvalixConsole.WsUpdate.UpdateService();
                lvUpd.Url = Scheduler.csWsValvalixUpdateUrl;

                lvUpd.RemoteLogInfo(Scheduler.csUserId, msg);
            }
            catch
            {
            }

        }

        private void Configurazioni_Click(object sender, EventArgs e)
        {
            ShowConfigurazioni();
        }

        private void VisualizzaLog_Click(object sender, EventArgs e)
        {
            Logging lvLoggingDlg = new Logging(Scheduler.csWorkingLogFile);

            lvLoggingDlg.Show();

        }

        /// <summary>
        /// Runs a full cycle on the UI thread with the timer stopped. The start time becomes
        /// csLastSendDownload, so the next timed cycle waits a full interval, and an update check
        /// follows.
        /// </summary>
        private void InviaOra_Click(object sender, EventArgs e)
        {
            DateTime lastSend = System.DateTime.Now;

            timer1.Stop();
             CheckEventLog();
             SetNotifyIcon("Controllo files", IconNotifyError.Refresh);
             Scheduler.EseguiScambioDati();
             Scheduler.csLastSendDownload = lastSend;
            appUpdater1.CheckForUpdates();

            timer1.Start();
        }

        private void Esci_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void visualizzaLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Hide();
            Logging lvLoggingDlg = new Logging(Scheduler.csWorkingLogFile);
            lvLoggingDlg.ShowDialog();
        }

        private void configurazioneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Hide();
            ShowConfigurazioni();
        }

        private void esciToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Visible = true;
            Activate();
        }
        #endregion
        
        #region public static methods
        enum IconNotifyError
        {
            Errore = 1,
            Refresh=2,
            OnLine=3
        }

        /// <summary>
        /// Picks the icon for the state and uses the application title when no message is given.
        /// The tooltip is cut to 63 characters, the longest text NotifyIcon.Text accepts in the
        /// .NET Framework.
        /// </summary>
        static void SetNotifyIcon(string msg, IconNotifyError idTipo)
        {
            switch (idTipo)
            {
                case IconNotifyError.Errore:
                    notifyIcon1.Icon = Resource1.computer_delete;
                    break;

                case IconNotifyError.OnLine:
                    notifyIcon1.Icon = Resource1.computer_go;
                    break;

                case IconNotifyError.Refresh:
                    notifyIcon1.Icon = Resource1.computer_link;
                    break;
            }

            string lvMsg;
            if (string.IsNullOrEmpty(msg))
            {
                lvMsg = csApplicationTitle;
            }
            else
            {
                lvMsg = msg;
            }

            if (lvMsg.Length > 63)
            {
                lvMsg = lvMsg.Substring(0, 63);
            }

            notifyIcon1.Text = lvMsg;
            notifyIcon1.Visible = true;
       }
        #endregion

        #region elapsed event callback

        /// <summary>
        /// Each tick makes three independent checks against the same tick time: the scheduled
        /// batch, the exchange interval, and the remote actions interval. Each one stops the timer
        /// while it runs.
        /// </summary>
        private static void ElapsedEvent(object sender, ElapsedEventArgs e)
        {
            DateTime ldtNow = DateTime.Now;

            string lvErrorMessage;
            
            // batch
            if (Scheduler.EseguiPianificazione() == true)
            {
                timer1.Stop();
                lvErrorMessage = Scheduler.EseguiBatch();
                if (lvErrorMessage == "")
                {
                    // The start time is saved only when the process actually started, so a failed
                    // start is retried at the same minute on later ticks.
                    Scheduler.SetLastBatch(ldtNow);
                    Scheduler.csLastTimeBatch = ldtNow;
                }
                Scheduler.CreateRemoteLog("Batch (" + (System.DateTime.Now - ldtNow).Seconds.ToString() + "s) result: " + lvErrorMessage);
                timer1.Start();
            }

            // send
            TimeSpan tsSend = ldtNow - Scheduler.csLastSendDownload;
            if (tsSend.TotalMinutes >= Scheduler.csSendDownloadInterval)
            {
                timer1.Stop();
                CheckEventLog();
                SetNotifyIcon("Controllo files", IconNotifyError.Refresh);
                EseguiScambioDati();
                Scheduler.csLastSendDownload = ldtNow;
                timer1.Start();
            }

            // actions
            TimeSpan tsActions = ldtNow - Scheduler.csLastActions;
            if (tsActions.TotalMinutes >= Scheduler.csActionsInterval)
            {
                timer1.Stop();
                try
                {
                    WsUpdate.UpdateService lvUpd = new WSValvalixConsole.WsUpdate.UpdateService();
                    lvUpd.Url = Scheduler.csWsValvalixUpdateUrl;

                    // Returned actions run one at a time, and every result, including errors, is
                    // posted back in one call. Service errors are ignored, and csLastActions still
                    // advances, so polling retries only after the next interval.
                    WsUpdate.Action[] lvActions = lvUpd.CheckForActions(Scheduler.csCdFarmacia);
                    if (lvActions != null)
                    {
                        List<WsUpdate.ActionResult> lvActionsList = new List<WsUpdate.ActionResult>();
                        foreach (WsUpdate.Action item in lvActions)
                        {
                            lvActionsList.Add(ExecuteConsoleAction(item));
                        }

                        if (lvActionsList.Count > 0)
                            lvUpd.SetActionResults(Scheduler.csCdFarmacia, lvActionsList.ToArray());
                    }
                }
                catch
                {
                }

                Scheduler.csLastActions = ldtNow;
                timer1.Start();
            }
        }

        /// <summary>
        /// Runs one remote action and always returns a result with the action's ID. Bad parameters,
        /// unknown types and exceptions come back as IsErrorMsg results instead of throwing.
        /// </summary>
        private static WsUpdate.ActionResult ExecuteConsoleAction (WsUpdate.Action item)
        {
           
           WsUpdate.ActionResult lvAR = new WSValvalixConsole.WsUpdate.ActionResult();
            lvAR.ID = item.ID;
            try
            {
                switch (item.Type)
                {
                    case WSValvalixConsole.WsUpdate.ActionType.GetConfigurationValues:
                        if (string.IsNullOrEmpty(item.Parameters))
                        {
                            lvAR.Result = "Invalid parameters";
                            lvAR.IsErrorMsg = true;
                            return lvAR;
                        }

                        // Keys are separated by '|'. The values found are concatenated, each
                        // followed by '|', so "userid|log_file" yields "value1|value2|". Missing
                        // keys are skipped, which shifts later positions.
                        string[] lvKeys = item.Parameters.Split('|');
                        if (lvKeys.Length < 1)
                        {
                            lvAR.Result = "Invalid parameters";
                            lvAR.IsErrorMsg = true;
                            return lvAR;
                        }


                        ConfigurationManager.ConfigurationManager csc = new ConfigurationManager.ConfigurationManager(Path.GetFullPath("."), @"Settings.xml");

                        foreach (string lvKey in lvKeys)
                        {
                            if (csc.AppSettings[lvKey] != null)
                            {
                                lvAR.Result += csc.AppSettings[lvKey] + "|";
                            }
                        }

                        break;
                    case WSValvalixConsole.WsUpdate.ActionType.SetConfigurationValues:
                        if (string.IsNullOrEmpty(item.Parameters))
                        {
                            lvAR.Result = "Invalid parameters";
                            lvAR.IsErrorMsg = true;
                            return lvAR;
                        }

                        string[] lvParams = item.Parameters.Split('|');
                        // Parameters must be key|value pairs, so an odd count or fewer than two
                        // items is rejected. The values are only saved to Settings.xml, and the
                        // running fields change at the next LetturaConfigurazione.
                        if (lvParams.Length < 2 || lvParams.Length % 2 == 1)
                        {
                            lvAR.Result = "Invalid parameters";
                            lvAR.IsErrorMsg = true;
                            return lvAR;
                        }

                        ConfigurationManager.ConfigurationManager csc2 = new ConfigurationManager.ConfigurationManager(Path.GetFullPath("."), @"Settings.xml");

                        for (int i = 0; i < lvParams.Length - 1; i += 2)
                        {
                            csc2.AppSettings[lvParams[i]] = lvParams[i + 1];
                        }

                        csc2.Save();

                        break;
                    case WSValvalixConsole.WsUpdate.ActionType.ExecuteBatch:

                        if (string.IsNullOrEmpty(csBatchFile))
                        {
                            lvAR.Result = "Batch not configured";
                            lvAR.IsErrorMsg = true;
                            return lvAR;
                        }

                        DateTime ldtNow = System.DateTime.Now;
                        string lvErrorMessage = EseguiBatch();                        
                        lvAR.Result = "Batch (" + (System.DateTime.Now - ldtNow).Seconds.ToString() + "s) result: " + lvErrorMessage;
                        lvAR.IsErrorMsg = !string.IsNullOrEmpty(lvErrorMessage);
                        break;
                    case WSValvalixConsole.WsUpdate.ActionType.GetLogPart:

                        int ikbytes = 0;

                        // Se il valore non è indicato prende gli ultimi 2 KB
                        if (string.IsNullOrEmpty(item.Parameters))
                        {
                            item.Parameters = "2";
                        }

                        // The size is in KB, from 1 to 3072, with a default of 2. For "5" the
                        // reader seeks 5120 bytes before the end and drops the partial text up to
                        // the first CRLF.
                        if ((!int.TryParse(item.Parameters, out ikbytes)) || ikbytes <= 0 || ikbytes > 3072)
                        {
                            lvAR.Result = "Invalid parameters";
                            lvAR.IsErrorMsg = true;
                            return lvAR;
                        }

                        StreamReader sr = new StreamReader(Scheduler.csWorkingLogFile);
                        if (sr.BaseStream.Length > (ikbytes * 1024))
                        {
                            sr.BaseStream.Seek(-(ikbytes * 1024), SeekOrigin.End);
                            lvAR.Result = sr.ReadToEnd();
                            int lvPos = lvAR.Result.IndexOf("\r\n");
                            if (lvPos > -1)
                            {
                                lvAR.Result = lvAR.Result.Substring(lvPos + 2);
                            }

                        }
                        else
                        {
                            lvAR.Result = sr.ReadToEnd();
                        }
                        sr.Close();


                        break;
                    case WSValvalixConsole.WsUpdate.ActionType.GetSettingsXml:

                        StreamReader srs = new StreamReader(Path.Combine(Path.GetFullPath("."), "Settings.xml"));
                        lvAR.Result = srs.ReadToEnd();
                        srs.Close();

                        break;
					case WSValvalixConsole.WsUpdate.ActionType.GetWorkingFolderFiles:
                        DirectoryInfo lvDir = new DirectoryInfo(Scheduler.csWorkingPath);
                        FileInfo[] li_Files = lvDir.GetFiles();
                        foreach (FileInfo fi in li_Files)
                        {
                            // One line per file, with its name and its length in bytes in
                            // parentheses.
                            lvAR.Result += fi.Name + " (" + fi.Length.ToString() + ")" + Environment.NewLine;
                        }
						break;
                    default:
                        lvAR.Result = "Invalid action";
                        lvAR.IsErrorMsg = true;
                        break;
                }

                return lvAR;
            }
            catch (Exception exc)
            {
                lvAR.Result = exc.Message;
                lvAR.IsErrorMsg = true;
                return lvAR; 
            }
        }
        /// <summary>
        /// On first activation only, the form hides itself and moves to the bottom-right corner of
        /// the primary screen's working area.
        /// </summary>
        private void Scheduler_Activated(object sender, EventArgs e)
        {
            if (startApplication == 0)
            {
                this.Hide();
                this.Top = Screen.PrimaryScreen.WorkingArea.Height - this.Height;
                this.Left = Screen.PrimaryScreen.WorkingArea.Width - this.Width;
                startApplication = 1;
            }
           
        }

        /// <summary>
        /// The timer is stopped while the modal dialog is open, and the configuration is reloaded
        /// before ticking resumes.
        /// </summary>
        private void ShowConfigurazioni()
        {
            timer1.Stop();

            Configurazione lvConfigDlg = new Configurazione();

            lvConfigDlg.ShowDialog();

            LetturaConfigurazione();
            timer1.Start();
        }

        private void Scheduler_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close only hides the form, so the tray application keeps running. Update
            // restart (99) and the one-shot modes 2 and 3 really close.
            if (e.CloseReason == CloseReason.UserClosing && csMode != 99 && csMode != 2 && csMode !=3)
            {
                this.Hide();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Outside the debugger, asks the update service whether a newer build exists for this code
        /// and version. When one does, the updater is pointed at the returned download URL.
        /// </summary>
        private bool appUpdater1_OnCheckForUpdate(object sender, EventArgs e)
        {
            bool result = false;
            string lvUrl = null;

            WsUpdate.UpdateService lvUpd = new WSValvalixConsole.WsUpdate.UpdateService();
            lvUpd.Url = Scheduler.csWsValvalixUpdateUrl;

            if (Debugger.IsAttached == false)
            {
                result = lvUpd.CheckForUpdateNew(csCdFarmacia, Assembly.GetExecutingAssembly().GetName().Version.ToString(), out lvUrl);
            }

            if (result == true)
            {
                appUpdater1.UpdateUrl = lvUrl;
            }
            
            return result;
        }

        private void appUpdater1_OnUpdateDetected(object sender, EventArgs e)
        {
            appUpdater1.DownloadUpdate();

        }

        /// <summary>
        /// After a successful update, mode 99 lets Close pass FormClosing, and returnCode 2 becomes
        /// Main's exit code. A failure is only logged.
        /// </summary>
        private void appUpdater1_OnUpdateComplete(object sender, Microsoft.Samples.AppUpdater.UpdateCompleteEventArgs e)
        {
            try
            {
                if (e.UpdateSucceeded == true)
                {
                    returnCode = 2;
                    csMode = 99;
                    this.Close();
                    csMode = 0;
                }
                else
                {
                    string lvMessage="Aggiornamento applicazione non riuscito. L'aggiornamento sarà eseguito al riavvio dell'applicazione.";
                    CreateEventLog(LogHelp.LogManager.TypeLog.Error, lvMessage);
                }
            }
            catch
            {
            }

            return;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout and wiring. The updater retries a download once after 120 seconds. Its
        /// URL set here is replaced in Scheduler_Load by the configured one, and clicking the
        /// picture only hides the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            appUpdater1 = new Microsoft.Samples.AppUpdater.AppUpdater(this.components);
            notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.iconMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.Configurazioni = new System.Windows.Forms.ToolStripMenuItem();
            this.VisualizzaLog = new System.Windows.Forms.ToolStripMenuItem();
            this.InviaOra = new System.Windows.Forms.ToolStripMenuItem();
            this.Esci = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurazioneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.visualizzaLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eSciToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(appUpdater1)).BeginInit();
            this.iconMenu.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // LogToolStripMenuItem
            // 
            this.LogToolStripMenuItem.Name = "LogToolStripMenuItem";
            this.LogToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.LogToolStripMenuItem.Text = "Visualizzazione Log";
            // 
            // appUpdater1
            // 
            appUpdater1.Downloader.DownloadRetryAttempts = 1;
            appUpdater1.Downloader.SecondsBetweenDownloadRetry = 120;
            appUpdater1.Poller.InitialPollInterval = 5;
            appUpdater1.UpdateUrl = "http://localhost/updatetest/UpdateService.asmx";
            appUpdater1.OnUpdateComplete += new Microsoft.Samples.AppUpdater.AppUpdater.UpdateCompleteEventHandler(this.appUpdater1_OnUpdateComplete);
            appUpdater1.OnCheckForUpdate += new Microsoft.Samples.AppUpdater.AppUpdater.CheckForUpdateEventHandler(this.appUpdater1_OnCheckForUpdate);
            appUpdater1.OnUpdateDetected += new Microsoft.Samples.AppUpdater.AppUpdater.UpdateDetectedEventHandler(this.appUpdater1_OnUpdateDetected);
            // 
            // notifyIcon1
            // 
            notifyIcon1.ContextMenuStrip = this.iconMenu;
            notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // iconMenu
            // 
            this.iconMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Configurazioni,
            this.VisualizzaLog,
            this.InviaOra,
            this.Esci});
            this.iconMenu.Name = "Menu";
            this.iconMenu.Size = new System.Drawing.Size(143, 70);
            // 
            // Configurazioni
            // 
            this.Configurazioni.Name = "Configurazioni";
            this.Configurazioni.Size = new System.Drawing.Size(142, 22);
            this.Configurazioni.Text = "Configurazioni";
            this.Configurazioni.Click += new System.EventHandler(this.Configurazioni_Click);
            // 
            // VisualizzaLog
            // 
            this.VisualizzaLog.Name = "VisualizzaLog";
            this.VisualizzaLog.Size = new System.Drawing.Size(142, 22);
            this.VisualizzaLog.Text = "Visualizza Log";
            this.VisualizzaLog.Click += new System.EventHandler(this.VisualizzaLog_Click);
            // 
            // InviaOra
            // 
            this.InviaOra.Name = "InviaOra";
            this.InviaOra.Size = new System.Drawing.Size(142, 22);
            this.InviaOra.Text = "Invia Ora";
            this.InviaOra.Click += new System.EventHandler(this.InviaOra_Click);
            // 
            // Esci
            // 
            this.Esci.Name = "Esci";
            this.Esci.Size = new System.Drawing.Size(142, 22);
            this.Esci.Text = "Esci";
            this.Esci.Click += new System.EventHandler(this.Esci_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(292, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // menuToolStripMenuItem
            // 
            this.menuToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configurazioneToolStripMenuItem,
            this.visualizzaLogToolStripMenuItem,
            this.eSciToolStripMenuItem});
            this.menuToolStripMenuItem.Name = "menuToolStripMenuItem";
            this.menuToolStripMenuItem.Size = new System.Drawing.Size(45, 20);
            this.menuToolStripMenuItem.Text = "Menu";
            // 
            // configurazioneToolStripMenuItem
            // 
            this.configurazioneToolStripMenuItem.Name = "configurazioneToolStripMenuItem";
            this.configurazioneToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.configurazioneToolStripMenuItem.Text = "Configurazione";
            this.configurazioneToolStripMenuItem.Click += new System.EventHandler(this.configurazioneToolStripMenuItem_Click);
            // 
            // visualizzaLogToolStripMenuItem
            // 
            this.visualizzaLogToolStripMenuItem.Name = "visualizzaLogToolStripMenuItem";
            this.visualizzaLogToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.visualizzaLogToolStripMenuItem.Text = "Visualizza Log";
            this.visualizzaLogToolStripMenuItem.Click += new System.EventHandler(this.visualizzaLogToolStripMenuItem_Click);
            // 
            // eSciToolStripMenuItem
            // 
            this.eSciToolStripMenuItem.Name = "eSciToolStripMenuItem";
            this.eSciToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.eSciToolStripMenuItem.Text = "Esci";
            this.eSciToolStripMenuItem.Click += new System.EventHandler(this.esciToolStripMenuItem_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = global::WSValvalixConsole.Resource1.company_logo;
            this.pictureBox1.Location = new System.Drawing.Point(0, 24);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(292, 71);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.esciToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.menuStrip1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(292, 95);
            this.panel1.TabIndex = 1;
            // 
            // Scheduler
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 95);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Scheduler";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "VALVALIX - Modulo invio ";
            this.Load += new System.EventHandler(this.Scheduler_Load);
            this.Activated += new System.EventHandler(this.Scheduler_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Scheduler_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(appUpdater1)).EndInit();
            this.iconMenu.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
