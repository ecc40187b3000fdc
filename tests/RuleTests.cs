/*
 * Unit-tests the game's core rules: sequence matching, how the actions manager shows, draws and
 * runs sequences, the spawn grid's fill order and car shifting, combo scoring, hitpoint caps and
 * settings lookup. Tests that need scene objects first call Play.Boot, which clears static state
 * and seeds the random generator. They then advance time with Play.Run("wait …") and read the
 * drawn sequence back with Play.Sequence. The other tests build their objects directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Taltatia.GGJ2020;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Instantiates the Buggy enemy prefab and returns its Interactable, whose private label field
    /// the hitpoint test reads.
    /// </summary>
    private static Interactable Enemy() => UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/Buggy")).GetComponent<Interactable>();

    [Fact]
    public void An_interaction_matches_a_prefix_runs_on_the_exact_sequence_and_refuses_longer_input()
    {
        var calls = new List<int>();
        // The callback records the player number, so the test can see that it ran once and with
        // which player.
        var interaction = new Interaction("ABXY", null, (target, player) => calls.Add(player));

        // "AB" is a prefix of "ABXY", so it matches without running the callback.
        Assert.Equal(MatchCondition.Match, interaction.IsMatch("AB", 1));
        Assert.Equal(MatchCondition.NoMatch, interaction.IsMatch("BA", 1));
        // Input longer than the sequence is refused even though it starts with the whole of it.
        Assert.Equal(MatchCondition.NoMatch, interaction.IsMatch("ABXYA", 1));
        Assert.Empty(calls);
        // Only the exact sequence executes, passing player 3 through to the callback.
        Assert.Equal(MatchCondition.MatchAndExecuted, interaction.IsMatch("ABXY", 3));
        Assert.Equal(new[] { 3 }, calls);
    }

    [Fact]
    public void The_actions_manager_shows_a_sequence_and_runs_it_for_the_right_buffer()
    {
        Play.Boot();
        var enemy = Enemy();
        var actions = new ActionsManager(4);
        var hits = new List<int>();
        // Difficulty 0 draws from A, B, X and Y, and the manager was built with 4, so the Buggy
        // label shows four such letters.
        actions.AddInteraction(0, enemy, (target, player) => hits.Add(player));
        Play.Run("wait 0.05");
        string sequence = Play.Sequence("Buggy");

        Assert.Matches("^[ABXY]{4}$", sequence);
        // CheckBuffer returns true while nothing runs. Here that is a differing buffer (AAAA, or
        // BBBB if AAAA is shown) and then a two-letter prefix.
        Assert.True(actions.CheckBuffer((sequence == "AAAA" ? "BBBB" : "AAAA").ToCharArray(), 0));
        Assert.True(actions.CheckBuffer(sequence.Substring(0, 2).ToCharArray(), 0));
        Assert.Empty(hits);
        // The full sequence executes and returns false, and buffer index 2 reaches the callback as
        // the player.
        Assert.False(actions.CheckBuffer(sequence.ToCharArray(), 2));
        Assert.Equal(new[] { 2 }, hits);

        actions.RemoveInteraction(enemy);
        // After removal the same buffer no longer runs anything, so it returns true again.
        Assert.True(actions.CheckBuffer(sequence.ToCharArray(), 2));
    }

    [Fact]
    public void The_actions_manager_draws_from_a_pool_by_difficulty_and_never_repeats_a_live_sequence()
    {
        Play.Boot();
        var enemy = Enemy();
        foreach (var (difficulty, pool) in new[] { (0, "ABXY"), (1, "ABXYUD"), (2, "ABXYUDLR") })
        {
            var actions = new ActionsManager(2);
            var shown = new HashSet<char>();
            // With length 2 the pool gives pool.Length squared sequences, such as 16 for four
            // letters. Adding that many while none may repeat uses each of them once.
            for (int i = 0; i < pool.Length * pool.Length; i++)
            {
                actions.AddInteraction(difficulty, enemy, null);
                Play.Run("wait 0.05");
                shown.UnionWith(Play.Sequence("Buggy"));
            }
            Assert.Equal(pool.OrderBy(c => c), shown.OrderBy(c => c));
            // Every sequence of the pool is live, so every buffer runs one.
            var all = from a in pool from b in pool select new[] { a, b };
            // Every two-letter buffer is now some live sequence, so each one executes and returns
            // false.
            Assert.All(all, buffer => Assert.False(actions.CheckBuffer(buffer, 0)));
        }
    }

    [Fact]
    public void The_spawn_grid_fills_middle_first_then_the_side_near_to_far_then_other_lanes_and_moves_vehicles_up()
    {
        Play.Boot();
        Play.Run("scene 1");
        var grid = UnityEngine.Object.FindObjectOfType<SpawnGridManager>();
        Func<SpawnGridPoint, string> name = p => p?.PointTransform.gameObject.name;

        var taken = new List<SpawnGridPoint>();
        // Lane 3 on the left fills Middle first, then the rear points near to far.
        foreach (string expected in new[] { "Middle_1_3", "Rear_1_3", "Rear_2_3" })
        {
            var point = grid.GetClosestPoint(SpawningSide.Left, 3);
            Assert.Equal(expected, name(point));
            point.OccupyPoint(new GameObject(expected + " car"));
            taken.Add(point);
        }
        // The right side still offers its front point while the left side of lane 3 is full.
        Assert.Equal("Front_1_3", name(grid.GetClosestPoint(SpawningSide.Right, 3)));
        Assert.Null(grid.GetClosestPoint(SpawningSide.Left, 3));
        Assert.Equal("Middle_1_4", name(grid.GetClosestPoint(SpawningSide.Left)));
        Assert.Equal("Rear_99_3", name(grid.GetSpawningPointForPoint(3, SpawningSide.Left)));

        var rearCar = taken[1].gameObjectOnThisPoint;
        // Freeing the middle car moves the Rear_1 car forward onto that point, leaving Rear_1
        // free.
        grid.FreePoint(taken[0].gameObjectOnThisPoint);
        Assert.Same(rearCar, taken[0].gameObjectOnThisPoint);
        Assert.True(taken[1].IsAvailable);
        // After 2.9 seconds the moved car has driven to within 0.6 of z zero.
        Play.Run("wait 2.9");
        Assert.InRange(rearCar.transform.position.z, -0.6f, 0.6f);
    }

    [Fact]
    public void Player_points_are_multiplied_by_one_plus_the_combo()
    {
        var stats = new PlayerStats(0);
        stats.AddPoints(100);
        stats.IncreaseCombos();
        stats.IncreaseCombos();
        stats.AddPoints(100);
        stats.ResetCombos();
        stats.AddPoints(10);
        // 100 at combo 0, then 100 × (1 + 2) = 300 at combo 2, then 10 after the reset, for 410 in
        // all.
        Assert.Equal(100 + 300 + 10, stats.Points);
    }

    [Fact]
    public void Hitpoints_heal_no_further_than_the_cap_and_report_death_at_zero()
    {
        Play.Boot();
        var hitpoints = Enemy().GetComponent<Hitpoints>();
        hitpoints.Init(2, Play.Field<SequenceLabel>(hitpoints.GetComponent<Interactable>(), "label"));

        // Init sets 2, which is also the cap, so healing leaves the value at 2.
        hitpoints.Heal();
        Assert.Equal(2, hitpoints.hitpoints);
        Assert.False(hitpoints.Hit());
        hitpoints.Heal();
        hitpoints.Heal();
        Assert.True(hitpoints.isMax());
        // From 2, the first hit leaves 1 and returns false, and the second reaches 0 and returns
        // true.
        Assert.False(hitpoints.Hit());
        Assert.True(hitpoints.Hit());
        Assert.False(hitpoints.isAlive);
    }

    [Fact]
    public void Settings_throw_for_a_missing_name_and_give_zero_for_a_value_that_is_not_a_number()
    {
        var settings = new Settings { dataArray = new[] { new SettingsData { Name = "Title", Variablevalue = "Road" } } };

        // "Road" is not a number, so the int lookup gives 0. A name missing from dataArray throws,
        // while the loaded table holds 4.
        Assert.Equal(0, settings.GetIntValue("Title"));
        Assert.Equal("Road", settings.GetStringValue("Title"));
        Assert.Throws<InvalidOperationException>(() => settings.GetIntValue("MaxSequenceLength"));
        Assert.Equal(4, Resources.Load<Settings>("Settings Table").GetIntValue("MaxSequenceLength"));
    }
}
