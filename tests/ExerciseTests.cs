/*
 * Plays the practice screen as a user would, with drags built from grid points, then checks the
 * lines, labels and buttons the screen lists. The screen rows stored in the database are checked
 * directly afterwards. The exercise set comes from --mission, and each test starts a fresh Game.
 */
using System.Globalization;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

/// <summary>The practice screen's jobs, typed as a user would.</summary>
public class ExerciseTests
{
    // Grid point (gx, gy) of the 24 x 18 drawing grid in GUI coordinates on the 1280 x 800 screen.
    public static string At(int gx, int gy)
    {
        // Invariant culture keeps the decimal point a period whatever the locale. At(2, 2) gives
        // 588.8 574.1; the assertions list the same point as (588.8, 225.9), which is 800 minus
        // 574.1.
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}", 537.6f + 25.6f * gx, 624f - 424f / 17f * gy);
    }

    public static string Drag(int x0, int y0, int x1, int y1)
    {
        return "drag " + At(x0, y0) + " " + At(x1, y1);
    }

    /// <summary>
    /// A closed rectangle through grid points (2,2), (10,2), (10,8) and (2,8), drawn as four
    /// strokes.
    /// </summary>
    public static readonly string[] Rectangle = { Drag(2, 2, 10, 2), Drag(10, 2, 10, 8), Drag(10, 8, 2, 8), Drag(2, 8, 2, 2) };

    [Fact]
    public void StrokesOfEachLineTypeAreDrawn()
    {
        using (Game game = new Game("--mission", "6"))
        {
            // Each shape button is clicked again before the next is chosen, and one stroke is
            // drawn with each type in turn.
            game.Run("click NEXT", Drag(2, 2, 6, 2), "click Straight", "click Oval", Drag(2, 4, 6, 8),
                "click Oval", "click Semicircle up", Drag(8, 2, 12, 4), "click Semicircle up", "click Semicircle left", Drag(14, 2, 16, 6),
                "click Semicircle left", "click Curve", Drag(18, 2, 20, 6));
            string shown = game.Show();
            // A straight stroke keeps 2 points. Every other type is drawn with 61 points.
            Assert.Contains("line PracticeLine0 RGBA(0, 0, 0, 1) (588.8, 225.9)-(691.2, 225.9) 2 points", shown);
            // The oval starts and ends at the same point, as a closed ellipse does.
            Assert.Contains("line PracticeLine1 RGBA(0, 0, 0, 1) (588.8, 325.6)-(588.8, 325.6) 61 points", shown);
            Assert.Contains("line PracticeLine2 RGBA(0, 0, 0, 1) (742.4, 225.9)-(844.8, 225.9) 61 points", shown);
            Assert.Contains("line PracticeLine3 RGBA(0, 0, 0, 1) (896, 225.9)-(896, 325.6) 61 points", shown);
            Assert.Contains("line PracticeLine4 RGBA(0, 0, 0, 1) (998.4, 225.9)-(1049.6, 325.6) 61 points", shown);
        }
    }

    [Fact]
    public void ColourAndLineShapePopupsStyleTheNextStroke()
    {
        using (Game game = new Game("--mission", "4"))
        {
            string popup = game.Run("click NEXT", "click colorBG0", "show");
            Assert.Contains("grid* \"[colorBG0]\"", popup);
            // While the colour popup is open, CHECK is disabled.
            Assert.Contains("button \"CHECK\" (550,632,179,64) disabled", popup);
            string shown = game.Run("click colorBG2", "click lineBG0", "click lineBG1", Drag(2, 2, 6, 2), "show");
            Assert.Contains("button \"[colorBG2]\"", shown);
            Assert.Contains(" :  0.35mm", shown);
            // Colour 2 is red.
            Assert.Contains("line PracticeLine0 RGBA(1, 0, 0, 1)", shown);
        }
    }

    [Fact]
    public void PenModeDrawsAboveTheFingerBetweenTwoFingerTaps()
    {
        using (Game game = new Game("--mission", "4"))
        {
            // The pen draws 15 % of the screen height (120 px) above finger 0.
            game.Run("click NEXT", "click PEN ON", "down 0 588.8 694", "down 1 1000 700", "up 1", "wait 1",
                "move 0 793.6 694", "down 1 1000 700", "up 1", "up 0", "wait 1");
            string shown = game.Show();
            Assert.Contains("button \"PEN OFF\"", shown);
            Assert.Contains("line PracticeLine0 RGBA(0, 0, 0, 1) (588.8, 225.9)-(793.6, 225.9) 2 points", shown);
        }
    }

    [Fact]
    public void DeleteResetPreviousAndNext()
    {
        using (Game game = new Game("--mission", "4"))
        {
            string deleted = game.Run("click NEXT", Drag(2, 2, 6, 2), Drag(6, 2, 6, 6), "click DELETE", "show");
            Assert.Contains("PracticeLine0", deleted);
            // DELETE removes only the newest stroke.
            Assert.DoesNotContain("PracticeLine1", deleted);
            string reset = game.Run("click RESET", "show");
            Assert.DoesNotContain("PracticeLine", reset);
            // With nothing left, RESET turns disabled.
            Assert.Contains("button \"RESET\" (301,280,80,32) disabled", reset);
            // Exercise set 4 has two exercises.
            Assert.Contains("label \"2 / 2\"", game.Run("click NEXT", "show"));
            Assert.Contains("label \"1 / 2\"", game.Run("click PREVIOUS", "show"));
        }
    }

    [Fact]
    public void CheckShowsTheReferenceAssessmentScoresConfirmGoesOn()
    {
        using (Game game = new Game("--mission", "4"))
        {
            game.Run("click NEXT");
            game.Run(Rectangle);
            // A deleted stroke that would extend the first line is not merged into it.
            game.Run(Drag(10, 2, 14, 2), "click DELETE");
            string check = game.Run("click CHECK", "show");
            // Matches the first stroke only from (2,2) to (10,2), so the deleted stroke was not
            // merged into it.
            Assert.Contains("line ReportLine2 RGBA(1, 0, 0, 1) (588.8, 225.9)-(793.6, 225.9)", check);
            Assert.Contains("button \"ASSESSMENT\"", check);
            string report = game.Run("click ASSESSMENT", "show");
            Assert.Contains("label \"100 pt\"", report);
            // Four lines with no deduction, giving the full 100 points.
            Assert.Contains("label \"4 (0 pt)\"", report);
            Assert.Contains("label \"2 / 2\"", game.Run("click CONFIRM", "show"));
            string last = game.Run("click CHECK", "show");
            // On the last exercise NEXT is gone, and its empty drawing scores 0.
            Assert.DoesNotContain("button \"NEXT\"", last);
            Assert.Contains("label \"0 pt\"", game.Run("click ASSESSMENT", "show"));
            Assert.Contains("scene menu_end", game.Run("click CONFIRM", "show"));
        }
    }

    private static string Row(SqliteDataReader r)
    {
        return r.GetString(0) + " " + r.GetInt32(1) + " " + r.GetInt32(2) + " " + r.GetInt32(3) + " " + r.GetInt32(4) + " " + r.GetInt32(5);
    }

    [Fact]
    public void EveryScoredReportIsSavedAsARow()
    {
        // --student names the report rows, so the query can check the name written.
        using (Game game = new Game("--mission", "4", "--student", "Kim"))
        {
            game.Run("click NEXT");
            game.Run(Rectangle);
            // The first exercise is left with NEXT, without opening ASSESSMENT.
            Assert.Contains("label \"2 / 2\"", game.Run("click CHECK", "click NEXT", "show"));
            game.Run("click CHECK", "click ASSESSMENT");
            using (SqliteConnection db = new SqliteConnection("Data Source=" + game.DataPath + "/drawing.db"))
            {
                db.Open();
                SqliteCommand cmd = db.CreateCommand();
                cmd.CommandText = "SELECT student_name, mission_num, training_num, tline_num, vline_num, value_num FROM report ORDER BY rowid";
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    // Expects the first exercise's row (4 lines drawn, 4 matched, 100 points) even
                    // though its assessment was never opened.
                    Assert.Equal("Kim 4 1 4 4 100", Row(r));
                    Assert.True(r.Read());
                    // The empty second exercise still gives a row with 0 points.
                    Assert.Equal("Kim 4 2 0 6 0", Row(r));
                    Assert.False(r.Read());
                }
            }
        }
    }

    [Fact]
    public void ProjectionChoiceWrongStaysRightGoesOnReportAtTheEnd()
    {
        using (Game game = new Game("--mission", "5"))
        {
            string wrong = game.Run("click NEXT", "click (1)", "show");
            Assert.Contains("box \"Wrong answer. Try again.\"", wrong);
            Assert.Contains("label \"1 Exercise\"", game.Run("click CONFIRM", "show"));
            // Correct choices for the ten exercises; the first is clicked by hand above, so the
            // loop starts at 1.
            int[] answers = { 4, 1, 3, 4, 1, 2, 2, 2, 1, 2 };
            Assert.Contains("box \"Correct answer!\"", game.Run("click (4)", "show"));
            Assert.Contains("label \"2 Exercise\"", game.Run("click CONFIRM", "show"));
            for (int i = 1; i < answers.Length; i++)
                game.Run("click (" + answers[i] + ")", "click CONFIRM");
            string report = game.Show();
            // The wrong first try still leaves 100 points.
            Assert.Contains("label \"100 pt\"", report);
            Assert.Contains("scene menu_end", game.Run("click CONFIRM", "show"));
        }
    }

    [Fact]
    public void ThreeDViewChoiceMarksTheAnswer()
    {
        using (Game game = new Game("--mission", "20"))
        {
            string shown = game.Run("click NEXT", "show");
            Assert.Contains("label \"Select the matching 3D view.\"", shown);
            Assert.Contains("box \"Wrong answer. Try again.\"", game.Run("click (2)", "show"));
            // Confirming a wrong answer keeps exercise 1; choice 4 moves on to exercise 2.
            Assert.Contains("label \"2 Exercise\"", game.Run("click CONFIRM", "click (4)", "click CONFIRM", "show"));
        }
    }

    [Fact]
    public void DimensionKeypadCheckAndReport()
    {
        using (Game game = new Game("--mission", "18"))
        {
            // Boxes of exercise 1: 30 at (0.55, 0.35), a20 (Φ20) at (0.70, 0.50), R10 at (0.60, 0.65).
            string typed = game.Run("click NEXT", "tap 720 290", "click 3", "click 0", "click ˚", "click R", "click Φ", "click 1", "show");
            Assert.Contains("button \"30˚RΦ\" (704,280,64,32)", typed);
            string fixedUp = game.Run("click backspace", "click backspace", "click backspace", "click EXIT",
                "tap 910 410", "click Φ", "click 2", "click 0", "click EXIT", "show");
            Assert.Contains("button \"30\" (704,280,64,32)", fixedUp);
            Assert.DoesNotContain("button \"EXIT\"", fixedUp);
            string check = game.Run("click CHECK", "show");
            // CHECK shows the answer of the box left empty (R10, at 0.60 × 1280 and 0.65 × 800),
            // but not of the box answered rightly.
            Assert.Contains("label \"R10\" (768,520,64,32)", check);
            Assert.DoesNotContain("label \"30\"", check);
            Assert.Contains("label \"2 / 2\"", game.Run("click CONFIRM", "show"));
            string report = game.Run("click CHECK", "click CONFIRM", "show");
            Assert.Contains("label \"4 (-12 pt)\"", report);
            Assert.Contains("label \"88 pt\"", report);
        }
    }

    [Fact]
    public void ModelViewerSettingsViewsFramesAndGestures()
    {
        using (Game game = new Game("--mission", "4"))
        {
            // 3D ON adds the modeling camera to the listing.
            Assert.Contains("camera Modeling Camera", game.Run("click NEXT", "click 3D ON", "show"));
            Camera camera = game.Component<Camera>("Modeling Camera");
            Assert.Contains("button \"[modelTop]\"", game.Run("click configImage", "show"));
            game.Run("click modelTop");
            // The top view lifts the camera above 109 on y.
            Assert.True(camera.transform.position.y > 109f);
            GameObject solid = GameObject.Find("solid");
            game.Run("click iconSolid");
            Assert.Equal("mobileXRayMaterial", solid.renderer.material.name);
            game.Run("click iconXRay");
            Assert.False(solid.activeInHierarchy);
            game.Run("click iconWire", "click iconRotate", "click iconClose");
            Assert.True(solid.activeInHierarchy);
            float x = camera.transform.position.x;
            game.Run("drag 200 500 300 500");
            // A 100 px drag to the right moves the camera 1.8 to the left, checked to two
            // decimals.
            Assert.Equal(x - 1.8f, camera.transform.position.x, 2);
            Vector3 scale = GameObject.Find("model_001(Clone)").transform.localScale;
            // Two fingers spread apart by 100 px enlarge the model.
            game.Run("down 0 200 500", "down 1 300 500", "move 1 400 500", "up 1", "up 0");
            Assert.True(GameObject.Find("model_001(Clone)").transform.localScale.x > scale.x);
            string off = game.Run("click 3D OFF", "show");
            Assert.DoesNotContain("Modeling Camera", off);
            // 3D OFF also removes the model clone from the scene.
            Assert.Null(GameObject.Find("model_001(Clone)"));
        }
    }
}
