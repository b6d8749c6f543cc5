using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>One test for each job of the game.</summary>
public class jobs : on_level
{
    [Fact]
    public void start_builds_the_level_and_shows_the_practice_window_on_first_launch_only()
    {
        // Clearing the prefs drops the "practice" key set by the on_level constructor, so this
        // start counts as a first launch.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("mus_volume", 40);
        // The car-0 keys set here feed the assertions below: "c_0_s" of 2 is why
        // Stickers_textures[2] must end up as the body material's _MainTex.
        PlayerPrefs.SetInt("c_0_c", 5);
        PlayerPrefs.SetInt("c_0_s", 2);
        start(0);
        Assert.True(g.practice_window.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("map(Clone)"));
        Assert.Same(g.skybox_1, RenderSettings.skybox);
        Assert.Equal(new[] { false, true, true, true }, cars.Select(c => c.isBot));
        Assert.Equal(new[] { 1, 2, 3, 4 }, cars.Select(c => c.leader_position));
        Assert.Equal(GameObject.Find("s_1").transform.position, player.transform.position);
        Assert.Same(g.material_car[0], player.sledge_go.transform.Find("car").Find("Body_LOD0").GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(new Color(0.87f, 0, 0, 1), g.material_car[0].GetColor("_BaseColor"));
        Assert.Same(g.Stickers_textures[2], g.material_car[0].GetTexture("_MainTex"));
        // The stored music volume of 40 is expected as 0.4 on the AudioSource, a scale of one
        // hundredth.
        Assert.Equal(0.4f, g.GetComponent<AudioSource>().volume);
        Assert.False(g.tx_timer.gameObject.activeSelf);
        // No key is set between the two starts, so the hidden window on the second start shows
        // that the first one stored the practice state itself.
        start(0);
        Assert.False(g.practice_window.activeSelf);
    }

    [Fact]
    public void the_countdown_releases_the_cars_at_go_then_music_plays()
    {
        start(0);
        // The first entry records the counter before any frame has passed; the expected sequence
        // below starts with "" for it.
        var shown = new List<string> { g.counter.text };
        Vector3 grid = player.transform.position;
        // Each 0.02 s step adds the counter text only when it changes. Until "GO!" the player must
        // not be released or moved off its grid spot.
        while (g.counter.text != "GO!")
        {
            Assert.False(player.start);
            Assert.Equal(grid, player.transform.position);
            seconds(0.02f);
            if (g.counter.text != shown.Last()) shown.Add(g.counter.text);
        }
        Assert.Equal(new[] { "", "3", "2", "1", "GO!" }, shown);
        Assert.True(player.start);
        // Driving is off here and below, so only the game's own timing runs: 75 frames until the
        // counter is hidden.
        seconds(1.5f, false);
        Assert.False(g.counter.gameObject.activeSelf);
        AudioSource music = g.GetComponent<AudioSource>();
        AudioClip first = music.clip;
        Assert.Contains(first, g.music_list);
        // After another 41 s of game time a different clip from music_list must be playing.
        seconds(41, false);
        Assert.Contains(music.clip, g.music_list);
        Assert.NotSame(first, music.clip);
    }

    [Fact]
    public void left_and_right_turn_the_player_and_bots_drive_the_route()
    {
        start(0);
        go(false);
        // Heading in degrees around the up axis, measured from +z toward +x: forward (0,0,1) gives
        // 0 and (1,0,0) gives 90, so a left turn lowers it.
        float heading() => Mathf.Atan2(player.transform.forward.x, player.transform.forward.z) * Mathf.Rad2Deg;
        float before = heading();
        g.left_down();
        seconds(1, false);
        Assert.True(heading() < before - 10);
        g.left_up();
        // Three seconds after letting go, the heading must hold within 2 degrees over the next
        // second, so the turn does not go on by itself.
        seconds(3, false);
        float straight = heading();
        seconds(1, false);
        Assert.InRange(heading(), straight - 2, straight + 2);
        g.right_down();
        seconds(1, false);
        Assert.True(heading() > straight + 10);
        // The bots were never given input here, yet each must have passed 50 units of progress in
        // the 9.2 s since the race began.
        Assert.All(cars.Skip(1), bot => Assert.True(bot.progress > 50));
    }

    [Fact]
    public void the_hud_shows_speed_lap_and_a_position_that_follows_progress_and_the_wrong_way_sign()
    {
        start(0);
        go();
        var positions = new List<string>();
        // One sample per second, at most 20, stopping as soon as the player reaches first place.
        for (int i = 0; i < 20 && !positions.Contains("Pos: 1/4"); i++)
        {
            seconds(1);
            positions.Add(g.tx_pos.text);
        }
        Assert.Equal("Pos: 4/4", positions.First());
        Assert.Equal("Pos: 1/4", positions.Last());
        Assert.Equal("Lap: 1/1", g.tx1.text);
        Assert.Matches("^[1-9][0-9]+kmph$", g.tx_speed.text);
        // A half turn about the up axis points the car back along the track.
        player.transform.rotation = Quaternion.AngleAxis(180, Vector3.up) * player.transform.rotation;
        // The sign must stay hidden for 4.5 s of driving the wrong way and show within the next
        // second.
        seconds(4.5f, false);
        Assert.False(g.tx_wrong_way.activeSelf);
        seconds(1, false);
        Assert.True(g.tx_wrong_way.activeSelf);
    }

    [Fact]
    public void the_players_last_lap_shows_the_result_and_bots_finish_too()
    {
        start(0);
        until_result();
        Assert.False(g.finish_loading.activeSelf);
        Assert.Equal("YOU WIN!", g.tx_win_lose.text);
        Assert.Equal("Position: 1/4", g.tx_position.text);
        // First place in level 0 pays 1700 G with no bonus; the rules tests show second place gets
        // half of that.
        Assert.Equal("Earn money: 1700 G", g.tx_earn_money.text);
        Assert.Equal("Bonus: 0 G", g.tx_bonus.text);
        Assert.Equal("Total: 1700 G", g.tx_total.text);
        // The lap time must lie between 20.000 and 39.999 seconds.
        Assert.Matches("^Lap Time: 00:[23][0-9][.][0-9]{3}$", g.tx_lap_time.text);
        Assert.Equal("stars: 2", g.star_result.sprite.name);
        // Ten more seconds let every bot finish too, and the result text must not change when they
        // do.
        seconds(10);
        Assert.All(cars, car => Assert.False(car.start));
        Assert.Equal("YOU WIN!", g.tx_win_lose.text);
    }

    [Fact]
    public void pursuit_moves_marker_arrow_and_reset_point_on_to_the_last_checkpoint()
    {
        // A stored sound volume of 80 is expected as 0.8 on the checkpoint sound below.
        PlayerPrefs.SetInt("snd_volume", 80);
        start(1);
        // Pursuit starts its timer at 145 s and counts it down.
        Assert.Equal("02:25.000", g.tx_timer.text);
        go();
        // The arrow's target is the next checkpoint: loc_50 at first, then loc_13 once that one is
        // passed.
        arrow_script arrow = GameObject.Find("arrow").GetComponent<arrow_script>();
        Vector3 first = GameObject.Find("loc_50").transform.position;
        Assert.Equal(first, arrow.arrow_target);
        // At most 1500 frames, 30 s, of driving to reach the first checkpoint.
        for (int i = 0; i < 50 * 30 && g.tx1.text == "Point: 0/10"; i++) seconds(0.02f);
        Assert.Equal("Point: 1/10", g.tx1.text);
        // Passing a checkpoint makes its position the point the car is reset to.
        Assert.Equal(first, player.lastPos);
        Assert.Equal(GameObject.Find("loc_13").transform.position, arrow.arrow_target);
        AudioSource sound = GameObject.Find("location_sound(Clone)").GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Assert.Equal(0.8f, sound.volume);
        until_result();
        Assert.Equal("Point: 10/10", g.tx1.text);
        Assert.Equal("YOU WIN!", g.tx_win_lose.text);
        Assert.StartsWith("01:", g.tx_timer.text);
        // After the result the same half turn must not show the wrong-way sign, even after 6 s,
        // longer than the 5.5 s at which it shows in a race.
        player.transform.rotation = Quaternion.AngleAxis(180, Vector3.up) * player.transform.rotation;
        seconds(6, false);
        Assert.False(g.tx_wrong_way.activeSelf);
    }

    [Fact]
    public void a_time_trial_finished_in_time_wins()
    {
        start(6);
        // The time trial gives 210 s; a remaining time that starts with "03:0" means the lap took
        // between 20.001 and 30 s.
        Assert.Equal("03:30.000", g.tx_timer.text);
        go();
        until_result();
        Assert.Equal("Lap: 1/1", g.tx1.text);
        Assert.Equal("YOU WIN!", g.tx_win_lose.text);
        Assert.StartsWith("03:0", g.tx_timer.text);
    }

    [Fact]
    public void exit_pays_saves_the_stars_unlocks_and_goes_back_to_the_menu()
    {
        start(0);
        // A false second argument finishes the player at once; the rules tests pass true to go
        // through the lap count.
        g.finish_collider(player, false);
        g.Exit_Game();
        // One frame is needed before the level objects are gone, since Destroy takes effect only
        // at the start of the next frame.
        Engine.Frame();
        Assert.Equal(1700, PlayerPrefs.GetInt("gold"));
        Assert.Equal(2, PlayerPrefs.GetInt("lvs_0"));
        // Winning level 0 unlocks level 1 and sets the notification flag.
        Assert.Equal(1, PlayerPrefs.GetInt("max_l"));
        Assert.Equal(1, PlayerPrefs.GetInt("notification"));
        Assert.Equal(0, Engine.LoadedScene);
        Assert.Null(GameObject.Find("game_controller"));
    }

    [Fact]
    public void escape_pauses_and_resumes_and_the_menu_button_unpauses()
    {
        start(6);
        go();
        // The key press is read in the next frame, so one step runs before the timer is sampled.
        Engine.Press(KeyCode.Escape);
        seconds(0.02f);
        string timer = g.tx_timer.text;
        // Fifty frames while paused must leave the timer text as it was.
        seconds(1);
        Assert.True(g.pause_menu.activeSelf);
        Assert.Equal(timer, g.tx_timer.text);
        Engine.Press(KeyCode.Escape);
        seconds(1);
        Assert.False(g.pause_menu.activeSelf);
        Assert.NotEqual(timer, g.tx_timer.text);
        // The menu button is pressed while paused; it must put timeScale back to 1 before loading
        // scene 0.
        g.pause_on();
        g.back_to_main_menu();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Engine.LoadedScene);
    }

