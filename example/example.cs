// The start: does the engine's part (the frame loop) and the player's part for one level, and stands in for the
// scene and prefabs that are not written: blank placeholders, built here in code.
// Usage: dotnet run --project example -- LEVEL [CAR]
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Utility;

/// <summary>
/// Runs one race with no human at the controls: Main loads and sets PlayerPrefs, build_scene makes
/// a fresh scene, and then each frame play gives the inputs before Engine.Frame advances the game.
/// </summary>
public static class example
{
    /// <summary>
    /// Rigidbody mass for each of the 16 car models, indexed by the model number that car_prefab
    /// receives.
    /// </summary>
    static readonly int[] car_weights = { 160, 270, 250, 210, 320, 500, 360, 400, 450, 230, 200, 470, 340, 420, 290, 350 };
    /// <summary>
    /// Checkpoint pairs: for each pair map_prefab adds an object loc_a_b halfway along the route
    /// between loc_a and loc_b. For {28, 29} the distance is -length × 57 / 106, which lies midway
    /// between loc_28 at -length × 28/53 and loc_29 at -length × 29/53. Both orders of a pair land
    /// on the same point under different names.
    /// </summary>
    static readonly int[,] loc_between = { { 28, 29 }, { 29, 28 }, { 14, 15 }, { 15, 16 }, { 15, 19 }, { 24, 25 }, { 16, 17 }, { 20, 21 }, { 21, 22 }, { 16, 38 }, { 6, 44 } };

