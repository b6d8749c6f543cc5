/*
 * Checks the rules that the gameplay jobs rest on: how gold and stars are paid and taken back, how
 * the result follows the finishing position and culture, when the timed modes are lost, how car
 * upgrades and bot power are built, and when a lap counts. Most checks skip the driving: finish_as
 * forces a finishing position and calls the finish handler directly, and play_out adds Exit_Game
 * so the payout reaches PlayerPrefs. Every test starts from the empty prefs set up by on_level,
 * and the gold test chains several races on the same prefs.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on.</summary>
public class rules : on_level
{
    /// <summary>
    /// The position is set before the finish call, so the result screen reads this forced position.
    /// </summary>
    void finish_as(int position)
    {
        player.set_leader_position(position);
        g.finish_collider(player, false);
    }

    void play_out(int level, int position)
    {
        start(level);
        finish_as(position);
        g.Exit_Game();
    }

    [Fact]
    public void exit_pays_level_gold_once_takes_it_back_on_a_loss_and_ignores_a_changed_gold()
    {
        // A first win of level 0 pays 1700; replaying it with the same win pays nothing more and
        // leaves max_l at 1.
        play_out(0, 1);
        Assert.Equal(1700, PlayerPrefs.GetInt("gold"));
        play_out(0, 1);
        Assert.Equal(1700, PlayerPrefs.GetInt("gold"));
        Assert.Equal(1, PlayerPrefs.GetInt("max_l"));
        // Third place takes the 1700 back to 0 and clears the level's stars.
        play_out(0, 3);
        Assert.Equal(0, PlayerPrefs.GetInt("gold"));
        Assert.Equal(0, PlayerPrefs.GetInt("lvs_0"));
        // The stored gold is set to 5000, yet second place in level 2 leaves 550, so the payout
        // does not rest on the gold key.
        PlayerPrefs.SetInt("gold", 5000);
        play_out(2, 2);
        Assert.Equal(550, PlayerPrefs.GetInt("gold"));
        Assert.Equal(1, PlayerPrefs.GetInt("lvs_2"));
        Assert.Equal(1, PlayerPrefs.GetInt("max_l"));
    }

    [Theory]
    [InlineData(0, 2, "", "YOU WIN!", "Earn money: 850 G", "stars: 1")]
    [InlineData(4, 2, "", "YOU LOSE!", "Earn money: 0 G", "stars: 0")]
    [InlineData(0, 1, "ru-RU", "Вы выиграли!", "Получено золота: 1700 G", "stars: 2")]
    public void the_result_follows_the_position(int level, int position, string culture, string result, string gold, string stars)
    {
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        start(level);
        finish_as(position);
        Assert.Equal(result, g.tx_win_lose.text);
        Assert.Equal(gold, g.tx_earn_money.text);
        Assert.Equal(stars, g.star_result.sprite.name);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(6)]
    public void pursuit_and_time_trial_are_lost_when_the_time_runs_out(int level)
    {
        start(level);
        // No input is given, so the result comes only when the timer reaches zero.
        until_result(false);
        Assert.Equal("00:00.000", g.tx_timer.text);
        Assert.Equal("YOU LOSE!", g.tx_win_lose.text);
    }

    [Fact]
    public void load_cars_adds_the_upgrades_builds_car_0_for_an_unbought_car_and_gives_bots_the_level_power()
    {
        PlayerPrefs.SetInt("c_0_pe", 5);
        PlayerPrefs.SetInt("c_0_m", 2);
        PlayerPrefs.SetInt("c_0_lf", 10);
        // Car 3 has not been bought, so car 0 is built with the c_0 upgrades set above.
        start(11, 3);
        Assert.Equal(160, player.GetComponent<Rigidbody>().mass);
        Assert.Equal(2090, player.speed, 2);
        Assert.Equal(225, player.torque, 2);
        Assert.Equal(1.2f, player.friction, 4);
        sledge model_5 = cars[1], model_1 = cars[2];
        Assert.Equal(500, model_5.GetComponent<Rigidbody>().mass);
        // Bot speed is 2800 * (mass / 250 * 0.93 + 0.05): for a mass of 500 that is 2800 * 1.91 =
        // 5348, and for 270 it is 2800 * 1.0544 = 2952.32.
        Assert.Equal(2800 * (500 / 250f * 0.93f + 0.05f), model_5.speed, 1);
        Assert.Equal(5, model_5.friction, 4);
        Assert.Equal(950, model_5.torque);
        Assert.Equal(2800 * (270 / 250f * 0.93f + 0.05f), model_1.speed, 1);
        Assert.Equal(2.5f, model_1.friction, 4);
        Assert.Equal(900, model_1.torque);
    }

    [Fact]
    public void a_lap_counts_past_95_percent_of_its_length_and_a_bot_finishes_without_the_result()
    {
        start(41);
        float length = player.all_lap_lenght;
        // 94% of the lap length is short of the 95% a lap needs, so lap stays 1; at 96% it becomes
        // 2.
        player.progress = 0.94f * length;
        g.finish_collider(player, true);
        Assert.Equal(1, player.lap);
        player.progress = 0.96f * length;
        g.finish_collider(player, true);
        Assert.Equal(2, player.lap);
        sledge bot = cars[1];
        bot.start = true;
        bot.lap = 2;
        // Progress counts over all laps: 1.96 lengths on lap 2 is 96% into the second lap, which
        // finishes the race for this bot without showing the result.
        bot.progress = 1.96f * length;
        g.finish_collider(bot, true);
        Assert.False(bot.start);
        Assert.False(g.finish_menu.gameObject.activeSelf);
        player.progress = 1.96f * length;
        g.finish_collider(player, true);
        Assert.True(g.finish_menu.gameObject.activeSelf);
    }
}
