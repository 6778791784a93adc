/*
 * Builds one working directory and one database for every test class in the "WorkDir" collection,
 * and runs program commands in-process by reflection. Its constructor creates the tables by piping
 * schema.sql into the sqlite3 tool, inserts the test rows, makes the directory current, sets the
 * API-key flag and calls the program's SetupActions. Command then drives a command through the
 * program's private static parms, Output and commands fields. Parallel test runs are turned off
 * for the assembly because every test shares these static fields and the current directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
using QuaviTor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One working directory for the whole run, laid out as the README says, with the test rows in
    /// its database. The API-key flag is set by reflection: no key is made.
    /// </summary>
    public class WorkDir
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so every run gets its own folder
        /// under the temp path.
        /// </summary>
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "zaldalor-" + Guid.NewGuid().ToString("N"));
        static readonly Type Program = Type.GetType("zaldalor.Program, zaldalor");

        public WorkDir()
        {
            // Under Mono on Unix, a backslash is not a path separator. Each of these Combine calls
            // then names one entry, titled with the whole Windows path, directly inside Dir.
            Directory.CreateDirectory(Path.Combine(Dir, @"C:\3S\ShootPro"));
            File.WriteAllText(Path.Combine(Dir, @"C:\3s\ShootPro\Data\Server_HostName.txt"), "localhost");
            // The exit code is ignored; a schema error shows up later, when an insert fails.
            Execute("sqlite3", "ShootProData.db", Dir, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
            using (var db = new SqliteConnection("Data Source=" + Path.Combine(Dir, "ShootProData.db")))
            {
                db.Open();
                // Column names and values alternate. Any column left out takes the schema's
                // default.
                Insert(db, "TYPE", "CLUB", "Test Shoot", "DAY", 2, "Events", 3, "Club_Num", "4242", "TSingCls", "AA,A,B", "TDoubCls", "AA,B",
                       "Groups", "2", "Grp1St", "18", "Grp1ED", "22", "Grp2St", "23", "Grp2ED", "27",
                       "EV1", "S", "EV2Date", "07/02/2026", "EV2", "H", "EV2NAME", "Handicap", "EV2TGT", "TOYT");
                Insert(db, "Finance", "DAY1A", 1, "DAY1", 2, "DAY2A", 3, "DAY2", 3);
                // Each E{n}_Scores string holds eight two-digit trap counts followed by a
                // three-digit total.
                Insert(db, "ShScores", "ATA", "12 11111", "NAME", "Ann", "State", "CO", "SPCL", "LADY", "ST_SCLS", "A", "SCLS", "AA", "HOA", 195,
                       "E1S", 1, "E1_Scores", "1312131213121312100", "GRP1", "SBVT", "E2S", 3, "E2_Scores", "1212121212121212096", "GRP2", "SBVT",
                       "E3S", 1, "E3_Scores", "1212121212121212096");
                Insert(db, "ShScores", "ATA", "12 22222", "ATA2", "NSCA9", "NAME", "Bob", "State", "NE", "ST_SCLS", "C", "SCLS", "B", "HAA", 190,
                       "E1S", 2, "E1_Scores", "1010101010101010080", "GRP1", "VET", "E2S", 1, "E2_Scores", "1111111111111111088", "GRP2", "VET");
                Insert(db, "ATALIST", "ATA", "12 11111", "TO", 0);
                Insert(db, "ATALIST", "ATA", "12 22222", "TO", 1);
                Insert(db, "SHEntered", "ATA", "12 11111", "Name", "Ann");
                Insert(db, "SHEntered", "ATA", "12 22222", "Name", "Bob");
                Insert(db, "SpcADDED", "ATA_DESC", "Lady", "ATA", "12 11111", "CLASS", "LADY", "DISP", "Y");
                Insert(db, "SpcADDED", "ATA_DESC", "Veteran", "ATA", "12 22222", "CLASS", "VET", "DISP", "N");
            }
            // This must come after the database is written: the program opens its files relative
            // to the current directory, as the nohost test relies on.
            Directory.SetCurrentDirectory(Dir);
            SetAuthenticated(true);
            // This runs once, before any Command call looks up a name in the commands table.
            Program.GetMethod("SetupActions", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        static void Insert(SqliteConnection db, string table, params object[] columnsAndValues)
        {
            var cmd = db.CreateCommand();
            var columns = new List<string>();
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                // Quoting lets keyword names such as TO pass through.
                columns.Add("\"" + columnsAndValues[i] + "\"");
                cmd.Parameters.AddWithValue("@p" + columns.Count, columnsAndValues[i + 1]);
            }
            cmd.CommandText = $"INSERT INTO {table} ({string.Join(",", columns)}) VALUES ({string.Join(",", columns.Select((c, n) => "@p" + (n + 1)))})";
            cmd.ExecuteNonQuery();
        }

        public static void SetAuthenticated(bool value)
        {
            // This sets the private static flag directly, so no real API key is needed.
            typeof(SSS_API).GetField("Authenticated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        static FieldInfo Field(string name) => Program.GetField(name, BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>Runs a command in-process through the program's own table and returns its Output</summary>
        public static string Command(string name, params string[] parms)
        {
            Field("parms").SetValue(null, parms);
            // Clearing Output first means a command that writes nothing returns null, not the
            // previous answer.
            Field("Output").SetValue(null, null);
            ((Dictionary<string, Action>)Field("commands").GetValue(null))[name]();
            // An unknown name throws KeyNotFoundException from the dictionary. Exceptions from the
            // command itself reach the test unwrapped, because the delegate is called directly.
            return (string)Field("Output").GetValue(null);
        }

        public static int Execute(string file, string arguments, string dir, string input = "")
        {
            var start = new ProcessStartInfo(file, arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                // Closing stdin sends end-of-file, which lets sqlite3 finish reading the schema
                // and exit.
                process.StandardInput.Close();
                // Reading all output before WaitForExit keeps a full pipe buffer from stalling the
                // child.
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }

    /// <summary>
    /// As a collection fixture, one WorkDir is built before the first test of either test class and
    /// shared by both.
    /// </summary>
    [CollectionDefinition("WorkDir")]
    public class WorkDirCollection : ICollectionFixture<WorkDir> { }
}
