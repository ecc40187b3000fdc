/*
 * Exercises the game end to end through the Play helper. Each test drives the game with Play.Run
 * command strings: scene loads, timed waits, per-player presses, clicks, hovers and messages sent
 * to named objects. It then checks the outcome through Play.Screen text dumps, Play.Sequence
 * codes, Play.Count tallies and Play.Field reads of fields by name. Every test except the array
 * helper one calls Play.Boot first. Many asserts compare exact dump text, so they depend on its
 * format and spacing.
 */
using System.Linq;
using Taltatia.GGJ2020;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, through the example's scenes and commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Finds the first enemy by its instance name. Both tests that use it call it after waiting 3 s
    /// in scene 1, once an enemy has spawned.
    /// </summary>
    private static GameObject FirstEnemy() => GameObject.Find("Buggy(Clone)");

    /// <summary>
    /// Runs at most seconds * 20 waits of 0.05 s and stops early once done holds; 60 seconds gives
    /// up to 1200 steps. The final assert checks done again, so an exhausted budget fails the test
    /// instead of passing.
    /// </summary>
    private static void WaitUntil(System.Func<bool> done, int seconds)
    {
        for (int i = 0; i < seconds * 20 && !done(); i++)
        {
            Play.Run("wait 0.05");
        }
        Assert.True(done());
    }

    [Fact]
    public void A_round_starts_with_the_hud_the_vehicle_and_the_music()
    {
        Play.Boot();
        Play.Run("scene 1");

        string hud = Play.Screen("MainHud");
        Assert.All(new[] { "Panel1", "Panel2", "Panel3", "Panel4" }, panel => Assert.Contains(panel, hud));
        // Ten green HP images on the vehicle label make up the full bar at round start.
        Assert.Equal(10, Play.Count(Play.Screen("VehicleLabel"), "image HPGreen"));
        Assert.Contains("Audio: play OST", Play.Log.ToString());

        // A reload leaves no vehicle of the old round to take the new round's shots.
        for (int i = 0; i < 9; i++)
        {
            // Nine hits leave the vehicle one hit from ten. If the old round's damage carried
            // over, the hit after the reload would be the tenth, and the HUD would not still be
            // there.
            GameManager.OnVehicleReceiveHit(1);
        }
        Play.Run("scene 1");
        GameManager.OnVehicleReceiveHit(1);
        Assert.NotNull(GameObject.Find("MainHud(Clone)"));
    }

    [Fact]
    public void Enemies_arrive_in_the_grid_and_the_difficulty_goes_up_after_a_minute()
    {
        Play.Boot();
        Play.Run("scene 1", "wait 3");

        // An enemy code is four letters, each one of A, B, X or Y.
        Assert.Matches("^[ABXY]{4}$", Play.Sequence("Buggy"));
        Assert.Equal(2, Play.Count(Play.Screen("Buggy"), "image HPGreen"));
        var grid = Object.FindObjectOfType<SpawnGridManager>();
        // The first enemy must occupy one of the grid's spawn points.
        Assert.Contains(Play.Field<System.Collections.Generic.List<SpawnGridPoint>>(grid, "spawnGridPoints"), p => p.gameObjectOnThisPoint == FirstEnemy());

        // The spawner is reached in two steps with Play.Field: GameManager's levelDesigner, then
        // its interactableSpawner.
        var spawner = Play.Field<InteractableSpawner>(Play.Field<LevelDesigner>(Object.FindObjectOfType<GameManager>(), "levelDesigner"), "interactableSpawner");
        // Player 2 repairs the vehicle as it goes, so the round outlasts the minute.
        for (float end = Time.fixedTime + 55.95f; Time.fixedTime < end - 0.01f;)
        {
            string repair = Play.Sequence("VehicleLabel");
            // An empty sequence means no repair is pending, so the loop only waits. Otherwise
            // player index 1 types the repair code.
            Play.Run(repair == "" ? "wait 0.05" : "press 1 " + repair);
        }
        Assert.Null(GameObject.Find("GameOver(Clone)"));
        // Difficulty is still 0 just before the step, becomes 1 after the extra 2 s, and the enemy
        // group index moves to 1 with it.
        Assert.Equal(0, Play.Field<int>(spawner, "currentDifficulty"));
        Play.Run("wait 2");
        Assert.Equal(1, Play.Field<int>(spawner, "currentDifficulty"));
        Assert.Equal(1, Play.Field<int>(spawner, "currentEnemyGroupIndex"));
    }

    [Fact]
    public void Typing_an_enemys_sequence_hits_it_and_the_second_time_kills_it()
    {
        Play.Boot();
        Play.Run("scene 1", "wait 3");
        var enemy = FirstEnemy();
        string first = Play.Sequence("Buggy");

        // Player index 2 types the code and the score appears on Player3's panel, so player
        // indices count from zero.
        Play.Run("press 2 " + first);
        string second = Play.Sequence("Buggy");
        // A hit gives the enemy a fresh code and turns one of its two HP images red.
        Assert.NotEqual(first, second);
        Assert.Equal(1, Play.Count(Play.Screen("Buggy"), "image HPRed"));
        Assert.Contains("Score: \"100\"", Play.Screen("Player3"));

        Play.Run("press 2 " + second);
        // 200 for the hit and 200 for the kill, each at a combo of 1.
        Assert.Contains("Score: \"500\"", Play.Screen("Player3"));
        Assert.Contains("became available", Play.Log.ToString());
        // The killed enemy stays for 4.8 s and is gone by 5.1 s. Assert.True on a GameObject uses
        // Unity's implicit bool, which turns false once the object is destroyed.
        Play.Run("wait 4.8");
        Assert.True(enemy);
        Play.Run("wait 0.3");
        Assert.False(enemy);
    }

    [Fact]
    public void A_full_buffer_that_matches_nothing_fails_and_resets_the_combo()
    {
        Play.Boot();
        Play.Run("scene 1", "wait 3");
        // A matching code puts x1 into the combo display.
        Play.Run("press 0 " + Play.Sequence("Buggy"));
        Assert.Contains("Combos: \"x1\"", Play.Screen("Player1"));

        // Three wrong letters do not yet fail. The fourth fills the buffer with a code that
        // matches nothing, which removes the combo text, sets Combos to 0 and rumbles player 0's
        // controller.
        Play.Run("press 0 LLL");
        Assert.Contains("Combos", Play.Screen("Player1"));
        Play.Run("press 0 L");
        Assert.DoesNotContain("Combos", Play.Screen("Player1"));
        Assert.Equal(0, Play.Field<PlayerStats[]>(Object.FindObjectOfType<GameManager>(), "playerStats")[0].Combos);
        Assert.Contains("Player 0 rumbles: motor 0 at 1 for 0.3 s", Play.Log.ToString());
    }

    [Fact]
    public void An_enemy_shot_costs_a_hp_and_the_repair_sequence_heals_it()
    {
        Play.Boot();
        Play.Run("scene 1");
        // Waits up to 60 s for the first enemy shot to turn an HP image red.
        WaitUntil(() => Play.Screen("VehicleLabel").Contains("HPRed"), 60);
        Assert.Equal(9, Play.Count(Play.Screen("VehicleLabel"), "HPGreen"));
        Assert.Contains("VehicleMesh: state ShootSemaphore", Play.Screen("Buggy"));
        string repair = Play.Sequence("VehicleLabel");
        // A repair code is four letters long, like an enemy code.
        Assert.Equal(4, repair.Length);

        Play.Run("press 1 " + repair);
        Assert.Equal(10, Play.Count(Play.Screen("VehicleLabel"), "HPGreen"));
        // Once healed, the label's sequence is empty, which the repair loop in the difficulty test
        // relies on.
        Assert.Equal("", Play.Sequence("VehicleLabel"));
    }

    [Fact]
    public void Game_over_shows_the_leaderboard_and_starts_again_ten_seconds_later()
    {
        Play.Boot();
        Play.Run("scene 1", "wait 3");
        // Only player index 2 scores, which fixes the leaderboard order checked below.
        Play.Run("press 2 " + Play.Sequence("Buggy"));
        var manager = GameObject.Find("GameManager");
        // Nobody repairs, so the shots end the round within the 120 s budget.
        WaitUntil(() => GameObject.Find("GameOver(Clone)") != null, 120);

        // The scorer comes first and the players tied at 0 follow in player order.
        Assert.StartsWith("Player 3 - 100\nPlayer 1 - 0\nPlayer 2 - 0\nPlayer 4 - 0", GameObject.Find("Leaderboard").GetComponent<TMPro.TMP_Text>().text);
        Assert.Null(GameObject.Find("MainHud(Clone)"));
        // The old GameManager survives 9.9 s of game over and is gone by 10.1 s, and a new object
        // named GameManager replaces it.
        Play.Run("wait 9.9");
        Assert.True(manager);
        Play.Run("wait 0.2");
        Assert.False(manager);
        Assert.NotNull(GameObject.Find("GameManager"));
    }

    [Fact]
    public void The_road_scrolls_and_a_passed_tile_moves_to_the_far_end()
    {
        Play.Boot();
        Play.Run("scene 1", "wait 0.95");
        var first = GameObject.Find("DesertStraight(Clone)").transform;
        // After 0.95 s the first straight tile is at z = -10.
        Assert.Equal(-10f, first.position.z, 3);

        Play.Run("wait 3.1");
        // 40 + 30 + 20 long, all 41 behind: the first tile now follows the last.
        Assert.Equal(49f, first.position.z, 3);
    }

    [Fact]
    public void The_level_stored_by_the_level_selector_picks_the_road()
    {
        Play.Boot();
        // Pressing R before loadActiveLevel changes the stored level, so scene 1 builds a road
        // starting with CanyonEntry instead of DesertStraight.
        Play.Run("press 0 R", "send LevelSelector loadActiveLevel", "scene 1");

        Assert.NotNull(GameObject.Find("CanyonEntry(Clone)"));
        Assert.Null(GameObject.Find("DesertStraight(Clone)"));
    }

    [Fact]
    public void The_level_selector_cycles_the_levels_and_stores_the_id()
    {
        Play.Boot();
        Assert.Contains("levelID: \"1\"", Play.Screen("LevelSelector"));

        // Left from level 1 moves the selection to level 3.
        Play.Run("click Left", "wait 0.5");
        Assert.Contains("levelID: \"3\"", Play.Screen("LevelSelector"));
        Play.Run("press 3 R");
        Assert.Contains("levelName: \"Dust Road\"", Play.Screen("LevelSelector"));
        Play.Run("click Right", "wait 0.5", "press 1 RL");
        Assert.Contains("levelID: \"2\"", Play.Screen("LevelSelector"));

        Play.Run("send LevelSelector loadActiveLevel");
        // loadActiveLevel writes the selected id into the static LoadedLevel.id, which the next
        // scene load reads.
        Assert.Equal(2, LoadedLevel.id);
    }

    [Fact]
    public void A_button_clicks_after_its_animation_and_scales_on_hover_while_interactable()
    {
        Play.Boot();
        // The click takes effect between 0.25 s and 0.35 s after it, once the button animation
        // ends.
        Play.Run("click Right", "wait 0.25");
        Assert.Contains("levelID: \"1\"", Play.Screen("LevelSelector"));
        Play.Run("wait 0.1");
        Assert.Contains("levelID: \"2\"", Play.Screen("LevelSelector"));

        Play.Run("hover Left", "wait 1");
        // Hovering grows the button to 1.35. After leaving, the dump shows no scale at all.
        Assert.Contains("scale 1.35", Play.Screen("Left"));
        Play.Run("leave Left", "wait 1");
        Assert.DoesNotContain("scale", Play.Screen("Left"));

        // With interactable off, neither hover nor click has any effect.
        GameObject.Find("Left").GetComponent<Button>().interactable = false;
        Play.Run("hover Left", "click Left", "wait 1");
        Assert.DoesNotContain("scale", Play.Screen("Left"));
        Assert.Contains("levelID: \"2\"", Play.Screen("LevelSelector"));
    }

    [Fact]
    public void The_controller_slots_fill_in_order_and_reset()
    {
        Play.Boot();
        // Each Highlight fills the next slot, starting at Controller1. ResetCounter empties the
        // slots and starts again from the first.
        Play.Run("send Controllers Highlight", "send Controllers Highlight");
        Assert.Equal(new[] { "Full", "Full", "Empty", "Empty" }, Slots());

        Play.Run("send Controllers ResetCounter", "send Controllers Highlight");
        Assert.Equal(new[] { "Full", "Empty", "Empty", "Empty" }, Slots());
    }

    /// <summary>
    /// Reads the sprite names of Controller1 to Controller4 and strips the text Controller from
    /// each.
    /// </summary>
    private static string[] Slots() =>
        Enumerable.Range(1, 4).Select(i => GameObject.Find("Controller" + i).GetComponent<Image>().sprite.name.Replace("Controller", "")).ToArray();

    [Fact]
    public void The_post_processing_transition_crosses_the_weights_and_back()
    {
        Play.Boot();
        Play.Run("send PostPro Play", "wait 0.5");
        // Half a second in, the weights are 0.75 and 0.25. The Substring drops the dump's first
        // line, so only the effect lines are compared.
        Assert.Equal("  Effect1: weight 0.75\n  Effect2: weight 0.25\n", Play.Screen("PostPro").Substring(Play.Screen("PostPro").IndexOf('\n') + 1));

        Play.Run("wait 1.6");
        // The weights settle at 0.005 and 0.995, not 0 and 1. A second Play runs the transition
        // back the other way.
        Assert.Contains("Effect1: weight 0.005\n  Effect2: weight 0.995", Play.Screen("PostPro"));
        Play.Run("send PostPro Play", "wait 2.1");
        Assert.Contains("Effect1: weight 0.995\n  Effect2: weight 0.005", Play.Screen("PostPro"));
    }

    [Fact]
    public void The_action_label_lays_out_a_code_and_toggles_a_players_highlight()
    {
        Play.Boot();
        // Three codes at 0.64 each give a box 1.92 wide. Centred on 0, the buttons sit at -0.64, 0
        // and 0.64.
        Play.Run("send ActionLabel SetValue ABX", "wait 0.05");
        string label = Play.Screen("ActionLabel");
        Assert.Contains("Container: sprite Box sized (1.92, 0.64)", label);
        Assert.Contains("Button no0: sprite A\n    Button no1: sprite B\n    Button no2: sprite X\n", label);
        Assert.DoesNotContain("Highlight", label);
        Assert.Equal(0.64f, GameObject.Find("Button no2").transform.position.x, 3);

        // Highlight for the same player toggles: the first call adds a green highlight the size of
        // the box, and the second removes it.
        Play.Run("send ActionLabel Highlight 1");
        Assert.Contains("GreenHighlight: sprite GreenHighlight sized (1.92, 0.64)", Play.Screen("ActionLabel"));
        Play.Run("send ActionLabel Highlight 1");
        Assert.DoesNotContain("GreenHighlight", Play.Screen("ActionLabel"));

        // Two codes shrink the box, and the highlight with it, to 2 × 0.64 = 1.28.
        Play.Run("send ActionLabel SetValue AB", "send ActionLabel Highlight 1");
        Assert.Contains("GreenHighlight: sprite GreenHighlight sized (1.28, 0.64)", Play.Screen("ActionLabel"));
    }

    [Fact]
    public void The_animator_state_randomizer_turns_stand_up_into_one_of_its_states()
    {
        Play.Boot();
        Play.Run("send Character1 Play StandUp");
        // The chosen state is random, so any of the three is accepted.
        Assert.Matches("Character1: at .*, state (Wave|Cheer|Dance)", Play.Screen("Character1"));
    }

    [Fact]
    public void The_exhaust_sits_under_its_handle()
    {
        Play.Boot();
        Play.Run("scene 1");
        // Checks both the transform's parent and the indented hierarchy in the player's dump.
        Assert.Equal("HandleEngineExhaust", GameObject.Find("Exhaust").transform.parent.gameObject.name);
        Assert.Contains("HandleEngineExhaust\n            Exhaust", Play.Screen("Player(Clone)"));
    }

    [Fact]
    public void The_array_helper_adds_and_deletes_and_keeps_the_array_for_a_bad_index()
    {
        // The first add accepts a null array and treats it as empty.
        int[] array = null;
        ArrayHelper.AddArrayElement(ref array, 1);
        ArrayHelper.AddArrayElement(ref array, 2);
        ArrayHelper.AddArrayElement(ref array, 3);
        ArrayHelper.DeleteArrayElement(ref array, 1);
        Assert.Equal(new[] { 1, 3 }, array);

        var before = array;
        // Index 2 is out of range for the two-element array, so the very same array instance is
        // kept.
        ArrayHelper.DeleteArrayElement(ref array, 2);
        Assert.Same(before, array);
    }
}
