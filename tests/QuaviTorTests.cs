/*
 * Runs the in-process tests over the rows that WorkDir puts in its database and checks each
 * command's exact text against values traced back to those rows. Each test goes through
 * WorkDir.Command, which sets the program's static parms and Output and calls the command from its
 * own table. Other tests call QuaviTor's classes directly: Shooter, MasterReport, SSS_API and the
 * cipher. All of them share the one WorkDir fixture, so a test that changes shared state, such as
 * the API-key flag or the in-memory report, puts it back before it ends.
 */
using System;
using System.Reflection;
using QuaviTor;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The data commands, run in-process through zaldalor's own command table, and the QuaviTor calls it does not reach
    /// </summary>
    [Collection("WorkDir")]
    public class QuaviTorTests
    {
        /// <summary>
        /// Each row reads state, squad from E{n}S, member number, name, SPCL (empty for Bob), GRP
        /// category, shots, eight trap counts and a total. The counts come from E{n}_Scores as
        /// eight two-digit counts and a three-digit total, so "1312131213121312100" gives
        /// 13,12,…,12 and 100.
        /// </summary>
        const string Ann1 = "CO, 1, 12 11111, Ann, LADY, SBVT, 100, 13, 12, 13, 12, 13, 12, 13, 12, 100\n";
        const string Bob1 = "NE, 2, 12 22222, Bob, , VET, 100, 10, 10, 10, 10, 10, 10, 10, 10, 80\n";
        const string Ann2 = "CO, 3, 12 11111, Ann, LADY, SBVT, 100, 12, 12, 12, 12, 12, 12, 12, 12, 96\n";
        const string Bob2 = "NE, 1, 12 22222, Bob, , VET, 100, 11, 11, 11, 11, 11, 11, 11, 11, 88\n";
        const string Header = "State, Squad, Member#, Name, Class, Category, ShotAt, Trap1, Trap2, Trap3, Trap4, Trap5, Trap6, Trap7, Trap8, Total Score\n";

        [Fact]
        public void EventScoresSkipTargetsOnlyShootersOnlyInAnHEvent()
        {
            // Parameters are event, whether to skip targets-only shooters, and whether to add the
            // header. Bob is targets-only (ATALIST TO = 1) but stays in event 1, an S event. He is
            // dropped only from event 2, whose EV2 is H.
            Assert.Equal(Ann1 + Bob1, WorkDir.Command("Test"));
            Assert.Equal(Ann1 + Bob1, WorkDir.Command("GETEVENTSCORES", "1", "true", "false"));
            Assert.Equal(Header + Ann2, WorkDir.Command("GETEVENTSCORES", "2", "true", "true"));
            Assert.Equal(Ann2 + Bob2, WorkDir.Command("GETEVENTSCORES", "2", "false", "false"));
            // Event 25 has no data here, and the command throws a plain Exception; Assert.Throws
            // matches that exact type.
            Assert.Throws<Exception>(() => WorkDir.Command("GETEVENTSCORES", "25", "false", "false"));
        }

        [Fact]
        public void AllScoresRunUpToTheCurrentEvent()
        {
            // Rows are listed event by event with an Event # column in front. Ann's E3_Scores row
            // is left out because the current event, DAY, is 2.
            Assert.Equal("Event #, " + Header + "1, " + Ann1 + "1, " + Bob1 + "2, " + Ann2 + "2, " + Bob2, WorkDir.Command("GETALLSCORES", "false", "true"));
        }

        [Fact]
        public void HighOverallAndHighAverageTakeTheAskedClass()
        {
            // The class comes from ST_SCLS when the first parameter is true (Ann's A, not her SCLS
            // AA) and from SCLS when it is false (Bob's B, not his ST_SCLS C). The scores are the
            // HOA and HAA columns.
            Assert.Equal("State, Member#, Name, Class, Special Group, Score\nCO, 12 11111, Ann, A, LADY, 195\n", WorkDir.Command("GETHOA", "true", "false", "true"));
            Assert.Equal("NE, 12 22222, Bob, B, , 190\n", WorkDir.Command("GETHAA", "false", "false", "false"));
            // EDBLINK's static connection field is null after the commands, so no connection stays
            // open between them.
            Assert.Null(Type.GetType("EDBLINK, QuaviTor").GetField("conn", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        }

        [Fact]
        public void TournamentSettings()
        {
            Assert.Equal("Test Shoot", WorkDir.Command("GETTOURNAMENTNAME"));
            Assert.Equal("4242", WorkDir.Command("GETCLUBNUM"));
            Assert.Equal("2", WorkDir.Command("GETCURRENTEVENT"));
            Assert.Equal("3", WorkDir.Command("GETMAXEVENT"));
        }

        [Fact]
        public void ClassesAndGroups()
        {
            Assert.Equal("AA,A,B", WorkDir.Command("GETSINGLESCLASSES"));
            Assert.Equal("AA,B", WorkDir.Command("GETDOUBLESCLASSES"));
            // Groups = 2 fills two start/end pairs. The rest of the five pairs stay empty, which
            // gives 11 fields.
            Assert.Equal("2,18,22,23,27,,,,,,", WorkDir.Command("GETYARDAGEGROUPS"));
            // Only the Lady row appears, because its DISP is Y. Veteran has DISP N and is left
            // out.
            Assert.Equal("Lady, 12 11111, LADY\n", WorkDir.Command("GETSPECIALCLASSES"));
        }

        [Fact]
        public void Schedule()
        {
            // Day n lists the events from DAYnA through DAYn: day 1 gives 1 and 2, day 2 gives 3.
            // Days with no Finance values show 0, through day 14.
            string days = "1, 1, 2\n2, 3\n3, 0\n4, 0\n5, 0\n6, 0\n7, 0\n8, 0\n9, 0\n10, 0\n11, 0\n12, 0\n13, 0\n14, 0\n";
            Assert.Equal(days, WorkDir.Command("GETEVENTSINDAYS"));
            Assert.Equal("Day, Event1, Event2, Event3, Event4, Event5\n" + days, WorkDir.Command("GETEVENTSINDAYS", "true"));
            Assert.Equal("07/02/2026,H,Handicap,TOYT", WorkDir.Command("GETEVENTDETAILS", "2"));
        }

        [Fact]
        public void Shooters()
        {
            Assert.Equal(new[] { "12 22222" }, Shooter.GetTargetsOnlyShooters());
            Assert.Equal(new[] { new[] { "Member#", "Name" }, new[] { "12 11111", "Ann" }, new[] { "12 22222", "Bob" } }, Shooter.GetShootersInTournament(true));
            // Only Bob has an ATA2 value, so Ann does not appear.
            Assert.Equal(new[] { new[] { "ORG1", "ORG2" }, new[] { "12 22222", "NSCA9" } }, Shooter.GetCrossRegistered(true));
        }

        [Fact]
        public void MasterReportInMemory()
        {
            Scores.WriteBack.MasterReport.Clear_Mem_Report();
            // A row needs exactly eight fields, and event 27 is refused while 26 is accepted. Each
            // refusal is a plain Exception.
            Assert.Throws<Exception>(() => Scores.WriteBack.MasterReport.AddToReport(1, new string[7]));
            Assert.Throws<Exception>(() => Scores.WriteBack.MasterReport.AddToReport(1, new string[9]));
            Assert.Throws<Exception>(() => Scores.WriteBack.MasterReport.AddToReport(27, new string[8]));
            Scores.WriteBack.MasterReport.Test();
            // The seven-digit "987654"… the member number "987654" is previewed as "98 7654", with
            // a space after the first two digits. Rows are numbered 2 and 3 in the order they were
            // added.
            Assert.True(Scores.WriteBack.MasterReport.AddToReport(26, new[] { "987654", "Lee", "99", "", "", "A", "ut", "SBVT" }));
            Assert.Equal(new[] { new[] { "2", "1", "12 34567", "Jordan", "97", "Champion", "OUT OF STATE CHAMP", "AA", "co", "SBVT" },
                                 new[] { "3", "26", "98 7654", "Lee", "99", "", "", "A", "ut", "SBVT" } }, Scores.WriteBack.MasterReport.PreviewPost());
            Scores.WriteBack.MasterReport.Clear_Mem_Report();
            Assert.Null(Scores.WriteBack.MasterReport.PreviewPost());
        }

        [Fact]
        public void TheApiKeyCheckHolds()
        {
            WorkDir.SetAuthenticated(false);
            try
            {
                // The placeholder key is refused. The finally block restores the flag so the later
                // tests in the shared collection still run.
                Assert.False(SSS_API.AuthenticateAPI("YOUR_API_KEY"));
                Assert.Contains("THE API IS NOT AUTHENTICATED", Assert.Throws<Exception>(() => TournamentData.GetTournamentName()).Message);
            }
            finally { WorkDir.SetAuthenticated(true); }
        }

        [Fact]
        public void CipherRoundTrip()
        {
            string secret = SG.Algoritma.Cipher.Encrypt("12/31/2030~false", "pass");
            Assert.Equal("12/31/2030~false", SG.Algoritma.Cipher.Decrypt(secret, "pass"));
            // A wrong password gives null rather than an exception.
            Assert.Null(SG.Algoritma.Cipher.Decrypt(secret, "other"));
        }
    }
}
