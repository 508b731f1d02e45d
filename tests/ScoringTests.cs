/*
 * Boots a practice mission and drives the scoring components directly, reading each result back
 * from ReportController on the SQLConnection object. The expected values show drawing scores
 * starting at 100 and losing points for time, extra strokes and mistakes, with several rules
 * forcing 0. Select and fill scoring charge for each wrong answer or failure and for each minute
 * past 20. CompareDB grades one stroke against a loaded reference, and a full CHECK and ASSESSMENT
 * run shows collinear strokes merging before scoring.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the exercise jobs rest on: scoring, matching, merging and grid snapping.</summary>
public class ScoringTests
{
    /// <summary>
    /// Clicking NEXT leaves the intro for the practice scene, where the Practice and SQLConnection
    /// objects that these tests query are found.
    /// </summary>
    private static Game Practice(string mission)
    {
        Game game = new Game("--mission", mission);
        game.Run("click NEXT");
        return game;
    }

    /// <summary>
    /// Writes the reference count to reportLineNum before scoring, passes fixed placeholder text
    /// and a zero time string, and returns the valueNum that ReportController holds afterward.
    /// </summary>
    private static int DrawingScore(Game game, int reference, double seconds, int drawn, int pass, int wrongWidth, int wrongShape)
    {
        menu_Report report = game.Component<menu_Report>("Practice");
        report.reportLineNum = reference;
        report.DrawReportPoint(false, "20260101000000", "d", "t", "e", "00:00:00", seconds, drawn, pass, wrongWidth, wrongShape);
        return game.Component<ReportController>("SQLConnection").valueNum;
    }

    [Fact]
    public void DrawingPenaltiesAndZeroRules()
    {
        using (Game game = Practice("4"))
        {
            ReportController sql = game.Component<ReportController>("SQLConnection");
            // 33 min: 3 over (-15); 12 drawn of 10 (-6); 1 unmatched, 2 wrong width, 1 wrong shape (-3, -6, -3).
            Assert.Equal(67, DrawingScore(game, 10, 2000, 12, 8, 2, 1));
            // 2000 s counts as 33 minutes, and the expected 3 over implies 30 free minutes for
            // drawing. Then 100 - 15 - 6 - 3 - 6 - 3 = 67.
            Assert.Equal(3, sql.timeNum);
            Assert.Equal(1, sql.pNum);
            // A negative total, under 80 % drawn, and mistakes reaching the reference count all give 0.
            Assert.Equal(0, DrawingScore(game, 10, 3 * 3600, 10, 10, 0, 0));
            // Seven of ten drawn is 70 %, below the 80 % floor.
            Assert.Equal(0, DrawingScore(game, 10, 0, 7, 7, 0, 0));
            // Four wrong-width strokes against a reference of 4 reach the reference count.
            Assert.Equal(0, DrawingScore(game, 4, 0, 4, 0, 4, 0));
            // A penalty is capped at -100: 44 drawn of 10 leaves nothing.
            Assert.Equal(0, DrawingScore(game, 10, 0, 44, 44, 0, 0));
        }
    }

    [Fact]
    public void SelectAndFillScoring()
    {
        using (Game game = Practice("5"))
        {
            ReportController sql = game.Component<ReportController>("SQLConnection");
            menu_Report report = game.Component<menu_Report>("Practice");
            make_Mission mission = game.Component<make_Mission>("Practice");
            // Answers 0 and 1 are false and 2 to 9 are true, giving 8 right and 2 wrong out of 10.
            for (int i = 0; i < 10; i++)
                mission.selectResult[i] = i >= 2;
            // 25 min: 5 over the free 20 (-25); 2 wrong (-20).
            report.SelectMissionShowReport("s", "d", "t", "e", "00:25:00", 25 * 60);
            // 100 - 25 - 20 = 55, and pNum holds the 8 right answers.
            Assert.Equal(55, sql.valueNum);
            Assert.Equal(8, sql.pNum);
            // An hour is 40 minutes past the free 20, which drives the score to 0.
            report.SelectMissionShowReport("s", "d", "t", "e", "01:00:00", 60 * 60);
            Assert.Equal(0, sql.valueNum);
            // 3 points a failure, 5 a minute over 20.
            report.FillMissionShowReport("s", "d", "t", "e", "00:21:00", 21 * 60, 3, 4);
            // One minute over costs 5, and the 4 in the last argument costs 12, so 100 - 5 - 12 =
            // 83.
            Assert.Equal(83, sql.valueNum);
            // Forty failures at 3 each cost 120, so the score stops at 0.
            report.FillMissionShowReport("s", "d", "t", "e", "00:00:00", 0, 0, 40);
            Assert.Equal(0, sql.valueNum);
        }
    }

    [Fact]
    public void CompareDbGradesAndSwappedCorners()
    {
        using (Game game = Practice("4"))
        {
            menu_template grid = game.Component<menu_template>("Practice");
            menu_Report report = game.Component<menu_Report>("Practice");
            // The reference lines must be loaded before CompareDB can grade against them.
            report.LoadReportDB(false, false);
            // SetMousePoint turns grid coordinates into the pointer positions that CompareDB and
            // ReturnGridPoint take.
            Vector2 a = grid.SetMousePoint(new Vector2(2, 2)), b = grid.SetMousePoint(new Vector2(10, 2));
            // The segment (2,2)-(10,2) grades 1 against reference 0 in either direction. Setting
            // the first argument to 1 gives 2, setting the second to 1 gives 3, and ending at
            // (9,2) gives 0.
            Assert.Equal(1, report.CompareDB(3, 0, 0, a, b));
            Assert.Equal(1, report.CompareDB(3, 0, 0, b, a));
            Assert.Equal(2, report.CompareDB(1, 0, 0, a, b));
            Assert.Equal(3, report.CompareDB(3, 1, 0, a, b));
            Assert.Equal(0, report.CompareDB(3, 0, 0, a, grid.SetMousePoint(new Vector2(9, 2))));
        }
        using (Game game = Practice("6"))
        {
            // 6/1 holds the oval "3 0 1 6 6 10 10" and the semicircle "3 0 2 2 8 14 14".
            menu_template grid = game.Component<menu_template>("Practice");
            menu_Report report = game.Component<menu_Report>("Practice");
            report.LoadReportDB(false, false);
            // The oval's box is given by its other diagonal, (6,10) and (10,6), and still grades
            // 1.
            Assert.Equal(1, report.CompareDB(3, 0, 1, grid.SetMousePoint(new Vector2(6, 10)), grid.SetMousePoint(new Vector2(10, 6))));
            // The same swap on the semicircle, (2,14) and (14,8), grades 0.
            Assert.Equal(0, report.CompareDB(3, 0, 2, grid.SetMousePoint(new Vector2(2, 14)), grid.SetMousePoint(new Vector2(14, 8))));
            // Numbers match whole: a 1 is not the start of the reference's 10.
            Assert.Equal(0, report.CompareDB(3, 0, 1, grid.SetMousePoint(new Vector2(6, 6)), grid.SetMousePoint(new Vector2(10, 1))));
        }
    }

    [Fact]
    public void CollinearStraightStrokesMergeBeforeScoring()
    {
        using (Game game = Practice("4"))
        {
            // Six strokes: two horizontal ones sharing their start, two vertical ones end to start.
            game.Run(ExerciseTests.Drag(6, 2, 2, 2), ExerciseTests.Drag(6, 2, 10, 2), ExerciseTests.Drag(10, 2, 10, 5),
                ExerciseTests.Drag(10, 5, 10, 8), ExerciseTests.Drag(10, 8, 2, 8), ExerciseTests.Drag(2, 8, 2, 2));
            // Merged, the six drags give the four sides of the rectangle (2,2)-(10,8). The report
            // then reads 4 with no deduction and a total of 100.
            string report = game.Run("click CHECK", "click ASSESSMENT", "show");
            Assert.Contains("label \"4 (0 pt)\"", report);
            Assert.Contains("label \"100 pt\"", report);
        }
    }

    [Fact]
    public void ReturnGridPointRoundsToTheNearestPoint()
    {
        using (Game game = Practice("4"))
        {
            menu_template grid = game.Component<menu_template>("Practice");
            // (2.6, 3.4) rounds to the grid point (3, 3).
            Assert.Equal(new Vector2(3, 3), grid.ReturnGridPoint(grid.SetMousePoint(new Vector2(2.6f, 3.4f))));
            Assert.Equal(new Vector2(-1, 0), grid.ReturnGridPoint(grid.SetMousePoint(new Vector2(-1.7f, 0.2f))));
        }
    }
}
