using System.Linq;
using Taltatia.GGJ2020;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the example's scenes.
/// </summary>
public class GameTests
{
    [Fact]
    public void A_round_starts_with_the_hud_the_vehicle_and_the_music()
    {
        Play.Boot();
        Play.Run("scene 1", "wait 0.05");

        string hud = Play.Screen("MainHud");
        Assert.All(new[] { "Panel1", "Panel2", "Panel3", "Panel4" }, panel => Assert.Contains(panel, hud));
        Assert.Equal(10, Play.Count(Play.Screen("VehicleLabel"), "image HPGreen"));
        Assert.Contains("Audio: play OST", Play.Log.ToString());
    }
}
