/*
 * Checks the Scheduler's rules in this process, not through a separate program. Shop.Field sets
 * private static fields, and Shop.Call invokes the methods that read them. The fields are static
 * and shared between tests, so each test sets every field its method reads before calling it, and
 * Shop.cs turns off parallel test runs. ConfigurationManager is checked directly against temporary
 * files.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using WSValvalixConsole.WsUpdate;
using Xunit;

namespace WSValvalixConsole.Tests
{
    /// <summary>The rules that the jobs rest on, through the program's own methods.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Thirteen export names, in the order the deletion check compares against.
        /// </summary>
        static readonly string[] Exports = { "Reparto.txt", "CausaliConsegna.txt", "Anagrafiche.txt", "Giacenze.txt", "MovMagazzino1.txt",
            "TesteAcquisti000001.txt", "RigheAcquisti000001.txt", "TesteVendite000001.txt", "RigheVendite000001.txt", "TesteConsegne000001.txt",
            "RigheConsegne000001.txt", "TesteFidelity20261213000001.txt", "RigheFidelity20261213000001.txt" };

        /// <summary>
        /// The expected deleted names are listed in Exports order. A C user loses the sales and
        /// fidelity files, and an F user loses the deliveries. The flags decide the rest, and a
        /// non-empty file mask keeps every file.
        /// </summary>
        [Theory]
        [InlineData("F0001", "", true, true, "MovMagazzino1.txt")]
        [InlineData("F0001", "", false, true, "Reparto.txt Anagrafiche.txt Giacenze.txt MovMagazzino1.txt TesteAcquisti000001.txt RigheAcquisti000001.txt TesteVendite000001.txt RigheVendite000001.txt")]
        [InlineData("F0001", "", false, false, "Reparto.txt Anagrafiche.txt Giacenze.txt MovMagazzino1.txt TesteAcquisti000001.txt RigheAcquisti000001.txt TesteVendite000001.txt RigheVendite000001.txt TesteFidelity20261213000001.txt RigheFidelity20261213000001.txt")]
        [InlineData("C0001", "", false, false, "Reparto.txt CausaliConsegna.txt Anagrafiche.txt Giacenze.txt MovMagazzino1.txt TesteAcquisti000001.txt RigheAcquisti000001.txt TesteConsegne000001.txt RigheConsegne000001.txt")]
        [InlineData("F0001", "Reparto.txt", false, false, "")]
        public void FlagsDeleteTheFilesThatAreNotToBeSent(string userid, string mask, bool invia, bool scaricaCard, string deleted)
        {
            using (var shop = new Shop(service: false))
            {
                // Every export name is written with the content "x".
                shop.Put(Exports.SelectMany(f => new[] { f, "x" }).ToArray());
                Shop.Field("csWorkingPath").SetValue(null, shop.Work);
                Shop.Field("csCdFarmacia").SetValue(null, userid);
                Shop.Field("csFileMask").SetValue(null, mask);
                foreach (string flag in new[] { "csInviaTabelle", "csInviaAnagrafiche", "csInviaGiacenze", "csInviaAcquisti", "csInviaVendite" })
                {
                    Shop.Field(flag).SetValue(null, invia);
                }
                Shop.Field("csScaricaCard").SetValue(null, scaricaCard);
                Shop.Call("EliminaFileDaNonInviare");
                // Where keeps the Exports order, so the comparison is order-sensitive as well as
                // set-sensitive.
                Assert.Equal(deleted.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), Exports.Where(f => !File.Exists(Path.Combine(shop.Work, f))));
            }
        }

        /// <summary>
        /// A one-character day value is put at today's position in "1111111". Any other value, such
        /// as "" or the six-character "111111", is used as it stands. The digit picks which listed
        /// time runs, 0 runs none, and a batch that already ran today is not due again.
        /// </summary>
        [Theory]
        [InlineData("", "{0}", false, true)]
        [InlineData("2", "00:00,{0}", false, true)]
        [InlineData("0", "{0}", false, false)]
        [InlineData("1", "00:00,{0}", false, false)]
        [InlineData("3", "{0},{0}", false, false)]
        [InlineData("1", "{0}", true, false)]
        [InlineData("111111", "{0}", false, false)]
        public void BatchDayPicksTheTimeOfTheDayOnceADay(string day, string times, bool ranToday, bool due)
        {
            // A check made at second 59 could see a different HH:mm from the one written into
            // csBatchTime.
            if (DateTime.Now.Second == 59)
            {
                Thread.Sleep(1500);
            }
            DateTime now = DateTime.Now;
            int today = (int) now.DayOfWeek;
            Shop.Field("csBatchFile").SetValue(null, "batch.sh");
            Shop.Field("csBatchDay").SetValue(null, day.Length == 1 ? "1111111".Remove(today, 1).Insert(today, day) : day);
            Shop.Field("csBatchTime").SetValue(null, string.Format(times, now.ToString("HH:mm")));
            // new DateTime() is DateTime.MinValue, standing for a batch that has never run.
            Shop.Field("csLastTimeBatch").SetValue(null, ranToday ? now : new DateTime());
            Assert.Equal(due, Shop.Call("EseguiPianificazione"));
        }

        /// <summary>
        /// ID 4 must come back in the result. Bad parameters, a batch with no file set and an
        /// unknown type value such as 99 each give an error flag with a fixed message.
        /// </summary>
        [Theory]
        [InlineData(ActionType.GetConfigurationValues, "", "Invalid parameters")]
        [InlineData(ActionType.SetConfigurationValues, "a|b|c", "Invalid parameters")]
        [InlineData(ActionType.ExecuteBatch, "", "Batch not configured")]
        [InlineData(ActionType.GetLogPart, "0", "Invalid parameters")]
        [InlineData(ActionType.GetLogPart, "3073", "Invalid parameters")]
        [InlineData((ActionType) 99, "", "Invalid action")]
        public void BadActionsAreAnsweredAsErrors(ActionType type, string parameters, string answer)
        {
            // An empty csBatchFile is what makes ExecuteBatch answer "Batch not configured".
            Shop.Field("csBatchFile").SetValue(null, "");
            var result = (ActionResult) Shop.Call("ExecuteConsoleAction", new WsUpdate.Action { ID = 4, Type = type, Parameters = parameters });
            Assert.Equal(new object[] { 4, true, answer }, new object[] { result.ID, result.IsErrorMsg, result.Result });
        }

        /// <summary>
        /// Covers both constructors: a folder with a file name, and a file name alone, which is
        /// resolved beside the test library. Save keeps other elements and returns false for a
        /// missing file.
        /// </summary>
        [Fact]
        public void ConfigurationManagerReadsAppSettingsAndSavesThemBack()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(folder, "Prova.xml"), "<configuration><altro a=\"1\" /><appSettings><add key=\"userid\" value=\"F0001\" /></appSettings></configuration>");
            var settings = new ConfigurationManager.ConfigurationManager(folder, "Prova.xml");
            Assert.Equal("F0001", settings.AppSettings["userid"]);
            settings.AppSettings["pwd"] = "segreta";
            Assert.True(settings.Save());
            Assert.Equal("segreta", new ConfigurationManager.ConfigurationManager(folder, "Prova.xml").AppSettings["pwd"]);
            Assert.Contains("<altro a=\"1\" />", File.ReadAllText(Path.Combine(folder, "Prova.xml")));
            // A manager built on a missing file fails to save, and the earlier instance still
            // saves afterwards.
            Assert.False(new ConfigurationManager.ConfigurationManager(folder, "Manca.xml").Save());
            Assert.True(settings.Save());
            Assert.Equal("F0001", new ConfigurationManager.ConfigurationManager(folder, "Prova.xml").AppSettings["userid"]);
            Directory.Delete(folder, true);

            // The single-argument constructor finds a file placed in
            // AppDomain.CurrentDomain.BaseDirectory.
            string besideLibrary = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProvaAccanto.xml");
            File.WriteAllText(besideLibrary, "<configuration><appSettings><add key=\"userid\" value=\"F0009\" /></appSettings></configuration>");
            var beside = new ConfigurationManager.ConfigurationManager("ProvaAccanto.xml");
            Assert.Equal("F0009", beside.AppSettings["userid"]);
            beside.AppSettings["pwd"] = "segreta";
            Assert.True(beside.Save());
            Assert.Contains("value=\"segreta\"", File.ReadAllText(besideLibrary));
            File.Delete(besideLibrary);
        }
    }
}
