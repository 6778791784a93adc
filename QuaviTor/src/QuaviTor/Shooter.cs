using System;
using System.Linq;
using System.Collections.Generic;

namespace QuaviTor
{
    /// <summary>
    /// This class provides information about the shooters in the tournament
    /// </summary>
    public static class Shooter
    {
        /// <summary>
        /// This method will return all of the Member#'s (ATA) for the shooters that are "Targets Only" - doesn't work with TOYT
        /// </summary>
        public static string[] GetTargetsOnlyShooters() { if (!SSS_API.IsAuthenticated(true)) return null; return EDBLINK.GetColumnValues(EDBLINK.GetReader("SELECT ATA FROM ATALIST WHERE TO=True")); }
        /// <summary>
        /// This method will Get all of the shooters that are in the tournament
        /// </summary>
        /// <param name="ColumnHeaders">Include the column names ["Member#", "Name"]</param>
        /// <returns>String Arrays [ATA, Name]</returns>
        public static string[][] GetShootersInTournament(bool ColumnHeaders = false)
        {
            // Returns null rather than an empty array when not authenticated, so callers must
            // check for null before using the result.
            if (!SSS_API.IsAuthenticated(true)) return null;
            List<string[]> ShootersArray = new List<string[]> { };
            // When requested, the header row is always element 0, so data rows start at index 1.
            if (ColumnHeaders) { ShootersArray.Add(new string[] { "Member#", "Name" }); }
            var reader = EDBLINK.GetReader("SELECT ATA,Name FROM SHEntered");
            while (reader.Read())
            {
                // Each row is [ATA, Name] in select order.
                ShootersArray.Add(new string[] { reader[0].ToString(), reader[1].ToString() });
            }
            return ShootersArray.ToArray();
        }
        /// <summary>
        /// Gets a list of all of the ATA's of shooters who are cross registered.
        /// </summary>
        /// <param name="ColumnHeaders">Include ["ORG1", "ORG2"] string at start of string[][] array</param>
        /// <returns>string[2] = org1, org2</returns>
        public static string[][] GetCrossRegistered(bool ColumnHeaders = false)
        {
            // Same contract as the other getters: null when not authenticated.
            if (!SSS_API.IsAuthenticated(true)) return null;
            List<string[]> StringArray = new List<string[]> { };
            // The header names say ORG1/ORG2, but the rows hold the ATA and ATA2 columns in that
            // order.
            if (ColumnHeaders) { StringArray.Add(new string[] { "ORG1", "ORG2" }); }
            // Only rows with a non-empty ATA2 are returned. NULL ATA2 rows are excluded as well,
            // since a comparison with NULL is never true.
            var reader = EDBLINK.GetReader("SELECT ATA,ATA2 FROM SHScores WHERE ATA2<>''");
            while (reader.Read())
            {
                StringArray.Add(new string[] { reader[0].ToString(), reader[1].ToString() });
            }
            return StringArray.ToArray();
        }
    }
}
