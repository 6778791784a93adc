/*
 * Runs one command per process. It clears the old marker, checks a fixed install directory,
 * registers handlers and authenticates the external API. It then reads the command and parameters
 * through CA, dispatches to a handler and writes the shared Output through CA.WriteOutput before
 * exiting. Handlers share state only through the static fields parms and Output. Handlers that
 * take parameters check the count, parse entries with bool.Parse or int.Parse, call TournamentData
 * or Scores, and flatten tables with ConvertMDToCSV. A parse failure reaches the
 * unhandled-exception trapper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaviTor;

namespace zaldalor
{
    class Program
    {
        /// <summary>
        /// Reported by the Version command when no parameters are given.
        /// </summary>
        const decimal Vers = 0.5M;
        /// <summary>
        /// Shared result slot, set by a handler and read once by Main.
        /// </summary>
        static string Output = null;
        /// <summary>
        /// Keys are matched case-sensitively, so "version" does not find "Version".
        /// </summary>
        static Dictionary<string, Action> commands = new Dictionary<string, Action>();
        /// <summary>
        /// Starts empty, so nothing reads stale parameters before Main replaces it.
        /// </summary>
        static string[] parms = new string[0];
        static void Main(string[] args)
        {
            // A marker left from the previous run is removed first, so a caller waiting for
            // done.alarm does not pick up old results.
            if (File.Exists("done.alarm"))
            {
                File.Delete("done.alarm");
            }
            // This is registered before any other work, so failures in authentication or a handler
            // still produce results.csv and the marker.
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionTrapper;
            // This check runs before the command file is read. Like every WriteOutput call, it
            // deletes the request files unless a debugger is attached.
            if (!Directory.Exists("C:\\3S\\ShootPro"))
            {
                CA.WriteOutput("THIS USER DOES NOT HAVE SHOOT PRO API CANNOT RUN WITHOUT SHOOT PRO");
                Environment.Exit(1);
            }
            // Dictionary.Add throws on a duplicate key, so this must run once, before the lookup.
            SetupActions();
            SSS_API.AuthenticateAPI("YOUR_API_KEY");
            Console.WriteLine(Directory.GetCurrentDirectory());
            var inp = CA.GetCommand();
            parms = CA.GetParams();
            Action action;
            if (commands.TryGetValue(inp, out action))
            {
                action();
            }
            else
            {
                Output = @"<ERROR> COMMAND NOT FOUND!!";
            }
            // The exit code is 0 even when a handler reports a parameter error in Output.
            CA.WriteOutput(Output);
            Environment.Exit(0);
        }

        /// <summary>
        /// Any uncaught exception, including a bad bool or int in params, ends up here. Its message
        /// is written as the results, then the marker, and the process waits for Enter before
        /// exiting with code 1.
        /// </summary>
        private static void UnhandledExceptionTrapper(object sender, UnhandledExceptionEventArgs e)
        {
            Console.WriteLine(e.ExceptionObject.ToString());
            // Entries are appended, so the log grows across runs, each entry headed by a timestamp
            // and followed by a rule.
            File.AppendAllText("API_ERROR_LOG", "\n[" + DateTime.Now.ToString("MM/dd/yyyy hh:mm tt") + "]\n\n" + e.ExceptionObject.ToString() + "\n\n===================================================================================================================");
            CA.WriteOutput("<ERROR> " + ((Exception)e.ExceptionObject).Message);
            Console.WriteLine(@"Press Enter to continue");
            Console.ReadLine();
            Environment.Exit(1);
        }

        private static void SetupActions()
        {
            commands.Add("Test", GetTest);
            commands.Add("Version", GetVersion);
            commands.Add("GETALLSCORES", GetAllScores);
            commands.Add("GETEVENTSCORES", GetEventScores);
            commands.Add("GETHOA", GetHOA);
            commands.Add("GETHAA", GetHAA);
            commands.Add("CLEARREPORT", Clear);
            commands.Add("POSTREPORT", Post);
            commands.Add("GETCURRENTEVENT", GetCurEvt);
            commands.Add("GETMAXEVENT", GetMaxEvent);
            commands.Add("GETTOURNAMENTNAME", GetTourName);
            commands.Add("GETCLUBNUM", GetClubNum);
            commands.Add("GETYARDAGEGROUPS", GetYdgGroups);
            commands.Add("GETSINGLESCLASSES", GetSing);
            commands.Add("GETDOUBLESCLASSES", GetDoub);
            commands.Add("GETEVENTSINDAYS", GetEventsInDays);
            commands.Add("GETEVENTDETAILS",GetEventsData);
            commands.Add("GETSPECIALCLASSES", GetSpecClasses);
        }

        #region "Actions"


        private static void GetCurEvt()
        {
            Output = TournamentData.GetCurrentEvent();
        }

        private static void GetMaxEvent()
        {
            Output = TournamentData.GetMaxEvent();
        }

        private static void GetTourName()
        {
            Output = TournamentData.GetTournamentName();
        }

        private static void GetClubNum()
        {
            Output = TournamentData.GetClubNumber();
        }

        private static void GetYdgGroups()
        {
            // Groups are joined with "," and no space, unlike ConvertMDToCSV rows.
            Output = string.Join(",",TournamentData.GetYardageGroups());
        }

        private static void GetSing()
        {
            Output = TournamentData.GetSinglesClasses();
        }

        private static void GetDoub()
        {
            Output = TournamentData.GetDoublesClasses();
        }

        private static void GetEventsInDays()
        {
            // Without a parameter this defaults to false. A value that is not a boolean throws to
            // the trapper.
            var ed = false;
            if (parms.Length > 0)
            {
                ed = bool.Parse(parms[0]);
            }
            Output = CA.ConvertMDToCSV(TournamentData.GetDaySplits(ed));
        }

        private static void GetEventsData()
        {
            if (parms.Length < 1)
            {
                Output ="<ERROR GET HAA EXPECTS 1 PARAMETERS>";
                return;
            }
            // With params "2", GetEventData(2) is called and its items are joined with commas.
            Output = string.Join(",",TournamentData.GetEventData(int.Parse(parms[0])));
        }

        private static void GetSpecClasses()
        {
            Output = CA.ConvertMDToCSV(TournamentData.GetSpecialClasses());
        }

        private static void GetTest()
        {
            // The arguments are fixed (1, false, false), so this needs no params file.
            Output = CA.ConvertMDToCSV(Scores.GetEventScores(1, false, false));
        }
        private static void GetHOA()
        {
            if (parms.Length < 3)
            {
                Output = "<ERROR GET HAA EXPECTS 3 PARAMETERS>";
                return;
            }
            // The leading true is what separates this from GetHAA, which passes false. The three
            // parameters follow in order.
            Output = CA.ConvertMDToCSV(
                                Scores.GetHOAHAA(
                                          true,
                                          bool.Parse(parms[0]),
                                          bool.Parse(parms[1]),
                                          bool.Parse(parms[2])));
        }
        private static void GetHAA()
        {
            if (parms.Length < 3)
            {
                Output = "<ERROR GET HAA EXPECTS 3 PARAMETERS>";
                return;
            }
            Output = CA.ConvertMDToCSV(
                               Scores.GetHOAHAA(
                                         false,
                                         bool.Parse(parms[0]),
                                         bool.Parse(parms[1]),
                                         bool.Parse(parms[2])));
        }
        private static void GetVersion()
        {
            // No parameters gives "FILESYSTEM API VERSION : 0.5". A "DLL" entry anywhere in the
            // list reports the library version.
            if (parms.Length == 0)
            {
                Output = string.Format("FILESYSTEM API VERSION : {0}", Vers);
            }
            else if (parms.Contains("DLL"))
            {
                Output = string.Format("DLL API VERSION {0}",SSS_API.API_VERSION);
            }
        }
        private static void GetAllScores()
        {
            if (parms.Length < 2)
            {
                Output = "<ERROR GET ALL SCORES EXPECTS 2 PARAMETERS>";
                return;
            }
            Output = CA.ConvertMDToCSV(
                            Scores.GetAllScores(
                                       bool.Parse(parms[0]),
                                       bool.Parse(parms[1])));
        }
        private static void GetEventScores()
        {
            if (parms.Length < 3)
            {
                Output = "<ERROR GET ALL SCORES EXPECTS 3 PARAMETERS>";
                return;
            }
            // For example, "1,false,false" reproduces the Test command.
            Output = CA.ConvertMDToCSV(
                                    Scores.GetEventScores(
                                              int.Parse(parms[0]),
                                              bool.Parse(parms[1]),
                                              bool.Parse(parms[2])));
        }
        private static void Clear()
        {
            if (parms.Length < 1)
            {
                Output = "<ERROR CLEAR REPORT EXPECTS 1 PARAMETER>";
                return;
            }
            var inp = int.Parse(parms[0]);
            // The second argument is fixed at false.
            Scores.WriteBack.MasterReport.ClearEvent(inp, false);
            Output = string.Format(@"report {0} cleared!", inp);
        }
        private static void Post()
        {
            if (parms.Length < 2)
            {
                Output = "<ERROR CLEAR REPORT EXPECTS 2 PARAMETERs>" ;
                return;
            }
            // Expects a report number, then the path of a file whose lines are comma-separated
            // records.
            var num = int.Parse(parms[0]);
            // Lines are split on "," without trimming, so rows in ConvertMDToCSV format keep a
            // leading space on every field after the first.
            var report = CA.ConvertCSVtoMD(File.ReadAllLines(parms[1]));
            foreach (var record in report)
            {
                // Every record is queued under the same number before anything is posted.
                Scores.WriteBack.MasterReport.AddToReport(num, record);
            }
            // The preview is taken before Post, and its rows are appended after the confirmation
            // line.
            var res = Scores.WriteBack.MasterReport.PreviewPost(true);
            Scores.WriteBack.MasterReport.Post();
            Output = "POSTED TO DATABASE\n";
            Output += CA.ConvertMDToCSV(res);
        }
        #endregion

    }
}
