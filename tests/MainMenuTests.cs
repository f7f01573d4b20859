/*
 * Runs the main menu through Driver commands: Start Game and Quit Game both play the select sound,
 * then open the Lobby or quit.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void StartGamePlaysSelectAndOpensTheLobbyAfterItsDelay()
    {
        Driver d = new Driver().Run("click Start Game", "frames 10");
        Assert.Contains("select", Runtime.SoundsPlayed);
        // Ten frames in, MainMenu is still loaded; the Lobby arrives within four more.
        Assert.Equal("MainMenu", Runtime.LoadedScene);
        d.Run("frames 4");
        Assert.Equal("Lobby", Runtime.LoadedScene);
        Assert.True(Driver.Drawn("Skirmisher"));
    }

    [Fact]
    public void QuitGameQuitsTheApplication()
    {
        Driver d = new Driver().Run("click Quit Game", "frames 15");
        Assert.Contains("select", Runtime.SoundsPlayed);
        Assert.True(d.Host.Quit);
    }
}
