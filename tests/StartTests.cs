/*
 * Checks start-up behaviour: the fallback sentence that text lookup returns for an unknown id, and
 * where NEXT leads from the intro scene for different missions.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void GetTextAnswersTheFallbackForAnIdTheStringsLack()
    {
        using (Game game = new Game())
        {
            ReportController sql = game.Component<ReportController>("SQLConnection");
            // An id missing from the strings returns this fixed sentence.
            Assert.Equal("[This string has either not been implemented or needs to be translated.]", sql.getText("NO_SUCH_ID"));
        }
    }

    [Fact]
    public void IntroNextOpensPracticeOrTheArScreenFor22()
    {
        using (Game game = new Game("--mission", "4"))
        {
            string intro = game.Show();
            Assert.Contains("scene main", intro);
            Assert.Contains("label \"Basic lines\"", intro);
            // For mission 4, NEXT opens the practice scene with its grid lines drawn.
            string practice = game.Run("click NEXT", "show");
            Assert.Contains("scene menu_practice", practice);
            Assert.Contains("line GridLine0", practice);
        }
        using (Game game = new Game("--mission", "22"))
        {
            // Mission 22 sends NEXT to the webcam scene instead of practice.
            Assert.Contains("scene menu_webcam", game.Run("click NEXT", "show"));
        }
    }
}
