/*
 * Drives the built program as a separate mono process, with each test building a fresh Shop,
 * seeding its working and data folders, then checking files, the local log and the remote log that
 * ServiceStandIn.exe writes. Run waits for the program to exit and returns its exit code, which
 * suits one-shot jobs such as -inviaora. Start leaves the program running, so WaitFor polls for
 * effects that only appear later, and Shop.Dispose kills the process afterwards. Uploads are read
 * back from the data folder's F0001/upload, often through 7z listings, and downloads are seeded in
 * F0001/download before the run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace WSValvalixConsole.Tests
{
    /// <summary>The jobs of the program, each run as its users run it: mono WSValvalixConsole.exe against the stand-in.</summary>
    public class EndToEndTests
    {
        /// <summary>
        /// The archive is stored without compression (-mx0) from 4200 * 1024 = 4,300,800 seeded
        /// random bytes. Its source is then overwritten with a short text, so the final byte
        /// comparison only passes if unpacking put the archive's contents back.
        /// </summary>
        [Fact]
        public void StartValidatesReportsItsVersionAndUnpacksBigArchives()
        {
            using (var shop = new Shop())
            {
                byte[] big = new byte[4200 * 1024];
                // Seed 1 gives the same bytes on every run, so a failure can be reproduced.
                new Random(1).NextBytes(big);
                File.WriteAllBytes(Path.Combine(shop.Work, "grande.dat"), big);
                shop.SevenZip(shop.Work, "a -mx0 grande.7z grande.dat");
                File.WriteAllText(Path.Combine(shop.Work, "grande.dat"), "vecchio");
                Process program = shop.Start();
                // The remote log line carries the user, a tab and the version the program reports
                // at start.
                Shop.WaitFor(() => shop.RemoteLog.Contains("F0001\tStart: 1.0.0.0"), "Start in the remote log");
                // The archive disappearing from the working folder is the only sign the test has
                // that unpacking finished.
                Shop.WaitFor(() => !File.Exists(Path.Combine(shop.Work, "grande.7z")), "the big archive to be unpacked");
                Assert.Equal(big, File.ReadAllBytes(Path.Combine(shop.Work, "grande.dat")));
                Assert.Contains("Validazione accesso al servizio", shop.Log);
                Assert.DoesNotContain("Connessione non disponibile", shop.Log);
                // After all of this the program must still be running, because a started program
                // keeps going until it is killed.
                Assert.False(program.HasExited);
            }
        }

        /// <summary>
        /// One case reaches the service with a wrong password, and the other starts no service
        /// process at all. Each case expects its own reason in the log.
        /// </summary>
        [Theory]
        [InlineData(true, "sbagliata", "Credenziali di accesso non valide per accedere al servizio")]
        [InlineData(false, "segreta", "Connessione ad internet assente")]
        public void WithoutAccessNothingIsSent(bool service, string pwd, string reason)
        {
            using (var shop = new Shop(service, pwd))
            {
                shop.Put("TesteVendite000001.txt", "T1", "RigheVendite000001.txt", "R1");
                // Failed access still ends with exit code 0, so only the log tells the two
                // outcomes apart.
                Assert.Equal(0, shop.Run("-inviaora"));
                Assert.Contains("Connessione non disponibile all'avvio: " + reason, shop.Log);
                Assert.True(File.Exists(Path.Combine(shop.Work, "TesteVendite000001.txt")));
                // No F0001 folder on the data side shows that nothing reached the service.
                Assert.False(Directory.Exists(Path.Combine(shop.Data, "F0001")));
            }
        }

        /// <summary>
        /// Three runs in a row show the order. The first sends the exports, the second sends the
        /// tables, and the third has nothing to send, so it downloads.
        /// </summary>
        [Fact]
        public void ExchangeSendsTheExportsThenTheTablesThenDownloads()
        {
            using (var shop = new Shop())
            {
                // The fidelity pairs use different numeric suffixes, and one header is XML, so
                // each naming form can be checked on its own.
                shop.Put("info_card.txt", Shop.Card + "\n", "TesteVendite000001.txt", "T1", "RigheVendite000001.txt", "R1",
                    "TesteFidelity20261213000001.txt", "F;" + Shop.Card, "RigheFidelity20261213000001.txt", "RF",
                    "TesteFidelity20261213000000.txt", "G;" + Shop.Card, "RigheFidelity20261213000000.txt", "RG",
                    "TesteFidelity20261213000002.xml", "<Vendita><Card>" + Shop.Card + "</Card></Vendita>",
                    "TesteAcquisti000001.txt", "A1", "RigheAcquisti000001.txt", "RA1", "Reparto.txt", "REP");
                string download = Directory.CreateDirectory(Path.Combine(shop.Data, "F0001", "download")).FullName;
                File.WriteAllText(Path.Combine(download, "carte.txt"), "C");
                File.WriteAllText(Path.Combine(download, "filagg.txt"), "D");
                File.WriteAllText(Path.Combine(download, "mancanti.txt"), "M");
                // Two downloads are 7z archives and one is a plain file. The third run expects all
                // three in the working folder.
                shop.SevenZip(download, "a Card.7z carte.txt");
                shop.SevenZip(download, "a DMFPL_FILAGG.7z filagg.txt");

                Assert.Equal(0, shop.Run("-inviaora"));
                Assert.Contains("TesteVendite000001.txt", shop.SevenZip(download, "l " + shop.Uploaded("VENDITE000001.7z")));
                // The uploaded sales archive also holds an invio.txt that the program adds next to
                // the seeded pair.
                Assert.Contains("invio.txt", shop.SevenZip(download, "l " + shop.Uploaded("VENDITE000001.7z")));
                Assert.Contains("RigheAcquisti000001.txt", shop.SevenZip(download, "l " + shop.Uploaded("ACQUISTI000001.7z")));
                // Fidelity pairs are uploaded under a VENDITE prefix that keeps their full number,
                // and info_card.txt is uploaded as it is.
                foreach (string sent in new[] { "info_card.txt", "VENDITE20261213000001.7z", "VENDITE20261213000000.7z" })
                {
                    Assert.True(File.Exists(shop.Uploaded(sent)), sent);
                }
                Assert.Contains(Shop.Card, Shop.Read(Directory.GetFiles(Path.Combine(shop.Data, "F0001", "upload"), "XmlVenditeCardFid*.xml").Single()));
                // The card file starts with the card number followed by the credit balance of 150
                // that Shop writes into cards.xml.
                Assert.StartsWith(Shop.Card + "150", Shop.Read(Path.Combine(shop.Work, Shop.Card + ".Card.txt")));
                Assert.Contains("<IsFidelity>S</IsFidelity>", Shop.Read(Path.Combine(shop.Work, Shop.Card + ".Card.xml")));
                Assert.Contains("Inviati file: TesteVendite000001.txt. Protocollo di invio: ", shop.Log);
                Assert.Empty(Directory.GetFiles(shop.Work, "Teste*").Concat(Directory.GetFiles(shop.Work, "*.7z")));
                // Reparto.txt is still present after the first run, which shows that tables are
                // not sent in the same run as other files.
                Assert.True(File.Exists(Path.Combine(shop.Work, "Reparto.txt")), "the tables wait while other files are sent");
                Assert.False(File.Exists(Path.Combine(shop.Work, "mancanti.txt")), "nothing is downloaded while files are sent");

                Assert.Equal(0, shop.Run("-inviaora"));
                Assert.Contains("Reparto.txt", shop.SevenZip(download, "l " + shop.Uploaded("ANAGRAFICHE.7z")));
                Assert.False(File.Exists(Path.Combine(shop.Work, "Reparto.txt")));
                Assert.False(File.Exists(Path.Combine(shop.Work, "mancanti.txt")));

                // A purchase header without its lines file gives the third run nothing to send,
                // and that lets the downloads happen.
                shop.Put("TesteAcquisti000002.txt", "A2");
                Assert.Equal(0, shop.Run("-inviaora"));
                Assert.True(File.Exists(Path.Combine(shop.Work, "TesteAcquisti000002.txt")), "a purchase header waits for its lines");
                Assert.Equal("C", Shop.Read(Path.Combine(shop.Work, "carte.txt")));
                Assert.Equal("D", Shop.Read(Path.Combine(shop.Work, "filagg.txt")));
                Assert.Equal("M", Shop.Read(Path.Combine(shop.Work, "mancanti.txt")));
                // No archive is left behind, so the downloaded archives were unpacked and then
                // removed.
                Assert.Empty(Directory.GetFiles(shop.Work, "*.7z"));
            }
        }

        /// <summary>
        /// Checks sending a single named pair, first with the pair inside the same argument as -V,
        /// then as a separate argument.
        /// </summary>
        [Fact]
        public void SendOnePairOnly()
        {
            using (var shop = new Shop())
            {
                shop.Put("TesteVendite000001.txt", "T1", "RigheVendite000001.txt", "R1", "TesteVendite000002.txt", "T2", "RigheVendite000002.txt", "R2");
                // Start quotes every argument, so "-V name,name" reaches the program as one
                // argument, and the run still ends with code 0.
                Assert.Equal(0, shop.Run("-V TesteVendite000001.txt,RigheVendite000001.txt"));
                Assert.True(File.Exists(shop.Uploaded("VENDITE000001.7z")));
                Assert.False(File.Exists(shop.Uploaded("VENDITE000002.7z")));
                Assert.True(File.Exists(Path.Combine(shop.Work, "TesteVendite000002.txt")));

                // The log is deleted so the wait below can only match lines from the second start.
                File.Delete(Path.Combine(shop.Folder, "ValvalixConsole.log"));
                Process program = shop.Start("-V", "TesteVendite000002.txt,RigheVendite000002.txt");
                // With -V and the pair as two arguments the program does not end. The test waits
                // up to 20 seconds for the access check, then sees it still running.
                Shop.WaitFor(() => shop.Log.Contains("Validazione accesso al servizio"), "the start with the pair as a separate argument", 20);
                Assert.False(program.HasExited);
            }
            // With the wrong password the named fidelity pair must stay: both of its files are
            // still counted in the working folder.
            using (var shop = new Shop(pwd: "sbagliata"))
            {
                shop.Put("TesteFidelity20261213000000.txt", "G;" + Shop.Card, "RigheFidelity20261213000000.txt", "RG");
                Assert.Equal(0, shop.Run("-V TesteFidelity20261213000000.txt,RigheFidelity20261213000000.txt"));
                Assert.Contains("Credenziali di accesso non valide", shop.Log);
                Assert.Equal(2, Directory.GetFiles(shop.Work, "*Fidelity20261213000000.txt").Length);
            }
        }

        /// <summary>
        /// Checks that failed archiving keeps every input, and that cancella_file_originali set to
        /// false keeps the originals after a successful upload.
        /// </summary>
        [Fact]
        public void ExchangeKeepsWhatItDidNotSend()
        {
            using (var shop = new Shop())
            {
                shop.Put("info_card.txt", "2900000000099\n", "TesteFidelity20261213000002.xml", "<Vendita><Card>2900000000099</Card></Vendita>",
                    "TesteVendite000001.txt", "T1", "RigheVendite000001.txt", "R1", "TesteAcquisti000001.txt", "A1", "RigheAcquisti000001.txt", "RA1");
                // Shop copies 7z.exe from the build into the program folder. Renaming it makes
                // archiving fail on this run.
                File.Move(Path.Combine(shop.Folder, "7z.exe"), Path.Combine(shop.Folder, "7z.bak"));
                Assert.Equal(0, shop.Run("-inviaora"));
                Assert.Contains("Errore file archivio", shop.Log);
                // Six seeded files are expected back unchanged. The count leaves out invio.txt,
                // which the program may have written in the meantime.
                Assert.Equal(6, Directory.GetFiles(shop.Work).Count(f => !f.EndsWith("invio.txt")));

                File.Move(Path.Combine(shop.Folder, "7z.bak"), Path.Combine(shop.Folder, "7z.exe"));
                shop.Set("cancella_file_originali", "false");
                Assert.Equal(0, shop.Run("-inviaora"));
                Assert.True(File.Exists(shop.Uploaded("ACQUISTI000001.7z")));
                Assert.True(File.Exists(Path.Combine(shop.Work, "TesteAcquisti000001.txt")));
                Assert.True(File.Exists(Path.Combine(shop.Work, "RigheAcquisti000001.txt")));
            }
        }

        /// <summary>
        /// Seeds a log of exactly 2 * 1024 * 1024 = 2,097,152 bytes. After one run, the .old file
        /// must be longer than that, and the new log must hold no run of x.
        /// </summary>
        [Fact]
        public void LogOfTwoMegabytesBecomesOld()
        {
            using (var shop = new Shop())
            {
                string log = Path.Combine(shop.Folder, "ValvalixConsole.log");
                File.WriteAllText(log, new string('x', 2 * 1024 * 1024));
                Assert.Equal(0, shop.Run("-inviaora"));
                Assert.True(new FileInfo(log + ".old").Length > 2 * 1024 * 1024);
                Assert.DoesNotContain("xxx", shop.Log);
            }
        }

        /// <summary>
        /// The seven-character batch_Day is indexed by DayOfWeek, with Sunday as 0, and the test
        /// puts "2" at today's position. With batch_Time "00:00,HH:mm" that digit picks the second
        /// time, which is the current minute.
        /// </summary>
        [Fact]
        public void BatchRunsAtTheTimeThatItsDayPicks()
        {
            using (var shop = new Shop())
            {
                // Waiting until the second is 35 or lower leaves time for the program to start and
                // see the current minute before it rolls over.
                while (DateTime.Now.Second > 35)
                {
                    Thread.Sleep(1000);
                }
                DateTime now = DateTime.Now;
                // On a Wednesday (3), batch_Day becomes "1112111". The script prints 300,000 bytes
                // to its output before appending its first argument to eseguito.txt.
                shop.Set("batch_file", shop.Script("yes | head -c 300000; echo \"$1\" >> eseguito.txt"), "batch_path", shop.Work, "batch_param", "notte",
                    "batch_Day", "1111111".Remove((int) now.DayOfWeek, 1).Insert((int) now.DayOfWeek, "2"), "batch_Time", "00:00," + now.ToString("HH:mm"));
                shop.Start();
                Shop.WaitFor(() => shop.RemoteLog.Contains("F0001\tBatch ("), "the batch's result in the remote log");
                Shop.WaitFor(() => File.Exists(Path.Combine(shop.Work, "eseguito.txt")), "the batch");
                Assert.Equal("notte\n", Shop.Read(Path.Combine(shop.Work, "eseguito.txt")));
                // last_execution must carry today's date after the batch has run.
                Assert.Equal(now.Date, DateTime.Parse(shop.Setting("last_execution")).Date);
            }
        }

        /// <summary>
        /// Each line of actions.txt holds an id, a type and its parameters separated by tabs. Each
        /// result file starts with its error flag on the first line.
        /// </summary>
        [Fact]
        public void RemoteActionsAreCarriedOutAtTheFirstTick()
        {
            using (var shop = new Shop())
            {
                shop.Set("batch_file", shop.Script("echo \"$1\" >> eseguito.txt"), "batch_path", shop.Work, "batch_param", "notte");
                shop.Put("presente.txt", "abc");
                Directory.CreateDirectory(Path.Combine(shop.Data, "F0001"));
                File.WriteAllText(Path.Combine(shop.Data, "F0001", "actions.txt"), "1\tGetConfigurationValues\tuserid|SendDonwload\n" +
                    "2\tSetConfigurationValues\tbatch_param|remoto\n3\tExecuteBatch\t\n4\tGetLogPart\t\n5\tGetSettingsXml\t\n" +
                    "6\tGetWorkingFolderFiles\t\n7\tGetLogPart\tmolti\n");
                shop.Start();
                // Read returns "" until the file exists, so the wait on action 7 polls until the
                // last result is written.
                Func<int, string> result = id => Shop.Read(Path.Combine(shop.Data, "F0001", "results", id + ".txt"));
                Shop.WaitFor(() => result(7) != "", "the results");
                Assert.Equal("false\nF0001|5|", result(1));
                Assert.Equal("false\n", result(2));
                // Action 2 changes batch_param in Settings.xml, and the test reads it back here.
                Assert.Equal("remoto", shop.Setting("batch_param"));
                Assert.Equal("false\nBatch (0s) result: ", result(3));
                Shop.WaitFor(() => Shop.Read(Path.Combine(shop.Work, "eseguito.txt")) == "notte\n", "the batch");
                Assert.Contains("Validazione accesso al servizio", result(4));
                Assert.Contains("<add key=\"batch_param\" value=\"remoto\" />", result(5));
                Assert.Contains("presente.txt (3)", result(6));
                // A non-numeric GetLogPart parameter is answered as an error with the flag true.
                Assert.Equal("true\nInvalid parameters", result(7));
                // After the actions are carried out, actions.txt is left empty.
                Assert.Equal("", Shop.Read(Path.Combine(shop.Data, "F0001", "actions.txt")).Trim());
            }
        }

        [Fact]
        public void NewerVersionIsDownloadedAndTheProgramEndsWithCodeTwo()
        {
            using (var shop = new Shop())
            {
                string update = Directory.CreateDirectory(Path.Combine(shop.Data, "update")).FullName;
                File.WriteAllText(Path.Combine(update, "version.txt"), "1.0.1.0\nValvalixConsole.7z");
                File.WriteAllText(Path.Combine(update, "ValvalixConsole.7z"), "nuova versione");
                Process program = shop.Start();
                Assert.True(program.WaitForExit(60000), "the program did not end");
                Assert.Equal(2, program.ExitCode);
                Assert.Equal("nuova versione", Shop.Read(Path.Combine(shop.Folder, "Update", "ValvalixConsole.7z")));
            }
        }
    }
}
