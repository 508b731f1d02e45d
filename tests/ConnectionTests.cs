/*
 * Checks the persistent SQLConnection object through the screen: the network popup chosen by
 * --network, the F10 debug console, the back key, and the activity calls. Each test starts a fresh
 * Game, and the calls that reach the host are seen only as "activity:" lines in the game's output.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The persistent SQLConnection object: network popup, debug console, back key, activity calls.</summary>
public class ConnectionTests
{
    [Fact]
    public void CarrierNetworkAsksFirstUseGoesOnFinishQuits()
    {
        using (Game game = new Game("--network", "carrier"))
        {
            Assert.Contains("button \"NEXT\" (922,520,166,96) disabled", game.Show());
            string after = game.Run("click USE", "show");
            Assert.DoesNotContain("mobile data", after);
            // Line endings are removed so the "\n" right after the bounds proves that "disabled"
            // no longer follows them.
            Assert.Contains("button \"NEXT\" (922,520,166,96)\n", after.Replace("\r", ""));
        }
        // A second game, because the first one's popup is already gone.
        using (Game game = new Game("--network", "carrier"))
        {
            Assert.Contains("activity: quit_call", game.Run("click FINISH"));
        }
    }

    [Fact]
    public void NoNetworkFinishGoesToTheMenu()
    {
        using (Game game = new Game("--network", "none"))
        {
            Assert.Contains("No network connection.", game.Show());
            Assert.Contains("activity: menu_call", game.Run("click FINISH"));
        }
    }

    [Fact]
    public void F10ShowsNumberedMessagesThatMsgClearEmpties()
    {
        using (Game game = new Game())
        {
            string shown = game.Run("key F10", "click NEXT", "click CHECK", "click ASSESSMENT", "show");
            // Newlines inside a label are listed as a backslash and n, so each numbered message
            // shows as "\n<number>: ...".
            Assert.Contains("label \"\\n0: URI=file:", shown);
            Assert.Contains("\\n1: Open", shown);
            string cleared = game.Run("click MSG Clear", "show");
            Assert.DoesNotContain("URI=file:", cleared);
            // F10 toggles the console: the second press hides it.
            Assert.DoesNotContain("MSG Clear", game.Run("key F10", "show"));
        }
    }

    [Fact]
    public void BackKeyAsksCancelClosesConfirmQuits()
    {
        using (Game game = new Game())
        {
            Assert.Contains("Quit the exercise and go back to the menu?", game.Run("key Escape", "show"));
            Assert.DoesNotContain("Quit the exercise", game.Run("click CANCEL", "show"));
            Assert.Contains("activity: quit_call", game.Run("key Escape", "click CONFIRM"));
        }
    }

    [Fact]
    public void StatisticsCallReachesTheActivityOnce()
    {
        using (Game game = new Game())
        {
            ReportController sql = game.Component<ReportController>("SQLConnection");
            sql.ActivityStatisticsCall();
            sql.ActivityStatisticsCall();
            sql.ActivityQuitCall();
            // Two statistics calls and a quit call still give one activity line in all, the first
            // one.
            Assert.Single(Regex.Matches(game.Output.ToString(), "activity: "));
            Assert.Contains("activity: statistics_call", game.Output.ToString());
        }
    }
}