    static void Main(string[] args)
    {
        // As the main menu leaves them: the level and car chosen, the rest as the last run left it.
        PlayerPrefs.Load(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        // LEVEL is required: a missing argument or one that is not a number throws before any
        // scene exists.
        int level = int.Parse(args[0]);
        PlayerPrefs.SetInt("cur_l", level);
        // CAR defaults to model 0 when it is left out.
        PlayerPrefs.SetInt("cur_c", args.Length > 1 ? int.Parse(args[1]) : 0);

        game_controller_script g = build_scene();
        // Engine.Frame advances 0.02 s, so 50 × 600 frames is ten minutes. The loop also stops
        // once any script calls SceneManager.LoadScene, which moves LoadedScene off -1.
        for (int frame = 1; Engine.LoadedScene < 0 && frame <= 50 * 600; frame++)
        {
            // play runs before Engine.Frame, so the inputs it gives are in place when this frame's
            // FixedUpdate and Update run.
            play(g);
            Engine.Frame();
            // Read after the first frame, once the Starts have run; a sledge that is not a bot
            // sets camera_controller.car in its Start.
            if (frame == 1)
            {
                Console.WriteLine("player's car: " + GameObject.Find("Main Camera").GetComponent<camera_controller>().car.gameObject.name);
            }
            // Once every 50 frames, that is once per second of game time, prints the HUD texts
            // that are active and not empty, joined with bars. Frame 150, for example, prints a
            // line starting "3s: ".
            if (frame % 50 == 0)
            {
                Console.WriteLine(frame / 50 + "s: " + string.Join(" | ", new[] { g.counter, g.tx1, g.tx_pos, g.tx_speed, g.tx_timer }
                    .Where(t => t.gameObject.activeInHierarchy && t.text != "").Select(t => t.text)) + (g.tx_wrong_way.activeSelf ? " | WRONG WAY" : ""));
            }
            // finish_panel is active itself, but it stays out of the hierarchy until finish_menu
            // is switched on, so this fires only when the finish menu appears. The extra frame
            // lets whatever Exit_Game starts run; the loop itself ends only on a scene load or
            // when the frames run out.
            if (g.finish_panel.activeInHierarchy)
            {
                foreach (Text t in new[] { g.tx_win_lose, g.tx_position, g.tx_earn_money, g.tx_bonus, g.tx_total, g.tx_lap_time }) Console.WriteLine(t.text);
                // Prints the name build_scene gave the chosen sprite, one of "stars: 0" to "stars:
                // 2".
                Console.WriteLine(g.star_result.sprite.name);
                g.Exit_Game();
                Engine.Frame();
            }
        }
        Console.WriteLine("gold: " + PlayerPrefs.GetInt("gold") + ", max_l: " + PlayerPrefs.GetInt("max_l") + ", lvs_" + level + ": " + PlayerPrefs.GetInt("lvs_" + level));
    }

    /// <summary>The player's part before a frame: closes the practice window as its button does, and steers toward
    /// the route ahead or, in pursuit, the arrow's target.</summary>
    public static void play(game_controller_script g)
    {
        if (g.practice_window.activeSelf)
        {
            Console.WriteLine("practice window shown: closed");
            g.practice_window.SetActive(false);
            g.pause_off();
        }
        // Until something sets camera_controller.car it is null, and play returns without
        // steering.
        Transform car = GameObject.Find("Main Camera").GetComponent<camera_controller>().car;
        if (car == null)
        {
            return;
        }
        // With no arrow found, the car aims at its WaypointProgressTracker target, the route point
        // lookAhead (10) further on.
        GameObject arrow = GameObject.Find("arrow");
        Vector3 to_target = car.InverseTransformPoint(arrow != null ? arrow.GetComponent<arrow_script>().arrow_target : car.GetComponent<WaypointProgressTracker>().target);
        // Aims with the heading the car will have in 0.5 s, as a player steers ahead of a turn.
        float angle = (Mathf.Atan2(to_target.x, to_target.z) - car.GetComponent<Rigidbody>().angularVelocity.y * 0.5f) * Mathf.Rad2Deg;
        // Outside a ±3° band the car steers hard. For example, a target 10 m right and 10 m ahead
        // has a bearing of 45°; turning right at 0.5 rad/s takes off 14.3°, leaving 30.7°, so
        // right_down is called. Inside the band only left_up is called.
        if (angle > 3)
        {
            g.right_down();
        }
        else if (angle < -3)
        {
            g.left_down();
        }
        else
        {
            g.left_up();
        }
    }

    /// <summary>A new scene: the controller with every public field filled, the camera, the UI, and the prefabs.</summary>
    public static game_controller_script build_scene()
    {
        // Engine.Clear empties the scene and resets timeScale to 1, so nothing from an earlier
        // call survives.
        Engine.Clear();
        // Every field is filled before Main's first Engine.Frame, which is where this controller's
        // Start runs.
        game_controller_script g = new GameObject("game_controller").AddComponent<game_controller_script>();
        g.gameObject.AddComponent<AudioSource>();
        // clip makes silent clips, so these play for 40, 30 and 35 s of frames; 40 s is 2000
        // frames at 0.02 s each.
        g.music_list = new[] { clip("music_1", 40), clip("music_2", 30), clip("music_3", 35) };
        g.sound_counter_1 = clip("counter_1", 0.5f);
        g.sound_counter_2 = clip("counter_2", 0.8f);
        g.audio_coin = new GameObject("audio_coin");
        g.audio_coin.AddComponent<AudioSource>();
        g.audio_btn_clk = new GameObject("audio_btn_clk");
        g.audio_btn_clk.AddComponent<AudioSource>();

        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<MotionBlur>().enabled = false;
        camera.AddComponent<camera_controller>();
        child("arrow", camera, false).AddComponent<arrow_script>();

        GameObject ui = new GameObject("General_UI");
        g.counter = text("counter", ui);
        g.tx1 = text("tx1", ui);
        g.tx_pos = text("tx_pos", ui);
        g.tx_speed = text("tx_speed", ui);
        g.tx_timer = text("tx_timer", ui, false);
        g.log_tx_orig = text("log_tx", ui);
        g.tx_wrong_way = child("wrong_way", ui, false);
        g.arrow1 = child("arrow1", ui);
        g.arrow2 = child("arrow2", ui);
        g.pause_menu = child("pause_menu", ui, false);
        g.practice_window = child("practice_window", ui, false);
        g.dlg_restart = child("dlg_restart", ui, false);
        // finish_menu starts inactive, which hides its children finish_loading and finish_panel
        // from the scene, even though both are active themselves.
        g.finish_menu = child("finish_menu", ui, false).AddComponent<Canvas>();
        g.finish_loading = child("finish_loading", g.finish_menu.gameObject);
        g.finish_panel = child("finish_panel", g.finish_menu.gameObject);
        g.head_win_lose = child("head_win_lose", g.finish_panel).AddComponent<Image>();
        g.tx_win_lose = text("tx_win_lose", g.finish_panel);
        g.tx_position = text("tx_position", g.finish_panel);
        g.tx_earn_money = text("tx_earn_money", g.finish_panel);
        g.tx_bonus = text("tx_bonus", g.finish_panel);
        g.tx_total = text("tx_total", g.finish_panel);
        g.tx_lap_time = text("tx_lap_time", g.finish_panel);
        g.star_result = child("star_result", g.finish_panel).AddComponent<Image>();
        g.star_sprites = Enumerable.Range(0, 3).Select(n => new Sprite { name = "stars: " + n }).ToArray();

        g.material_car = Enumerable.Range(0, 6).Select(n => new Material { name = "car_" + n }).ToArray();
        g.reflect_car = new Cubemap { name = "reflect_car" };
        g.skybox_1 = new Material { name = "skybox_1" };
        g.skybox_2 = new Material { name = "skybox_2" };
        g.skybox_3 = new Material { name = "skybox_3" };
        g.Stickers_textures = Enumerable.Range(0, 4).Select(n => new Texture { name = "sticker_" + n }).ToArray();
        // Sixteen car prefabs, models 0 to 15, one for each car_weights entry.
        g.sledge_original = Enumerable.Range(0, 16).Select(car_prefab).ToArray();
        g.obj_location = checkpoint_prefab();
        GameObject map = map_prefab();
        // The same map object is registered under twelve paths: prefarbs/maps/m1 to m6, and each
        // again with _r.
        for (int m = 1; m <= 6; m++)
        {
            Resources.Add("prefarbs/maps/m" + m, map);
            Resources.Add("prefarbs/maps/m" + m + "_r", map);
        }
        return g;
    }

    static sledge car_prefab(int model)
    {
        // Engine.Asset takes the object out of the scene's roots, so this prefab gets no messages
        // and Find does not see it.
        GameObject car = Engine.Asset(new GameObject("car_" + model));
        sledge s = car.AddComponent<sledge>();
        Rigidbody body = car.AddComponent<Rigidbody>();
        body.mass = car_weights[model];
        // Rigidbody.step multiplies velocity by 1 − 0.5 × 0.02 = 0.99 each step, and angularDrag
        // 1.5 multiplies the turn rate by 0.97.
        body.drag = 0.5f;
        body.angularDrag = 1.5f;
        // The stub BoxCollider tests overlap along the world's axes, so this 2 × 1.5 × 4 box stays
        // aligned to x and z whatever way the car faces.
        car.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
        car.AddComponent<AudioSource>();
        car.AddComponent<WaypointProgressTracker>();
        s.sledge_go = child("model", car);
        GameObject body_lods = child("car", s.sledge_go);
        child("Body_LOD0", body_lods).AddComponent<Renderer>();
        child("Body_LOD1", body_lods).AddComponent<Renderer>();
        return s;
    }

    static GameObject checkpoint_prefab()
    {
        GameObject location = Engine.Asset(new GameObject("location"));
        Location_Dest destination = location.AddComponent<Location_Dest>();
        BoxCollider trigger = location.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        // Against a 2 × 1.5 × 4 car box, the trigger starts when the centres are less than 6 apart
        // in x, 3.75 in y and 7 in z, each being half the sum of the two sizes.
        trigger.size = new Vector3(10, 6, 10);
        destination.location_minimap = Engine.Asset(new GameObject("location_minimap"));
        destination.a_s = Engine.Asset(new GameObject("location_sound"));
        destination.a_s.AddComponent<AudioSource>().clip = clip("location", 1);
        destination.a_s.AddComponent<audio_location>();
        return location;
    }

    /// <summary>A flat map: a round route of 100 m radius, the finish across it, the start grid behind the finish
    /// with s_1 at its back, and the checkpoints spread along the route, loc_1 last before the finish.</summary>
    static GameObject map_prefab()
    {
        GameObject map = Engine.Asset(new GameObject("map"));
        GameObject route = child("route", map);
        WaypointCircuit circuit = route.AddComponent<WaypointCircuit>();
        // Waypoint i sits at angle i × 15°, starting at (100, 0, 0). Each chord is 200 × sin 7.5°
        // ≈ 26.1 m, so circuit.Length ≈ 626.5 m.
        for (int i = 0; i < 24; i++)
        {
            float angle = i * 2 * Mathf.PI / 24;
            child("waypoint_" + i, route).transform.position = new Vector3(100 * (float)Math.Cos(angle), 0, 100 * (float)Math.Sin(angle));
        }
        GameObject line = child("finish", map);
        // At distance 0 the route runs along +z, so the 24 m side of this box lies across the
        // route and its 2 m side lies along it.
        line.transform.position = circuit.GetRoutePosition(0);
        line.AddComponent<finish>();
        BoxCollider trigger = line.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(24, 6, 2);
        for (int s = 1; s <= 8; s++)
        {
            int slot = (s + 6) % 8; //s_2 at the front, s_1 at the back
            // Rows are 6 m apart, starting 5 m behind the finish: slots 0–1 sit at -5, 2–3 at -11,
            // 4–5 at -17 and 6–7 at -23. s_1 (slot 7) stands at -23, 3 m to the right; s_2 (slot
            // 0) stands at -5, 3 m to the left. GetRoutePosition wraps these negative distances to
            // the end of the lap.
            float distance = -5 - 6 * (slot / 2);
            Quaternion along = Quaternion.LookRotation(circuit.GetRoutePosition(distance + 1) - circuit.GetRoutePosition(distance));
            child("s_" + s, map).transform.SetPositionAndRotation(circuit.GetRoutePosition(distance) + along * new Vector3(slot % 2 == 0 ? -3 : 3, 0, 0), along);
        }
        float length = circuit.Length;
        // loc_n sits at -n/53 of a lap, so cars meet the checkpoints in falling order. loc_51
        // wraps to 2/53 of a lap, about 23.6 m past the finish, and loc_1 is about 11.8 m short of
        // it.
        for (int n = 1; n <= 51; n++)
        {
            child("loc_" + n, map).transform.position = circuit.GetRoutePosition(-length * n / 53);
        }
        for (int i = 0; i < loc_between.GetLength(0); i++)
        {
            child("loc_" + loc_between[i, 0] + "_" + loc_between[i, 1], map).transform.position = circuit.GetRoutePosition(-length * (loc_between[i, 0] + loc_between[i, 1]) / 106);
        }
        return map;
    }

    /// <summary>
    /// An inactive object also hides everything below it from the Engine's lists of active objects.
    /// </summary>
    static GameObject child(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The new Text starts as "", so Main's HUD line skips it until the game writes to it.
    /// </summary>
    static Text text(string name, GameObject parent, bool active = true) => child(name, parent, active).AddComponent<Text>();

    /// <summary>
    /// A mono clip at 44100 Hz with seconds × 44100 samples, so AudioClip.length returns the
    /// seconds; for example, 0.5 gives 22050 samples and a length of 0.5 s.
    /// </summary>
    static AudioClip clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
}
