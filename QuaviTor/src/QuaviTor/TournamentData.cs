/*
 * Reads tournament settings through the shared EDBLINK connection, mostly from the single-row TYPE
 * table, with Finance used for day splits and SpcADDED for special classes. Each method checks
 * SSS_API.IsAuthenticated with throwing on, so an unauthenticated call throws before its null
 * return. Most methods then build one query and return the first row or first column as strings.
 * None of them calls EDBLINK.EndConnection, so the connection stays open for later calls.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace QuaviTor
{
    public static class TournamentData
    {
        public static string GetTournamentName()
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            // GetReader calls StartConnection as well, and StartConnection returns at once when
            // the connection is already open, so the second call does no extra work.
            EDBLINK.StartConnection();
            var reader = EDBLINK.GetReader($"SELECT CLUB FROM TYPE");
            // GetSingleValue advances the reader one row and returns column 0, so this gives the
            // CLUB value of the first TYPE row.
            return EDBLINK.GetSingleValue(reader, 0);
        }
        /// <summary>
        /// The DAY value is returned as text; Scores.GetAllScores parses it with int.Parse as the
        /// last event to collect.
        /// </summary>
        public static string GetCurrentEvent()
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            EDBLINK.StartConnection();
            var reader = EDBLINK.GetReader($"SELECT DAY FROM TYPE");
            return EDBLINK.GetSingleValue(reader, 0);
        }
        public static string GetMaxEvent()
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            EDBLINK.StartConnection();
            var reader = EDBLINK.GetReader($"SELECT Events FROM TYPE");
            return EDBLINK.GetSingleValue(reader, 0);
        }
        public static string GetClubNumber()
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            EDBLINK.StartConnection();
            var reader = EDBLINK.GetReader($"SELECT Club_Num FROM TYPE");
            return EDBLINK.GetSingleValue(reader, 0);
        }
        public static string[] GetYardageGroups()
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            EDBLINK.StartConnection();
            // The 11 values keep the column order: Groups first, then a start and end value for
            // each of groups 1 to 5.
            return EDBLINK.RowToArray(EDBLINK.GetReader($"SELECT Groups,Grp1St,Grp1ED,Grp2St,Grp2ED,Grp3St,Grp3ED,Grp4St,Grp4ED,Grp5St,Grp5ED FROM TYPE"));
        }
        public static string GetSinglesClasses()
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            EDBLINK.StartConnection();
            var reader = EDBLINK.GetReader($"SELECT TSingCls FROM TYPE");
            return EDBLINK.GetSingleValue(reader, 0);
        }
        public static string GetDoublesClasses()
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            EDBLINK.StartConnection();
            var reader = EDBLINK.GetReader($"SELECT TDoubCls FROM TYPE");
            return EDBLINK.GetSingleValue(reader, 0);
        }
        public static string[][] GetDaySplits(bool IncludeHeaders = false)
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            EDBLINK.StartConnection();
            List<string[]> StringArray = new List<string[]> { };
            if (IncludeHeaders) StringArray.Add(new string[] { "Day", "Event1", "Event2", "Event3", "Event4", "Event5" });
            // Days 1 to 14 each run their own query on the shared connection; the header names
            // five events, but a row holds as many events as its range covers.
            for (int i = 1; i <= 14; i++)
            {
                string[] values = EDBLINK.RowToArray(EDBLINK.GetReader($"SELECT DAY{i}A,DAY{i} FROM Finance"));
                // Both values must be integers or int.Parse throws. The range is inclusive: 3 and
                // 5 give ["i", "3", "4", "5"], and a start above the end gives just the day
                // number.
                int Value1 = int.Parse(values[0]), Value2 = int.Parse(values[1]);
                List<string> temp_list = new List<string>() { i.ToString() };
                for (int j = Value1; j <= Value2; j++)
                {
                    temp_list.Add(j.ToString());
                }
                StringArray.Add(temp_list.ToArray());
            }
            return StringArray.ToArray();
        }
        public static string[][] GetSpecialClasses()
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            List<string[]> return_array = new List<string[]>() { };
            EDBLINK.StartConnection();
            // Each row is [ATA_DESC, ATA, CLASS], limited to entries whose DISP is 'Y'; no header
            // row is offered.
            var reader = EDBLINK.GetReader("SELECT ATA_DESC,ATA,CLASS FROM SpcADDED WHERE DISP='Y'");
            while (reader.Read())
            {
                return_array.Add(new string[] { reader[0].ToString(), reader[1].ToString(), reader[2].ToString() });
            }
            return return_array.ToArray();
        }
        /// <summary>
        /// This method returns the event data for the provided event as [Event Date],[Event Start Time],[EventName],[TOYT/TGT]
        /// </summary>
        public static string[] GetEventData(Int32 Event)
        {
            if (!SSS_API.IsAuthenticated(true)) return null;
            // The range check throws for events outside 1 to 24 before the number is placed into
            // the column names below.
            API_CC.EventWithinRange(Event);
            EDBLINK.StartConnection();
            // Values follow the column order EV{n}Date, EV{n}, EV{n}NAME, EV{n}TGT;
            // Scores.GetEventScores reads element 1 and treats "H" as TOYT.
            return EDBLINK.RowToArray(EDBLINK.GetReader($"Select EV{Event}Date, EV{Event}, EV{Event}NAME, EV{Event}TGT FROM Type"));
        }
    }
}