    [Fact]
    public void restart_removes_the_level_and_starts_it_again()
    {
        start(1);
        go();
        for (int i = 0; i < 50 * 30 && g.tx1.text == "Point: 0/10"; i++) seconds(0.02f);
        GameObject map = GameObject.Find("map(Clone)");
        sledge car = player;
        // The interstitial is taken before the restart, because the restart may replace the
        // private field.
        InterstitialAd interstitial = private_field<InterstitialAd>("interstitial");
        g.restart_level();
        Assert.False(interstitial.IsLoaded());
        seconds(0.02f);
        Assert.True(map == null && car == null);
        // Exactly one object tagged "del" must be left after the old level is removed.
        Assert.Single(GameObject.FindGameObjectsWithTag("del"));
        Assert.NotNull(GameObject.Find("map(Clone)"));
        Assert.Equal(GameObject.Find("s_1").transform.position, player.transform.position);
        Assert.Equal("Point: 0/10", g.tx1.text);
        Assert.Equal("02:25.000", g.tx_timer.text);
        Assert.True(g.counter.gameObject.activeSelf);
        Assert.False(g.finish_menu.gameObject.activeSelf);
    }

    [Fact]
    public void an_interstitial_shows_at_the_finish_and_after_a_failed_load_one_unity_ad()
    {
        TextWriter console = Console.Out;
        try
        {
            var shown = new StringWriter();
            Console.SetOut(shown);
            start(0);
            g.finish_collider(player, false);
            Assert.Contains("an interstitial would show", shown.ToString());
            // The buffer is cleared so the second race is judged on its own output.
            shown.GetStringBuilder().Clear();
            start(0);
            // Reporting a failed interstitial load before the finish switches that race to a Unity
            // Ads ad.
            g.OnFail(null, EventArgs.Empty);
            g.finish_collider(player, false);
            Assert.Contains("a Unity Ads ad would show", shown.ToString());
            Assert.DoesNotContain("interstitial", shown.ToString());
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void motion_blur_switches_the_cameras_blur()
    {
        start(0);
        MotionBlur blur = GameObject.Find("Main Camera").GetComponent<MotionBlur>();
        g.motion_blur();
        Assert.True(blur.enabled);
        g.motion_blur();
        Assert.False(blur.enabled);
        // The third toggle turns the blur on just before the restart, which must turn it off
        // again; the next toggle turns it back on.
        g.motion_blur();
        g.restart_level();
        Assert.False(blur.enabled);
        g.motion_blur();
        Assert.True(blur.enabled);
    }

    [Fact]
    public void change_camera_cycles_three_views_and_the_chase_camera_trails_the_car()
    {
        start(0);
        go();
        seconds(3);
        Transform camera = GameObject.Find("Main Camera").transform;
        camera_controller chase = camera.GetComponent<camera_controller>();
        // A negative dot product of the camera's offset from the car and the car's velocity means
        // the camera is behind the moving car.
        Assert.True(Vector3.Dot(camera.position - player.transform.position, player.GetComponent<Rigidbody>().velocity) < 0);
        // At speed the chase view widens the field of view by more than 5 degrees over its
        // default.
        Assert.True(camera.GetComponent<Camera>().fieldOfView > chase.defaultFOV + 5);
        g.change_camera();
        seconds(0.02f);
        Assert.Same(player.transform, camera.parent);
        Assert.False(chase.enabled);
        // The second view parents the camera to the car at height 1.5 and chase.distance behind
        // it; the chase script is disabled meanwhile.
        Assert.Equal(new Vector3(0, 1.5f, -chase.distance), camera.localPosition);
        g.change_camera();
        seconds(0.02f);
        Assert.Equal(new Vector3(0, 1.5f, 0), camera.localPosition);
        g.change_camera();
        seconds(0.02f);
        // The third press goes back to the first view: a root camera driven by the chase script.
        Assert.Null(camera.parent);
        Assert.True(chase.enabled);
    }

    [Fact]
    public void reset_puts_the_car_back_facing_on_but_not_in_the_first_4_s()
    {
        start(0);
        go();
        // Two seconds after release falls inside the 4 s in which a reset must leave the car where
        // it is.
        seconds(2);
        Vector3 driving = player.transform.position;
        g.reset_state();
        Assert.Equal(driving, player.transform.position);
        // Five seconds after release a reset moves the car to lastPos, stops it, and turns it
        // toward lastDir.
        seconds(3);
        g.reset_state();
        Assert.Equal(player.lastPos, player.transform.position);
        Assert.Equal(Vector3.zero, player.GetComponent<Rigidbody>().velocity);
        // A dot product above 0.999 allows about 2.6 degrees between the car's forward and the
        // direction from lastPos to lastDir.
        Assert.True(Vector3.Dot(player.transform.forward, (player.lastDir - player.lastPos).normalized) > 0.999f);
    }
}
