/*
 * Runs zaldalor.exe under Mono as a separate process and drives it only through files in a
 * directory. A test writes command and params, runs the program, and reads results.csv once
 * done.alarm shows that it finished. The tests cover the version answers, posting and clearing a
 * report in the database, error text and exit codes, and the program's refusal to run without the
 * host file. A parameter-count check goes through WorkDir.Command in-process instead.
 */
using System;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The file protocol, through zaldalor.exe run under Mono in the working directory
    /// </summary>
    [Collection("WorkDir")]
    public class ZaldalorTests
    {
        static int Run(string dir, string command, string parms, out string results)
        {
            // File.Delete does nothing for a missing file. Removing the last run's outputs first
            // means stale results cannot pass a test.
            foreach (var file in new[] { "results.csv", "done.alarm", "params" }) File.Delete(Path.Combine(dir, file));
            // A null command leaves any existing command file in place, so the no-command test
            // deletes it first.
            if (command != null) File.WriteAllText(Path.Combine(dir, "command"), command);
            if (parms != null) File.WriteAllText(Path.Combine(dir, "params"), parms);
            int code = WorkDir.Execute("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zaldalor.exe") + "\"", dir);
            // With no done.alarm, results is null even if results.csv exists.
            results = File.Exists(Path.Combine(dir, "done.alarm")) ? File.ReadAllText(Path.Combine(dir, "results.csv")) : null;
            return code;
        }

        [Fact]
        public void VersionAnswersAndTheInputFilesAreRemoved()
        {
            // The trailing CRLF is accepted, and the program deletes the command file after
            // reading it.
            Assert.Equal(0, Run(WorkDir.Dir, "Version\r\n", null, out string results));
            Assert.Equal("FILESYSTEM API VERSION : 0.5", results);
            Assert.False(File.Exists(Path.Combine(WorkDir.Dir, "command")));
            // a day-first culture, as on a British machine
            Environment.SetEnvironmentVariable("LC_ALL", "en_GB.UTF-8");
            try { Run(WorkDir.Dir, "Version", "DLL", out results); }
            finally { Environment.SetEnvironmentVariable("LC_ALL", null); }
            Assert.Equal("DLL API VERSION 1.0.3", results);
            Assert.False(File.Exists(Path.Combine(WorkDir.Dir, "params")));
        }

        [Fact]
        public void PostReportWritesTheRowsAndClearReportDeletesThem()
        {
            // "1234567" is posted as "12 34567", while "12 7654321" is kept as written. The
            // SOString "TO it", which contains the keyword TO, comes back unchanged.
            File.WriteAllText(Path.Combine(WorkDir.Dir, "post.csv"), "1234567,Jordan,97,Champion,OUT OF STATE CHAMP,AA,co,SBVT\n12 7654321,Sam,98.5,Runner,TO it,A,NE,VET\n");
            Assert.Equal(0, Run(WorkDir.Dir, "POSTREPORT", "2,post.csv", out string results));
            Assert.Equal("POSTED TO DATABASE\nSEQ, Event, ATA, Name, Score, SO Group, SOString, Class, State, Category\n"
                       + "2, 2, 12 34567, Jordan, 97, Champion, OUT OF STATE CHAMP, AA, co, SBVT\n"
                       + "3, 2, 12 7654321, Sam, 98.5, Runner, TO it, A, NE, VET\n", results);
            // Read straight from the table: 97 is stored as a real number and concatenates as
            // "97.0".
            Assert.Equal("2|2|12 34567|Jordan|97.0|Champion|OUT OF STATE CHAMP|AA|co|SBVT;3|2|12 7654321|Sam|98.5|Runner|TO it|A|NE|VET", Report());
            Assert.Equal(0, Run(WorkDir.Dir, "CLEARREPORT", "2", out results));
            Assert.Equal("report 2 cleared!", results);
            Assert.Equal("", Report());
        }

        static string Report()
        {
            using (var db = new SqliteConnection("Data Source=" + Path.Combine(WorkDir.Dir, "ShootProData.db")))
            {
                db.Open();
                var cmd = db.CreateCommand();
                // With no rows, group_concat returns NULL. ExecuteScalar then gives DBNull, whose
                // ToString is the empty string checked after CLEARREPORT.
                cmd.CommandText = "SELECT group_concat(Seq||'|'||Event||'|'||ATA||'|'||Name||'|'||Score||'|'||\"Group\"||'|'||SOString||'|'||ClsYdg||'|'||State||'|'||SPCL, ';') FROM MstrReport";
                return cmd.ExecuteScalar().ToString();
            }
        }

        [Fact]
        public void ErrorsAreAnswered()
        {
            File.Delete(Path.Combine(WorkDir.Dir, "command"));
            Assert.Equal(1, Run(WorkDir.Dir, null, null, out string results));
            Assert.Equal("<ERROR> NO COMMAND SPECIFIED", results);
            // Names are case-sensitive; an unknown name is answered in results with exit code 0.
            Assert.Equal(0, Run(WorkDir.Dir, "version", null, out results));
            Assert.Equal("<ERROR> COMMAND NOT FOUND!!", results);
            // "maybe" fails Boolean parsing, which gives exit code 1 and the exception's message.
            // The full exception type goes into API_ERROR_LOG.
            Assert.Equal(1, Run(WorkDir.Dir, "GETHOA", "true,maybe,false", out results));
            Assert.Equal("<ERROR> String was not recognized as a valid Boolean.", results);
            Assert.Contains("System.FormatException", File.ReadAllText(Path.Combine(WorkDir.Dir, "API_ERROR_LOG")));
        }

        [Fact]
        public void WithoutTheHostFolderItStops()
        {
            string dir = Path.Combine(WorkDir.Dir, "nohost");
            Directory.CreateDirectory(dir);
            // A fresh folder has no host file, so the program answers and exits with 1 before it
            // reads the command.
            Assert.Equal(1, Run(dir, "Version", null, out string results));
            Assert.Equal("THIS USER DOES NOT HAVE SHOOT PRO API CANNOT RUN WITHOUT SHOOT PRO", results);
        }

        [Theory]
        [InlineData("GETEVENTDETAILS", 0, "<ERROR GET HAA EXPECTS 1 PARAMETERS>")]
        [InlineData("GETHOA", 2, "<ERROR GET HAA EXPECTS 3 PARAMETERS>")]
        [InlineData("GETHAA", 2, "<ERROR GET HAA EXPECTS 3 PARAMETERS>")]
        [InlineData("GETALLSCORES", 1, "<ERROR GET ALL SCORES EXPECTS 2 PARAMETERS>")]
        [InlineData("GETEVENTSCORES", 2, "<ERROR GET ALL SCORES EXPECTS 3 PARAMETERS>")]
        [InlineData("CLEARREPORT", 0, "<ERROR CLEAR REPORT EXPECTS 1 PARAMETER>")]
        [InlineData("POSTREPORT", 1, "<ERROR CLEAR REPORT EXPECTS 2 PARAMETERs>")]
        public void TooFewParamsAreAnswered(string command, int given, string answer)
        {
            // Each "true" only fills a slot. The answer is the program's exact text, returned in
            // Output rather than thrown.
            Assert.Equal(answer, WorkDir.Command(command, Enumerable.Repeat("true", given).ToArray()));
        }
    }
}
