using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using GarraTo;

namespace QuaviTor
{
    public static class Scores
    {
        /// <summary>
        /// This method will provide the Scores for a provided Event, an exception is thrown if the provided event is out of range
        /// </summary>
        /// <param name="Event">Numerical event - Provied a number should usually be between 1 and 24</param>
        /// <param name="SkipTargetsOnlyShooters">Should you skip Targets Only shooters - ShootPro does not allow targets only shooters at TOYT - DEFAULT is false</param>
        /// <param name="Provide_Header_Row">Provide a header row describing order of subsequent rows - DEFAULT is False</param>
        /// <returns>NULL if the user is not authenticated.
        /// Or provide event data - ["G", "1", "00000", "Shooter Name", "AA", "26-CO-SBVT", "100", "4","4","4","4","4","4","4","4","96"]
        /// If providing the Header row it is ["State", "Squad", "Member#", "Name", "Class", "Category", "ShotAt", "Trap1", "Trap2", "Trap3", "Trap4", "Trap5", "Trap6", "Trap7", "Trap8", "Total Score"]</returns>
        public static string[][] GetEventScores(Int32 Event, bool SkipTargetsOnlyShooters = false, bool Provide_Header_Row = false)
        {
            if (!SSS_API.IsAuthenticated(false)) return null;
            API_CC.EventWithinRange(Event);
            EDBLINK.StartConnection();
            List<string[]> ScoresArray = new List<string[]>();
            if (Provide_Header_Row) { ScoresArray.Add(new string[] { "State", "Squad", "Member#", "Name", "Class", "Category", "ShotAt", "Trap1", "Trap2", "Trap3", "Trap4", "Trap5", "Trap6", "Trap7", "Trap8", "Total Score" }); }
            bool isTOYT = TournamentData.GetEventData(Event)[1].ToUpper() == "H";
            string[] targetsOnlyShooters = Shooter.GetTargetsOnlyShooters();
            var reader = EDBLINK.GetReader($"SELECT ATA, NAME, E{Event}S, E{Event}_Scores, GRP{Event}, State, SPCL FROM ShScores WHERE E{Event}S > 0 AND E{Event}_Scores<>''");
            while (reader.Read())
            {
                string ATA             = reader[0].ToString();
                if (isTOYT & SkipTargetsOnlyShooters && targetsOnlyShooters.Contains(ATA)) { continue; }
                int[] TrapArray        = SSSCommonClass.BreakScoreString(reader[3].ToString());
                string name            = reader[1].ToString();
                string squad           = reader[2].ToString();
                string GRP             = reader[4].ToString();
                string state           = reader[5].ToString();
                string spcl            = reader[6].ToString();
                string t1              = TrapArray[0].ToString();
                string t2              = TrapArray[1].ToString();
                string t3              = TrapArray[2].ToString();
                string t4              = TrapArray[3].ToString();
                string t5              = TrapArray[4].ToString();
                string t6              = TrapArray[5].ToString();
                string t7              = TrapArray[6].ToString();
                string t8              = TrapArray[7].ToString();
                string score           = TrapArray[8].ToString();
                string totalShootingAt = "100";
                ScoresArray.Add(new string[] { state, squad, ATA, name, spcl, GRP, totalShootingAt, t1, t2, t3, t4, t5, t6, t7, t8, score });
            }
            EDBLINK.EndConnection();
            return ScoresArray.ToArray();
        }
        /// <summary>
        /// This method provides all scores posted up to the current tournament day
        /// </summary>
        /// <param name="SkipTargetsOnlyShooters">Should you skip Targets Only shooters - ShootPro does not allow targets only shooters at TOYT - DEFAULT is false</param>
        /// <param name="Provide_Header_Row">Provide a header row describing order of subsequent rows - DEFAULT is False</param>
        /// <returns>NULL if the user does not have permissions to view this data.
        /// Or Row by Row of Event Data as [Event #],["State", "Squad", "Member#", "Name", "Class", "Category", "ShotAt", "Trap1", "Trap2", "Trap3", "Trap4", "Trap5", "Trap6", "Trap7", "Trap8", "Total Score"]
        /// If providing the Header row it is [@"Event #", "State", "Squad", "Member#", "Name", "Class", "Category", "ShotAt", "Trap1", "Trap2", "Trap3", "Trap4", "Trap5", "Trap6", "Trap7", "Trap8", "Total Score"]</returns>
        public static string[][] GetAllScores(bool SkipTargetsOnlyShooters = false, bool Provide_Header_Row = false)
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            List<string[]> masterScoresList = new List<string[]>();
            if (Provide_Header_Row) { masterScoresList.Add(new string[] { "Event #", "State", "Squad", "Member#", "Name", "Class", "Category", "ShotAt", "Trap1", "Trap2", "Trap3", "Trap4", "Trap5", "Trap6", "Trap7", "Trap8", "Total Score" }); }
            int MaxEvent = int.Parse(TournamentData.GetCurrentEvent());
            for (int i = 1; i <= MaxEvent; i++)
            {
                var EventScores = GetEventScores(i, SkipTargetsOnlyShooters, false);
                foreach (string[] row in EventScores)
                {
                    List<string> tempEventHolder = new List<string>() { };
                    tempEventHolder.Add($"{i}");
                    foreach (string row_item in row)
                    {
                        tempEventHolder.Add(row_item);
                    }
                    masterScoresList.Add(tempEventHolder.ToArray());
                }
            }
            return masterScoresList.ToArray();
        }
        /// <summary>
        /// This method provides the Lists of High Overall and/or High Adjusted Average
        /// </summary>
        /// <param name="HOA">If true provides High Overall</param>
        /// <param name="UseStartingClass">Set this to true to use the start of tournament class for the HOA/HAA</param>
        /// <param name="SkipTargetsOnlyShooters">Should you skip Targets Only shooters - ShootPro does not allow targets only shooters at TOYT - DEFAULT is false</param>
        /// <param name="Provide_Header_Row">Provide a header row describing order of subsequent rows - DEFAULT is False</param>
        /// <returns>NULL if the user does not have permissions to view this data.
        /// Or Row by Row of ["State", "Member#", "Name", "Class", "Special Group", "Score"]
        /// Can Provide Header String as ["State", "Member#", "Name", "Class", "Special Group", "Score"]</returns>
        public static string[][] GetHOAHAA(bool HOA, bool UseStartingClass, bool SkipTargetsOnlyShooters = false, bool Provide_Header_Row = false)
        {
            if (!SSS_API.IsAuthenticated(true)) return null;

            // Set up the return value for the list of shooters high average
            List<string[]> returnarray = new List<string[]>();
            if (Provide_Header_Row) { returnarray.Add(new string[] { "State", "Member#", "Name", "Class", "Special Group", "Score" }); }

            // Set the instruction wether to use starting class or current, defaults to CURRENT class if argument is false
            Int32 classIDX;
            if (UseStartingClass) { classIDX = 4; } else { classIDX = 5; }

            string query = "SELECT STATE, ATA, NAME, SPCL, ST_SCLS, SCLS, HOA, HAA FROM SHSCORES WHERE ";

            // determine if using HOA or HAA depending on argument
            int scoreIDX; // Determines the value that is expected from the data reader by index - will either return under HOA or HAA
            if (HOA) { query += "HOA>0"; scoreIDX = 6; }
            else { query += "HAA>0"; scoreIDX = 7; }

            // Get data and execute the method
            var reader = EDBLINK.GetReader(query);
            while (reader.Read())
            {
                // Sort out values needed from database
                string[] row = new string[] {
                    reader[0].ToString(),
                    reader[1].ToString(),
                    reader[2].ToString(),
                    reader[classIDX].ToString(),
                    reader[3].ToString(),
                    reader[scoreIDX].ToString()
                };
                returnarray.Add(row);
            }
            EDBLINK.EndConnection();
            return returnarray.ToArray();
        }
        public static class WriteBack
        {
            public static class MasterReport
            {
                /// <summary>
                /// Clears the current report memory
                /// </summary>
                public static void Clear_Mem_Report()
                {
                    SSS_API.AccessApproved("MstrReport", true);
                    Master_Report = null;
                }
                /// <summary>
                /// This method posts a test shooter to the master report
                /// </summary>
                public static void Test()
                {
                    AddToReport(1, new string[] { "12 34567", "Jordan", "97", "Champion", "OUT OF STATE CHAMP", "AA", "co", "SBVT" });
                }
                /// <summary>
                /// This method allows the user to add new information to the Master Report before posting.
                /// </summary>
                /// <param name="ColumnValues">Provide in order of ATA, NAME, SCORE, SO GROUP, DESCRIPTION(SOSTRING), CLASS, STATE, CATEGORY</param>
                public static bool AddToReport(Int32 Event, string[] ColumnValues)
                {
                    SSS_API.AccessApproved("MstrReport", true);
                    API_CC.EventWithinRange(Event, true, 26);
                    List<string[]> master = new List<string[]> { };
                    if (ColumnValues.Length < 8) { throw new Exception("TO WRITE TO THE MASTER REPORT YOU HAVE NOT PROVIDED ENOUGH COLUMN VALUES. PLEASE PROVIDE: ATA, NAME, SCORE, SO GROUP, DESCRIPTION(SOSTRING), CLASS, STATE, CATEGORY"); }
                    if (ColumnValues.Length > 8) { throw new Exception("TO WRITE TO THE MASTER REPORT YOU HAVE PROVIDED TO MANY COLUMN VALUES. PLEASE PROVIDE: ATA, NAME, SCORE, SO GROUP, DESCRIPTION(SOSTRING), CLASS, STATE, CATEGORY"); }

                    if (Master_Report != null)
                    {
                        foreach (string[] row in Master_Report) { master.Add(row); }
                    }

                    List<string> added = new List<string> { (master.Count + 2).ToString(), Event.ToString() };
                    int idx = 0;
                    foreach (string item in ColumnValues)
                    {
                        string valueitem = item;
                        if (idx == 0)
                        {
                            valueitem = API_CC.ClipATA(valueitem);
                        }
                        added.Add(valueitem);
                        idx++;
                    }

                    master.Add(added.ToArray());

                    Master_Report = master.ToArray();
                    return true;
                }
                public static string[][] PreviewPost(bool RowHeaders = false)
                {
                    SSS_API.AccessApproved("MstrReport", true);
                    if (RowHeaders) { var writing = new List<string[]> { new string[] { "SEQ", "Event", "ATA", "Name", "Score", "SO Group", "SOString", "Class", "State", "Category" } }; if (Master_Report != null) { foreach (string[] row in Master_Report) { writing.Add(row); } } return writing.ToArray(); }
                    else return Master_Report;
                }
                /// <summary>
                /// Clears an event from the trap and field report.
                /// </summary>
                /// <param name="Event">Which Event to Clear</param>
                /// <param name="ShowMessage">Should show a dialog prompt asking if user is sure about this.</param>
                public static bool ClearEvent(Int32 Event, bool ShowMessage = false)
                {
                    SSS_API.AccessApproved("MstrReport", true);
                    API_CC.EventWithinRange(Event, true, 26);
                    if (ShowMessage)
                    {
                        var msg = System.Windows.Forms.MessageBox.Show($"Are you sure you wish to clear all of the data from Event #{Event} in the Trap and Field report?", $"T&F Clear Event #{Event}?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
                        if (msg == System.Windows.Forms.DialogResult.No) return false;
                    }
                    EDBLINK.ExecuteQuery($"DELETE FROM MstrReport WHERE Event={Event}");
                    return true;
                }
                /// <summary>
                /// Post the entire written report to the Master Report
                /// </summary>
                public static bool Post()
                {
                    SSS_API.AccessApproved("MstrReport", true);
                    if (Master_Report != null)
                    {
                        foreach (string[] row in Master_Report)
                        {
                            string seq = int.Parse(row[0], NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                            string evt = int.Parse(row[1], NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                            string score = decimal.Parse(row[4], CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
                            EDBLINK.ExecuteQuery($"INSERT INTO MstrReport (Seq,Event,ATA,Name,Score,Group,SOString,ClsYdg,State,SPCL) VALUES(" + seq + "," + evt + ",'" + SqlText(row[2]) + "','" + SqlText(row[3]) + "'," + score + ",'" + SqlText(row[5]) + "','" + SqlText(row[6]) + "','" + SqlText(row[7]) + "','" + SqlText(row[8]) + "','" + SqlText(row[9]) + "')");
                        }
                    }

                    Master_Report = null;
                    return true;
                }
                private static string SqlText(string value)
                {
                    return value?.Replace("'", "''");
                }
                private static string[][] Master_Report = null;
            }
        }
    }
}
