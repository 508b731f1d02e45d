/*
 * Checks the readers of the shipped data through ReportController and menu_Report, which the tests
 * set up by changing the current exercise number and calling the reader again.
 */
using Xunit;

/// <summary>The readers of the shipped data: exercise sets, reference and guide lines.</summary>
public class DataTests
{
    [Fact]
    public void CheckMissionNumReadsTheSetsExercisesTypeAndTitle()
    {
        using (Game game = new Game("--mission", "14"))
        {
            ReportController sql = game.Component<ReportController>("SQLConnection");
            Assert.Equal(3, sql.missionMaxNum);
            Assert.Equal(0, sql.mission_type);
            Assert.Equal(sql.getText("0_MISSION_11"), sql.mission0String);
            sql.missionCurrentNum = 18;
            // Rereading after changing the number replaces all three values: set 18 has 2
            // exercises of type 2.
            sql.CheckMissionNum();
            Assert.Equal(2, sql.missionMaxNum);
            Assert.Equal(2, sql.mission_type);
            Assert.Equal("Dimensions 1", sql.mission0String);
            sql.trainingCurrentNum = 2;
            sql.GetSolidNum();
            Assert.Equal(25, sql.solidNum);
        }
    }

    [Fact]
    public void LoadReportDbCountsTheLinesOfTheExercise()
    {
        using (Game game = new Game("--mission", "4"))
        {
            game.Run("click NEXT");
            menu_Report report = game.Component<menu_Report>("Practice");
            // The first call counts the exercise's reference lines and the second counts its guide
            // lines.
            report.LoadReportDB(false, false);
            Assert.Equal(4, report.reportLineNum);
            report.LoadReportDB(false, true);
            Assert.Equal(2, report.reportLineNum);
            // Set 6 has no guide lines: the count stays as it was.
            game.Component<ReportController>("SQLConnection").missionCurrentNum = 6;
            report.LoadReportDB(false, true);
            Assert.Equal(2, report.reportLineNum);
        }
    }
}
