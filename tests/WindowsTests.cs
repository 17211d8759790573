/*
 * Runs the program's forms inside the test process. Main runs its message loop while a one-second
 * WinForms Timer performs one queued step per tick. Each tick records whether the main window is
 * visible before acting, so the recorded list shows the effect of each earlier step. The tray's
 * Esci step is last and makes Main return. The settings dialog and the log viewer are shown
 * directly, and their results are read back through Settings.xml and Scheduler's fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WSValvalixConsole.Tests
{
    /// <summary>The program's windows, in this process: the tray and main window through Main, the settings dialog, the log viewer.</summary>
    public class WindowsTests
    {
        [Fact]
        public void TrayShowsTheMainWindowWhichHidesAndTrayEsciEnds()
        {
            using (var shop = new Shop(service: false))
            {
                // Main runs with this shop's program folder as its current directory.
                Environment.CurrentDirectory = shop.Folder;
                var visible = new List<bool>();
                Form main = null;
                NotifyIcon tray = null;
                // NotifyIcon has no public way to raise a double click, so its protected
                // OnMouseDoubleClick is invoked.
                Action doubleClick = () => typeof(NotifyIcon).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tray, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
                // Seven steps: show, hide through the Esci menu item, show, hide through
                // pictureBox1, show, close the window, and end through the tray menu.
                var steps = new Queue<Action>(new Action[]
                {
                    () => { main = Application.OpenForms["Scheduler"]; tray = (NotifyIcon) Shop.Field("notifyIcon1").GetValue(null); doubleClick(); },
                    () => main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single().DropDownItems["eSciToolStripMenuItem"].PerformClick(),
                    doubleClick,
                    () => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(main.Controls.Find("pictureBox1", true).Single(), new object[] { EventArgs.Empty }),
                    doubleClick,
                    () => main.Close(),
                    () => tray.ContextMenuStrip.Items["Esci"].PerformClick(),
                });
                var timer = new Timer { Interval = 1000 };
                timer.Tick += delegate
                {
                    // Visibility is recorded before each step, which gives the expected false,
                    // true, false, true, false, true, false.
                    visible.Add(main != null && main.Visible);
                    steps.Dequeue()();
                };
                timer.Start();
                Assert.Equal(0, Shop.Call("Main", new object[] { new string[0] }));
                timer.Stop();
                ((System.Timers.Timer) Shop.Field("timer1").GetValue(null)).Stop();
                Assert.Equal(new[] { false, true, false, true, false, true, false }, visible);
                Assert.Empty(steps);
            }
        }

        [Fact]
        public void SettingsDialogSavesAndTheProgramReadsThemAgain()
        {
            using (var shop = new Shop(service: false))
            {
                Environment.CurrentDirectory = shop.Folder;
                shop.Put("Reparto.txt", "REP");
                var dialog = new Configurazione();
                dialog.Shown += delegate
                {
                    foreach (DataGridViewRow row in dialog.Controls.OfType<DataGridView>().Single().Rows)
                    {
                        // Only the SendDonwload and cartella_locale rows change, and every other
                        // value is written back as it was.
                        row.Cells[1].Value = (string) row.Cells[0].Value == "SendDonwload" ? "7" : (string) row.Cells[0].Value == "cartella_locale" ? "nuova" : row.Cells[1].Value;
                    }
                    dialog.AcceptButton.PerformClick();
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal("7", shop.Setting("SendDonwload"));
                // Saving records the previous working folder, lavoro, under old_cartella_attuale.
                Assert.Equal("lavoro", shop.Setting("old_cartella_attuale"));

                Assert.True((bool) Shop.Call("LetturaConfigurazione"));
                Assert.Equal(7, Shop.Field("csSendDownloadInterval").GetValue(null));
                Directory.CreateDirectory(Path.Combine(shop.Folder, "nuova"));
                // csCdFarmacia is set before CopyFromOldPath copies Reparto.txt from lavoro into
                // the new folder.
                Shop.Field("csCdFarmacia").SetValue(null, "F0001");
                Shop.Call("CopyFromOldPath");
                Assert.Equal("REP", Shop.Read(Path.Combine(shop.Folder, "nuova", "Reparto.txt")));
            }
        }

        [Fact]
        public void LogViewerShowsTheNewestFirstAndErrorsAsErrore()
        {
            string log = Path.GetTempFileName();
            var writer = new TxtLog(log);
            writer.Write("Validazione accesso al servizio", LogHelp.LogManager.TypeLog.Information);
            writer.Write("Errore in invio file", LogHelp.LogManager.TypeLog.Error);
            using (var viewer = new Logging(log))
            {
                viewer.Show();
                DataGridView grid = viewer.Controls.Find("grdLog", true).OfType<DataGridView>().Single();
                // The viewer lists the newest entry first. The error row shows ERRORE, and the
                // information row shows five spaces.
                Assert.Equal(new[] { "ERRORE", "     " }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["tipo"].Value));
                Assert.Equal("Errore in invio file", grid.Rows[0].Cells["messaggio"].Value);
            }
            File.Delete(log);
        }
    }
}
