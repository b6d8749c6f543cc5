/*
 * Runs one race scene. Start reads the chosen level from PlayerPrefs and uses it to index
 * per-level tables for mode, lap count, racer count, map and checkpoint route. It spawns the
 * player's car at index 0 of sledge_copy and bots after it. FixedUpdate then drives the countdown,
 * the mode timers and the HUD text, and every tenth step long_update re-ranks racers. Once
 * finish_collider or location_destination is invoked and the player is done, dialog_finish fills
 * the results panel, and Exit_Game later turns the stored result into saved gold, stars and the
 * next unlocked level. The flags start, pre_start, finish and timer_off gate all counting, and
 * restart_level clears them before rerunning Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityStandardAssets.ImageEffects;
using GoogleMobileAds.Api;

public class game_controller_script : MonoBehaviour
{

    /// <summary>
    /// Prefabs indexed by car model number. The player's saved car index and the bot_models entries
    /// both select from this array.
    /// </summary>
    public sledge[] sledge_original;
    /// <summary>
    /// Live racers for the current level. Slot 0 is always the player and slots 1 to
    /// sledge_copy_count-1 are bots; unused slots stay null. With eight slots, no level table may
    /// ask for more than eight racers.
    /// </summary>
    sledge[] sledge_copy = new sledge[8];
    public AudioClip[] music_list;
    public AudioClip sound_counter_1;
    public AudioClip sound_counter_2;
    /// <summary>
    /// Taken from a child AudioSource in Start. It plays both the countdown beeps and the
    /// background tracks, so long_update restarts music only when it finds the source idle after
    /// the race has started.
    /// </summary>
    AudioSource music_player;

    AudioSource sound_coin;
    AudioSource btn_click;
    public GameObject audio_coin;
    public GameObject audio_btn_clk;

    GameObject current_map;
    int num_theme;
    int old_theme = 0;

    /// <summary>
    /// Desired motion blur state. It is applied to the camera component in Start and flipped by
    /// motion_blur.
    /// </summary>
    bool m_b = false;
    bool b_b = false;

    public Text tx1; //для WP - круги, sledge_copy_count - общее количество гонщиков
    public Text tx_speed; //скорость игрока
    public Text tx_pos; //для WP - позиция игрока
    public Text tx_timer; //таймер
    public float all_lap_lenght;

    /// <summary>
    /// Number of racers for this level, read from sledge_copy_count_m. Every loop over sledge_copy
    /// stops here so null slots are never touched.
    /// </summary>
    int sledge_copy_count;
    int laps_total;


    public Text counter;

    /// <summary>
    /// Countdown label size. It is recomputed each step as 1 + timer, so the digit grows from 1x to
    /// 2x during its second.
    /// </summary>
    float counter_scale = 1;
    /// <summary>
    /// Countdown stage, advanced once per elapsed second: 0 blank, 1 to 3 show 3, 2, 1, 4 shows
    /// GO!, and 5 ends the countdown.
    /// </summary>
    int counter_pos = 0;
    /// <summary>
    /// Becomes true when the countdown ends. After that the countdown block in FixedUpdate is
    /// skipped and music may start.
    /// </summary>
    bool start = false;
    /// <summary>
    /// Set at the GO! stage. It lets the mode timer and game_time run and releases the cars.
    /// </summary>
    bool pre_start = false;
    /// <summary>
    /// Set once the player's race is over. It stops the timers and hides the wrong-way label.
    /// </summary>
    bool finish = false;
    /// <summary>
    /// Freezes the mode countdown once it has hit zero or the player has finished, so time_delta
    /// keeps the value shown on the results panel.
    /// </summary>
    bool timer_off = false;
    /// <summary>
    /// Seconds since the current countdown stage began. It drives the stage step, the label scale
    /// and the label fade.
    /// </summary>
    float timer = 0;
    string str;


    /// <summary>
    /// Index into locations_arr of the pursuit checkpoint the player is heading for. It starts at
    /// 0, and reaching locations_arr.Length ends the run.
    /// </summary>
    int current_location = 0;
    /// <summary>
    /// Level index from PlayerPrefs "cur_l". It indexes every per-level table below, so it must
    /// stay inside their bounds.
    /// </summary>
    int current_level = 0;
    public GameObject obj_location;

    public Text tx_win_lose;
    public Text tx_position;
    public Text tx_earn_money;
    public Text tx_bonus;
    public Text tx_total;
    public Text tx_lap_time;
    public Image star_result;
    public Image head_win_lose;

    public Sprite[] star_sprites;

    GameObject simple_obj_loc;

    GameObject m_camera;
    

    public Material[] material_car; //8
    public Cubemap reflect_car;

    arrow_script arrow;
    int game_mode;

    int tmp_pos_1 = 0; //текущая и последующая позиции точек WP






    /// <summary>
    /// Pursuit and time-trial countdown in milliseconds. It starts from timer_arr and is compared
    /// with zero in dialog_finish to decide win or loss.
    /// </summary>
    int time_delta; //время на прохождение уровня
    /// <summary>
    /// Elapsed race time in milliseconds, counted up while racing. It is shown as the lap time and
    /// gates reset_state after 4000 ms.
    /// </summary>
    int game_time; //игровой таймер для записи в рекорды
    int time_milis; 
    int time_seconds;
    int time_minutes;

    public GameObject tx_wrong_way;
    bool rus_lang;
    public Material skybox_1;
    public Material skybox_2;
    public Material skybox_3;

    public Canvas finish_menu;
    public GameObject dlg_restart;

    public GameObject finish_panel;
    public GameObject finish_loading;

    public GameObject pause_menu;
    public GameObject practice_window;
    /// <summary>
    /// While true, FixedUpdate accumulates finish_timer and swaps the loading view for the results
    /// panel after four seconds.
    /// </summary>
    bool finish_timer_on = false;
    int finish_timer = 0;

    public GameObject arrow1;
    public GameObject arrow2;

    private InterstitialAd interstitial;

    /// <summary>
    /// Latch that makes the GO! stage lift and release the cars only once, even though counter_pos
    /// stays at 4 for a whole second of steps.
    /// </summary>
    bool stpr = false;

    /// <summary>
    /// Seconds the player has been driving with car_way above 0.7. Any step at or below 0.7 resets
    /// it to zero.
    /// </summary>
    float tmr_ww = 0;
    /// <summary>
    /// Race reward chosen by dialog_finish. Exit_Game adds it, together with bonus gold, to the
    /// saved gold.
    /// </summary>
    int earn_money;
    /// <summary>
    /// Result stars, from 0 to 2. It indexes star_sprites and is saved as "lvs_&lt;level&gt;" so
    /// later replays know what was already paid.
    /// </summary>
    int star_count_result;
    bool win = false;

    /// <summary>
    /// Indexed by car model. load_cars compares each entry with the player's stored
    /// "s_m_&lt;car&gt;" value and falls back to model 0 when they differ.
    /// </summary>
    int[] m_cars = { 0, 258, 971, 7532, 635, 28, 3512, 1124, 8974, 1412, 389, 96, 2563, 5714, 411, 157, 680, 7532, 9968, 2312, 5880};


    /// <summary>
    /// Map variant per level, from 0 to 10. load_map turns even values into a base map name and odd
    /// values into its "_r" variant; 10 gives m6.
    /// </summary>
    byte[] level_numbers = {
        0, 10, 2, 6, 1, 10, 0, 3, 7, 10, 1, 7, 2, 10, 0, 2, 6, 10, 4, 1, 3, 7, 5, 10, 0, 2, 4, 6, 8, 10,
        5, 1, 9, 10, 3, 7, 2, 10, 8, 4, 0, 6, 7, 3, 9, 1, 10, 5, 0, 2, 4, 6, 8, 10, 1, 3, 5, 7, 9, 10,
        6, 0, 8, 2, 10, 9, 7, 5, 3, 1, 10, 8, 6, 4, 2, 0, 7, 3, 1, 9, 5, 10, 2, 0, 6, 8, 4, 9, 1, 10,
        7, 3, 5, 10, 4, 0, 8, 6, 2, 7, 2
    };

    /// <summary>
    /// Lap target per level. finish_collider only finishes a racer whose lap has reached this
    /// count.
    /// </summary>
    byte[] laps_total_m = {
        1,1,1,1,1,1,1,1,1,1, 1,1,1,1,1,1,1,1,1,1, 1,1,1,1,1,1,1,1,1,1, 1,1,1,1,1,1,1,1,1,1, 1,2,2,1,3,1,1,3,1,1,
        3,4,2,1,1,1,2,2,2,1, 3,1,3,1,1,2,3,3,1,1, 1,3,2,4,1,1,3,1,1,3, 3,1,1,1,3,4,4,4,1,1, 3,1,2,1,4,1,1,4,4,4
    };


    /// <summary>
    /// Route used in pursuit mode. load_map points it at one of the arrays below for certain
    /// levels; each entry is the numeric suffix of a "loc_" scene object visited in order.
    /// </summary>
    byte[] locations_arr;
    

    byte[] locations_arr_1 = { 50, 13, 11, 10, 2, 1, 3, 4, 5, 50 }; //1
    byte[] locations_arr_2 = { 50, 5, 4, 3, 1, 2, 10, 12, 13, 50, 28, 29, 30 }; //5
    byte[] locations_arr_3 = { 50, 10, 11, 13, 27, 10, 50, 14, 15, 16, 17, 38, 18 }; //9
    byte[] locations_arr_4 = { 50, 13, 12, 10, 2, 1, 3, 4, 5, 6, 44, 45, 46, 47, 48, 49 }; //13
    byte[] locations_arr_5 = { 24, 25, 26, 13, 12, 10, 14, 15, 19, 20, 21, 22, 23 }; //17
    byte[] locations_arr_6 = { 28, 29, 30, 33, 51, 44, 45, 46, 47, 48, 49, 50 }; //23
    byte[] locations_arr_7 = { 50, 2, 1, 3, 4, 5, 6, 7, 39, 42, 43, 14, 15, 16, 17, 38, 18 }; //29
    byte[] locations_arr_8 = { 50, 13, 11, 10, 12, 13, 12, 10, 27, 13, 50, 24, 25, 26, 13, 12, 10 };//33
    byte[] locations_arr_9 = { 28, 29, 30, 32, 37, 39 };//37
    byte[] locations_arr_10 = { 50, 2, 1, 3, 4, 5, 6, 7, 8, 9, 44, 45, 46, 47, 48, 49 }; //46
    byte[] locations_arr_11 = { 14, 15, 16, 38, 18, 14, 15, 19, 20, 21, 22, 23 }; //53
    byte[] locations_arr_12 = { 50, 5, 4, 3, 1, 2, 10, 12, 13, 50, 28, 29, 30, 31, 30, 33 };//59
    byte[] locations_arr_13 = { 50, 10, 11, 13, 27, 10, 50, 14, 15, 16, 17, 38, 18, 39 }; //64
    byte[] locations_arr_14 = { 50, 13, 11, 10, 2, 1, 3, 4, 5, 50, 24, 25, 26, 13, 12, 10, 11, 13 };//70
    byte[] locations_arr_15 = { 50, 13, 12, 10, 2, 1, 3, 4, 5, 6, 44, 45, 46, 47, 48, 49, 50, 39, 42, 43 };//81
    byte[] locations_arr_16 = { 28, 29, 30, 32, 37, 39, 40, 41, 38, 17, 16, 15, 14 }; //89
    byte[] locations_arr_17 = { 24, 25, 26, 13, 12, 10, 14, 15, 19, 20, 21, 22, 23, 49, 48, 47, 46, 45, 44, 9 }; //93

    /// <summary>
    /// Racers per level, player included. A value of 1 means a solo run with no bots spawned.
    /// </summary>
    byte[] sledge_copy_count_m = {
        4,1,4,4,2,1,1,4,2,1, 1,4,4,1,2,1,2,1,4,4,2,1, 2,1,4,1,4,2,4,1,1,2, 4,1,2,1,4,1,6,6,1,4, 2,6,4,1,1,2,1,4,4,1,
        6,1,1,6,6,1,4,1,4,1,2,2,1,1,4,1, 1,2,1,4,1,6,1,4,4,2,1,4,6,1,1,2,2,1,4,6, 1,1,6,2,1,1,6,2,1,4,4,2
    };


    /// <summary>
    /// Mode per level: 0 race, 1 pursuit, 2 time trial, following the mode comments elsewhere in
    /// this file.
    /// </summary>
    byte[] level_mode_m = {
        0,1,0,0,0,1,2,0,0,1,2,0,0,1,0,2,0,1,0,0,0,2,0,1,0,2,0,0,0,1,2,0,0,1,0,2,0,1,0,0,2,0,0,0,0,2,1,0,2,0,
        0,2,0,1,2 ,0,0,2,0,1,0,2,0,0,1,2,0,2,2,0,1,0,2,0,2,0 ,0,0,2,0,0,1,2,0,0,2,0,0,2,1,0,0,2,1,0,0,2,0,0,0
    };

    /// <summary>
    /// Full gold reward per level. Second place in a race of more than two cars gets half, using
    /// integer division, and Exit_Game subtracts the same amounts for stars already earned.
    /// </summary>
    int[] earn_money_m = {
        1700,1100,1100,1150,1150,1200,1200,1250,1300,1350, 1400,1400,1450,1450,1450,1450,1500,1500,1500,1500,
        1500,1500,1500,1500,1500,1500,1500,1500,1500,1500, 1600,1600,1600,1600,1600,1600,1600,1600,1600,1600,
        1600,1600,1600,1600,1600,1600,1600,1600,1600,1600, 1600,1600,1600,1600,1600,1600,1600,1600,1600,1600,
        1600,1600,1600,1600,1600,1600,1600,1600,1600,1600, 1650,1650,1650,1650,1650,1650,1650,1650,1650,1650,
        1700,1700,1700,1700,1700,1700,1700,1700,1700,1700, 1700,1700,1700,1700,1700,1700,1700,1700,1700,1700
        };


    /// <summary>
    /// Time limit per level for the counting-down modes. Race levels hold 0 here because their
    /// time_delta is never displayed or checked.
    /// </summary>
    int[] timer_arr = { //все таймеры в миллисекундах
        0,145000,0,222500,0,155000,210000,0,0,215000, 215000,0,0,165000,0,155000,0,250000,0,0,0, 182500,0,225000,0,155000,0,0,0,195000,425000,0, 0,160000,0,315000,0,215000,0,0,177500,0, 0,0,0,177500,175000,0,175000,0,0,414000, 0,190000,155000,0,0,325000,0,225000,0,140000,
        0,0,170000,370000,0,575000,115000,0,140000,0, 290000,0,130000,0,0,0,140000,0,0,160000, 120000,0,0,760000,0,0,140000,270000,0,0, 385000,215000,0,0,175000,0,0,0
    };

    /// <summary>
    /// Body colour palette. The player's saved colour index "c_&lt;car&gt;_c" selects an entry for
    /// the player's material.
    /// </summary>
    Vector4[] car_colors = {
        //darks
            new Vector4(0.12f, 0.12f, 0.12f, 1),      new Vector4(0.5f, 0.5f, 0.5f, 1),      new Vector4(0.85f, 0.85f, 0.85f, 1),
            new Vector4(0.23f, 0f,    0f,    1),      new Vector4(0.5f, 0f,   0f,   1),      new Vector4(0.87f, 0f,    0f,    1),      new Vector4(1f,    0.27f, 0,     1),
            new Vector4(0.9f,  0.8f,  0f,    1),      new Vector4(0.45f, 0.55f, 0,  1),      new Vector4(0.34f, 0.43f, 0.34f, 1),      new Vector4(0,     0.24f, 0,     1),
            new Vector4(0,     0.56f, 0f,    1),      new Vector4(0,    0.9f, 0,    1),      new Vector4(0,     0.37f, 0.29f, 1),      new Vector4(0,     0.69f, 0.55f, 1),
            new Vector4(0,     0.54f, 0.82f, 1),      new Vector4(0,    0.16f, 0.24f, 1),    new Vector4(0,     0,     0.35f, 1),      new Vector4(0,     0,     0.63f, 1),
            new Vector4(0.21f, 0,     0.3f,  1),      new Vector4(0.1f, 0.48f, 0.57f, 1)
        };
            
    /// <summary>
    /// Base engine power per car model. load_cars adds up to one fifth more for the saved power
    /// upgrade level.
    /// </summary>
    int[] car_powers =  {
    
        1900, 3000, 3000, 2700, 
        4100, 6100, 4600, 4100,
        4000, 4200, 4150, 4200, 
        4300, 4350, 4500, 4600 
    };

    /// <summary>
    /// Base handling per car model, fed into torque with up to a quarter added for the saved
    /// handling upgrade.
    /// </summary>
    int[] car_manages = {
        200, 210, 230, 230, 
        240, 240, 250, 250,
        250, 250, 750, 900, 
        1000, 1150, 1000, 1000 
    };

    /// <summary>
    /// Base grip per car model, raised by up to half for the saved grip upgrade.
    /// </summary>
    float[] car_frictions =  {
        0.8f, 1.3f, 1.4f, 1.6f,
        1.6f, 1.8f, 1.7f, 2,
        1.8f, 2.1f, 2.5f, 2.3f,
        2.8f, 3.1f, 3.5f, 4
    };

    /// <summary>
    /// Bot grip per level. Bot model 5 gets double this value.
    /// </summary>
    float[] bot_frictions = { //c первого по последний уровень
        1.8f, 1.8f, 1.8f, 1.8f, 1.8f, 1.8f, 1.8f, 1.8f, 1.8f, 1.8f, 
        2.5f, 2.5f, 2.5f, 2.5f, 2.5f, 2.5f, 2.5f, 2.5f, 2.5f, 2.5f,
        3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 
        3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 
        3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f,
        3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 
        3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 
        3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f,
        3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f,
        3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f, 3.5f
    };

    /// <summary>
    /// Bot power per level. load_cars scales it by the bot model's weight.
    /// </summary>
    int[] bot_powers = { //c первого по последний уровень
        2500, 2500, 2300, 2500, 2500, 2600, 2700, 2800, 2800, 2800,
        2800, 2800, 2800, 2800, 2800, 2800, 2800, 2900, 2900, 2900,
        3000, 3000, 3000, 3000, 3200, 3200, 3200, 3300, 3300, 3300,
        3300, 3300, 3300, 3300, 3600, 3600, 3600, 3600, 3600, 3600, 
        3600, 3600, 3600, 3600, 3600, 3600, 3600, 3600, 3600, 3600,
        3600, 3600, 3600, 3600, 3600, 3600, 3600, 3600, 3600, 3600, 
        3600, 3600, 3600, 3600, 3600, 3600, 3600, 3600, 3600, 3600, 
        3600, 3600, 3600, 3600, 3800, 3800, 3800, 3800, 3800, 3800,
        3800, 3800, 3800, 3900, 3900, 3900, 3900, 3900, 3900, 3900,
        3900, 3900, 3900, 3900, 3900, 3900, 3900, 3900, 3900, 3900
    };

    /// <summary>
    /// Per-model weight. It is used only to scale bot speed, so a weight of 250 gives a factor of
    /// about 0.98.
    /// </summary>
    int[] car_weights =  {
        160, 270, 250, 210, 
        320, 500, 360, 400,
        450, 230, 200, 470, 
        340, 420, 290, 350
    };

    /// <summary>
    /// Bot model per level (row) and racer slot (column). Column 0 belongs to the player and is
    /// never read, because the bot loop starts at slot 1, so a row covers at most five bots.
    /// </summary>
    int[,] bot_models = {
        {0,0,0,1,0,1}, {0,1,0,0,1,0}, {0,0,1,0,1,1}, {0,1,1,0,0,1}, {0,0,1,1,1,0}, {0,1,2,0,0,1},
        {0,2,0,1,1,0}, {0,1,1,2,1,2}, {0,1,2,2,2,0}, {0,3,2,0,1,0}, {0,4,0,1,2,0}, {0,5,1,2,1,1},
        {0,4,2,3,1,2}, {0,3,2,4,2,3}, {0,4,0,1,3,2}, {0,5,1,2,4,3}, {0,6,6,3,3,4}, {0,3,2,4,1,0},

        {0,4,0,1,2,3}, {0,5,1,2,4,3}, {0,6,6,3,0,1}, {0,3,2,4,2,3}, {0,4,0,1,3,2}, {0,5,1,2,4,3},
        {0,4,0,1,2,0}, {0,5,1,2,1,1}, {0,4,2,3,1,2}, {0,3,2,4,2,3}, {0,4,0,1,3,2}, {0,5,1,2,4,3},
        {0,5,6,3,3,4}, {0,3,2,4,1,0}, {0,4,0,1,2,3}, {0,5,1,2,4,3}, {0,5,6,3,0,1}, {0,3,2,4,2,3},
        {0,4,0,1,3,2}, {0,5,1,2,4,3}, {0,4,0,1,2,0}, {0,5,1,2,1,1}, {0,4,2,3,1,2}, {0,3,2,4,2,3},
        {0,4,0,1,3,2}, {0,5,1,2,4,3}, {0,5,6,3,3,4}, {0,3,2,4,1,0}, {0,4,0,1,2,3}, {0,6,1,2,4,3},
        {0,5,6,3,0,1}, {0,3,2,4,2,3}, {0,4,0,1,3,2}, {0,5,1,2,4,3}, {0,4,0,1,2,0}, {0,5,1,2,1,1},
        {0,4,2,3,1,2}, {0,3,2,4,2,3}, {0,4,0,1,3,2}, {0,5,1,2,4,3}, {0,5,6,3,3,4}, {0,3,2,4,1,0},
        {0,4,0,1,2,3}, {0,5,1,2,4,3}, {0,5,6,3,0,1}, {0,3,2,4,2,3}, {0,4,0,1,3,2}, {0,5,1,2,4,3},
        {0,4,0,1,2,0}, {0,5,1,2,1,1}, {0,4,2,3,1,2}, {0,3,2,4,2,3}, {0,4,0,1,3,2}, {0,5,1,2,4,3},
        {0,5,6,3,3,4}, {0,3,2,4,1,0}, {0,4,0,1,2,3}, {0,5,1,2,4,3}, {0,5,6,3,0,1}, {0,3,2,4,2,3},
        {0,4,0,1,3,2}, {0,5,1,2,4,3}, {0,4,0,1,2,0}, {0,5,1,2,1,1}, {0,4,2,3,1,2}, {0,3,2,4,2,3},
        {0,4,0,1,3,2}, {0,5,1,2,4,3}, {0,5,6,3,3,4}, {0,3,2,4,1,0}, {0,4,0,1,2,3}, {0,5,1,2,4,3},
        {0,5,6,3,0,1}, {0,3,2,4,2,3}, {0,4,0,1,3,2}, {0,5,1,2,4,3}, {0,4,0,1,2,0}, {0,6,1,2,1,1},
        {0,4,2,3,1,2}, {0,3,2,4,2,3}, {0,4,0,1,3,2}, {0,5,1,2,4,3}
    };

    bool game_pause = false;




    /// <summary>
    /// Step counter that makes FixedUpdate call long_update on every tenth physics step.
    /// </summary>
    int long_update_clk = 0;

    /// <summary>
    /// Scratch indexes of the cars holding adjacent places during the race re-ranking in
    /// long_update.
    /// </summary>
    int r1 = 0;
    int r2 = 0;

    /// <summary>
    /// Ad path selector: 0 uses the loaded interstitial and 1 uses Unity Ads. OnFail switches it to
    /// 1 and ShowAd switches it back after one use.
    /// </summary>
    int ad_mode = 0;


    void Start()
    {
        // Keeps the device screen from dimming during a race, since play is steered only by touch
        // buttons.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Gives the first six car materials the same reflection cubemap. Bots reuse these
        // materials by slot index.
        for (int set_cubemap_car = 0; set_cubemap_car < 6; set_cubemap_car++) {
            material_car[set_cubemap_car].SetTexture("_Cube", reflect_car);
        };
        // Picks the Cyrillic HUD strings for Russian, Belarusian and Ukrainian system languages
        // and English for all others.
        if (Application.systemLanguage == SystemLanguage.Russian ||
            Application.systemLanguage == SystemLanguage.Belarusian ||
            Application.systemLanguage == SystemLanguage.Ukrainian
        )
        {
            rus_lang = true;
        }
        else
        {
            rus_lang = false;
        }
        m_gui = GameObject.Find("General_UI");
        // Starts the first interstitial load early so an ad can be ready by the time the race
        // ends.
        RequestInterstitial();
        sound_coin = audio_coin.GetComponent<AudioSource>();
        btn_click = audio_btn_clk.GetComponent<AudioSource>();

        // Resets both counters here as well, because restart_level reruns Start for a new attempt.
        game_time = 0; //сброс положения таймера
        finish_timer = 0;
        finish_loading.SetActive(true);
        finish_panel.SetActive(false);
        current_level = PlayerPrefs.GetInt("cur_l");

        // Applies the stored blur flag to the camera. m_b is cleared by restart_level, so a
        // restart turns blur off.
        MotionBlur m_blur = GameObject.Find("Main Camera").GetComponent<MotionBlur>();
        m_blur.enabled = m_b;
        m_camera = GameObject.Find("Main Camera");
        music_player = GetComponentInChildren<AudioSource>();
        // Seeds the last-played track with a random index, so the first play_music call avoids it
        // and still picks at random.
        old_theme = Random.Range(0, music_list.Length);
        arrow = GameObject.Find("Main Camera").transform.Find("arrow").GetComponent<arrow_script>();
        // Loads the countdown limit before load_level. current_level must already be read because
        // it indexes this table.
        time_delta = timer_arr[current_level];

        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("graphics_mode")); //загрузили настройки графики
        music_player.volume = PlayerPrefs.GetInt("mus_volume") / 100f; //загрузили настройки звука
        sound_coin.volume = PlayerPrefs.GetInt("snd_volume") / 100f;
        btn_click.volume = PlayerPrefs.GetInt("snd_volume") / 100f;

        // Must run before the loops below, since it sets sledge_copy_count, game_mode and the
        // spawned cars they read.
        load_level();



        // Seeds starting places from spawn order, so the player starts first and bots follow.
        // long_update then swaps places as progress changes.
        if (sledge_copy_count > 1)
        {
            for (int ii = 0; ii < sledge_copy_count; ii++)
            {
                sledge_copy[ii].leader_position = ii + 1;
            }
        }


        // Shows the countdown label. It stays up until counter_pos passes 4.
        counter.gameObject.SetActive(true);
        // Only pursuit and time trial show a running clock.
        if (game_mode > 0)
        {
            tx_timer.gameObject.SetActive(true); //race и pursuit
        }
        // Shows the practice window only while "practice" is still 0, pausing the game behind it,
        // and then stores 1 so later runs skip it.
        if (PlayerPrefs.GetInt("practice") == 0)
        {
            practice_window.SetActive(true);
            pause_on();
            PlayerPrefs.SetInt("practice", 1);
        }
    }

    
    

    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed step length, so every timer here
    /// advances by whole physics steps. Millisecond values are truncated to int on each step.
    /// </summary>
    void FixedUpdate()
    {
        long_update_clk++;
        // For example, with a 0.02 s fixed step long_update runs every 0.2 s.
        if (long_update_clk > 9)
        {
            long_update_clk = 0;
            long_update();
        }

        // The wrong-way timer only grows while car_way stays above 0.7. A single step below that
        // clears it.
        if (sledge_copy[0].car_way > 0.7f)
        {
            tmr_ww += Time.deltaTime;
        }
        else
        {
            tmr_ww = 0;
        }

        // Delays the results panel by four seconds after the finish while the loading view stays
        // visible.
        if (finish_timer_on)
        {
            finish_timer += (int)(Time.deltaTime * 1000);
            if (finish_timer > 4000)
            {
                finish_loading.SetActive(false);
                finish_panel.SetActive(true);
                finish_timer_on = false;
                finish_timer = 0;
            }
        }

        // In pursuit the HUD shows the checkpoints reached against the total of the route.
        if (game_mode == 1)//pursuit
        {
            if (rus_lang)
            {
                tx1.text = "Точка: " + current_location + "/" + locations_arr.Length;
            }
            else
            {
                tx1.text = "Point: " + current_location + "/" + locations_arr.Length;
            }


            // The limit only drains during the race, not during the countdown and not after the
            // finish.
            if (pre_start && !finish && !timer_off)
            {

                time_delta -= (int)(Time.deltaTime * 1000);
            }

            // When time runs out, the player is finished as a non-lap finish. Because time_delta
            // is then 0, dialog_finish reports a loss.
            if (time_delta < 0 && !finish)
            {
                time_delta = 0;
                timer_off = true;
                finish_collider(sledge_copy[0], false);
                finish = true;
            }
            // Splits milliseconds for display. For example, 145000 gives 145 s, so 02:25.000.
            time_milis = time_delta % 1000;
            time_seconds = time_delta / 1000 % 60;
            time_minutes = time_delta / 1000 / 60 % 60;

            tx_timer.text = time_minutes.ToString("00") + ":" + time_seconds.ToString("00") + "." + time_milis.ToString("000");

            // Under ten seconds the clock pulses each second: at 500 ms the green and blue
            // channels are 0.5 and the scale is 1.25, fading to plain white text at scale 1 as
            // milliseconds reach zero.
            if (time_delta < 10000)
            {

                tx_timer.color = new Vector4(1, 1 - (time_milis / 1000f), 1 - (time_milis / 1000f), 1);
                tx_timer.transform.localScale = new Vector2(1 + (time_milis / 2000f), 1 + (time_milis / 2000f));
            }
            else
            {
                tx_timer.color = Color.white;
            }
        }


        // Time trial shows lap and place like a race, but also counts the level's time limit down.
        if (game_mode == 2) //time trial
        {
            if (rus_lang)
            {
                tx1.text = "Круг: " + sledge_copy[0].lap.ToString() + "/" + laps_total.ToString();
                tx_pos.text = "Поз.: " + sledge_copy[0].leader_position.ToString() + "/" + sledge_copy_count.ToString();
            }
            else
            {
                tx1.text = "Lap: " + sledge_copy[0].lap.ToString() + "/" + laps_total.ToString();
                tx_pos.text = "Pos: " + sledge_copy[0].leader_position.ToString() + "/" + sledge_copy_count.ToString();
            }


            if (pre_start && !finish && !timer_off) 
            {

                time_delta -= (int)(Time.deltaTime * 1000);
            }

            // Without the !finish guard used in pursuit, this ends the player once. After that
            // time_delta sits at 0 and no longer passes the less-than-zero test.
            if (time_delta < 0)
            {
                time_delta = 0;
                timer_off = true;
                finish_collider(sledge_copy[0], false);
            }
            time_milis = time_delta % 1000;
            time_seconds = time_delta / 1000 % 60;
            time_minutes = time_delta / 1000 / 60 % 60;

            tx_timer.text = time_minutes.ToString("00") + ":" + time_seconds.ToString("00") + "." + time_milis.ToString("000");

            if (time_delta < 10000)
            {
                tx_timer.color = new Vector4(1, 1 - (time_milis / 1000f), 1 - (time_milis / 1000f), 1);
                tx_timer.transform.localScale = new Vector2(1 + (time_milis / 2000f), 1 + (time_milis / 2000f));
            }
            else
            {
                tx_timer.color = Color.white;
            }
        }
        // Counts elapsed race time for every mode between GO! and the finish.
        if (pre_start && !finish && !timer_off)
        { 
            game_time += (int)(Time.deltaTime * 1000);
        }


        // Countdown runs until start becomes true. Each full second of timer advances counter_pos
        // and plays a beep.
        if (!start)
        {
            switch (counter_pos)
            {
                case 0:
                    str = "";
                    break;
                case 1:
                    str = "3";
                    break;
                case 2:
                    str = "2";
                    break;
                case 3:
                    str = "1";
                    break;
                case 4:
                    str = "GO!";
                    break;
                case 5:
                    str = "";
                    counter.gameObject.SetActive(false);
                    start = true;
                    break;
                case 6:
                    start = true;
                    break;
            }

            if (counter_pos == 5)
            {
                start = true;
            }

            // On GO! the cars are raised slightly and all released together. stpr keeps this from
            // repeating on the later steps of the same second.
            if (counter_pos == 4 && !stpr)
            {
                stpr = true;
                pre_start = true;
                for (int z = 0; z < sledge_copy_count; z++)
                {
                    sledge_copy[z].transform.position += new Vector3(0, 0.05f, 0);
                }
                for (int z = 0; z < sledge_copy_count; z++)
                {
                    sledge_copy[z].start = true;
                }
            }

            // Stage 6 pins timer at 1, so no stage beyond it is ever reached.
            if (counter_pos < 6)
            {
                timer += Time.deltaTime;
            }
            else
            { 
                timer = 1;
            }


            if (timer > 1)
            {
                timer = 0;
                counter_pos++;
                if (counter_pos > 4)
                {
                    counter.gameObject.SetActive(false);
                }

                // Stages 1 to 3 play the short beep and stage 4 plays the start sound through the
                // music source.
                if (counter_pos < 4)
                {
                    music_player.clip = sound_counter_1;
                    music_player.Play();
                }
                if (counter_pos == 4)
                {
                    music_player.clip = sound_counter_2;
                    music_player.Play();
                }
            }

            counter_scale = 1 + timer;

            counter.text = str; //1,2,3,go!
            counter.transform.localScale = new Vector3(counter_scale, counter_scale, counter_scale);
            // Alpha falls as 1 - timer, so each number fades out over its second as it grows.
            counter.color = new Vector4(1, 0.95f, 0.5f, 1f - timer);
        }
    }

    /// <summary>
    /// Runs on every tenth physics step. It refreshes speed text, the wrong-way label, the music
    /// rotation and race standings, which do not need per-step updates.
    /// </summary>
    void long_update()
    {
       
        if (rus_lang)
        {
            // Multiplies local_speed by 3.6 for the km/h readout, so 25 becomes 90.
            tx_speed.text = ((int)(sledge_copy[0].local_speed * 3.6f)).ToString() + " км/ч";
        }
        else
        {
            tx_speed.text = ((int)(sledge_copy[0].local_speed * 3.6f)).ToString() + "kmph";
        }

        // Shows the wrong-way label only after more than five accumulated seconds of reversed
        // driving, and never after the finish.
        if (tmr_ww > 5 && !finish)
        {
            tx_wrong_way.SetActive(true);
        }
        else
        {
            tx_wrong_way.SetActive(false);
        }

        if (!music_player.isPlaying && start)
        {
            play_music();
        }

        // Race standings are rebuilt only in race mode. Time trial reads leader_position but does
        // not re-rank it.
        if (game_mode == 0) //race mode
        {
            if (sledge_copy_count > 1)
            {
                // Bubble-sort style: for each pair of adjacent places, it finds the cars holding
                // place k and k+1 and swaps their places if the leader has less progress. For
                // example, if car A in place 1 has progress 300 and car B in place 2 has 420, one
                // pass makes B first. Repeating the passes sledge_copy_count times settles any
                // order.
                for (int i1 = 0; i1 < sledge_copy_count; i1++)
                {
                    for (int i2 = 0; i2 < sledge_copy_count - 1; i2++)
                    {
                        for (int i3 = 0; i3 < sledge_copy_count; i3++)
                        {
                            if (sledge_copy[i3].leader_position == i2 + 1)
                            {
                                r1 = i3;
                            }
                            if (sledge_copy[i3].leader_position == i2 + 2)
                            {
                                r2 = i3;
                            }
                        }

                        if (sledge_copy[r1].progress < sledge_copy[r2].progress)
                        {
                            int tmp = sledge_copy[r1].leader_position; sledge_copy[r1].set_leader_position(sledge_copy[r2].leader_position); sledge_copy[r2].set_leader_position(tmp);
                        }


                    }
                }
            }
            if (rus_lang)
            {
                tx1.text = "Круг: " + sledge_copy[0].lap.ToString() + "/" + laps_total.ToString();
                tx_pos.text = "Поз.: " + sledge_copy[0].leader_position.ToString() + "/" + sledge_copy_count.ToString();
            }
            else
            {
                tx1.text = "Lap: " + sledge_copy[0].lap.ToString() + "/" + laps_total.ToString();
                tx_pos.text = "Pos: " + sledge_copy[0].leader_position.ToString() + "/" + sledge_copy_count.ToString();
            }
        }
    }

    /// <summary>
    /// Escape also serves as the Android back key in Unity. Each press toggles pause and the pause
    /// menu together.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (game_pause == false)
            {
                game_pause = true;
                pause_on();
                
                pause_menu.SetActive(true);
            }
            else
            {
                game_pause = false;
                pause_off();
                pause_menu.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called when the player reaches the current pursuit checkpoint. It advances the route, or
    /// finishes the run after the last entry.
    /// </summary>
    public void location_destination() //двигаем целевую точку
    {
        current_location++;
        // Past the last checkpoint, the run ends as a win, because the countdown is still above
        // zero for dialog_finish.
        if (current_location >= locations_arr.Length)
        {

            sledge_copy[0].finish();
            finish_menu.gameObject.SetActive(true);
            ShowAd();
            finish_timer_on = true;
            finish = true;
            dialog_finish();
            timer_off = true;
        }
        else
        {
            // Spawns a new marker at the next checkpoint and retargets the guide arrow. The
            // previous marker object is not referenced here.
            simple_obj_loc = Instantiate(obj_location);
            simple_obj_loc.transform.position = GameObject.Find("loc_" + locations_arr[current_location]).transform.position;
            arrow.arrow_target = GameObject.Find("loc_" + locations_arr[current_location]).transform.position;

            // Gives the player car the segment it is expected to drive, from the last checkpoint
            // toward the next one.
            sledge_copy[0].lastPos = GameObject.Find("loc_" + locations_arr[current_location - 1]).transform.position;
            sledge_copy[0].lastDir = GameObject.Find("loc_" + locations_arr[current_location]).transform.position;

            // For these specific checkpoint pairs the heading point is replaced by an intermediate
            // "loc_a_b" object, which must exist in the loaded map.
            if (locations_arr[current_location - 1] == 28 && locations_arr[current_location] == 29)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_28_29").transform.position;
            }

            if (locations_arr[current_location - 1] == 29 && locations_arr[current_location] == 28)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_29_28").transform.position;
            }

            if (locations_arr[current_location - 1] == 14 && locations_arr[current_location] == 15)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_14_15").transform.position;
            }

            if (locations_arr[current_location - 1] == 15 && locations_arr[current_location] == 16)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_15_16").transform.position;
            }

            if (locations_arr[current_location - 1] == 15 && locations_arr[current_location] == 19)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_15_19").transform.position;
            }

            if (locations_arr[current_location - 1] == 24 && locations_arr[current_location] == 25)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_24_25").transform.position;
            }

            if (locations_arr[current_location - 1] == 16 && locations_arr[current_location] == 17)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_16_17").transform.position;
            }

            if (locations_arr[current_location - 1] == 20 && locations_arr[current_location] == 21)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_20_21").transform.position;
            }

            if (locations_arr[current_location - 1] == 21 && locations_arr[current_location] == 22)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_21_22").transform.position;
            }

            if (locations_arr[current_location - 1] == 16 && locations_arr[current_location] == 38)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_16_38").transform.position;
            }

            if (locations_arr[current_location - 1] == 6 && locations_arr[current_location] == 44)
            {
                sledge_copy[0].lastDir = GameObject.Find("loc_6_44").transform.position;
            }
        }
    }

    /// <summary>
    /// Handles a racer crossing the finish. With circle_road, a lap is only counted once the racer
    /// has covered about 95% of the distance expected for that lap.
    /// </summary>
    public void finish_collider(sledge catch_sledge, bool circle_road)
    {
        if (circle_road) //if with lap system
        {
            all_lap_lenght = sledge_copy[0].all_lap_lenght;

            // Progress is scaled by 100/95 before the comparison. For example, with all_lap_lenght
            // 1000 on lap 1, progress 960 becomes about 1010 and passes, while 940 becomes about
            // 989 and does not.
            if (catch_sledge.progress * 100 / 95 > catch_sledge.lap * catch_sledge.all_lap_lenght)
            {
                // On the final lap the racer finishes; otherwise lap is incremented. A bot
                // finishing only stops that bot and opens no results.
                if (catch_sledge.lap >= laps_total)
                {
                    catch_sledge.finish();
                    if (!catch_sledge.isBot) //проиграли
                    {
                        finish_menu.gameObject.SetActive(true);
                        ShowAd();
                        finish_timer_on = true;
                        finish = true;
                        dialog_finish();
                    }
                    
                }
                else
                {
                    catch_sledge.lap++;
                }
            }
            
        }
        else //if without
        {
            // Without laps, any call finishes the racer immediately. FixedUpdate uses this path
            // when a timer expires.
            catch_sledge.finish();
            if (!catch_sledge.isBot) //проиграли
            {
                finish_menu.gameObject.SetActive(true);
                ShowAd();
                finish_timer_on = true;
                finish = true;
                dialog_finish();
            }
        }
    }

   

    /// <summary>
    /// Works out win or loss, the gold and the stars from the mode and the player's place, then
    /// fills the results texts. It must run before Exit_Game reads win and star_count_result.
    /// </summary>
    void dialog_finish()
    {
        if (game_mode == 0) //race mode
        {
            // With more than two racers, first and second both count as a win. For example, on a
            // level paying 1150, first earns 1150 with 2 stars and second earns 575 with 1 star.
            if (sledge_copy_count > 2)
            {
                if (sledge_copy[0].leader_position < 3)
                {
                    if (rus_lang)
                    {
                        tx_win_lose.text = "Вы выиграли!";
                    }
                    else
                    {
                        tx_win_lose.text = "YOU WIN!";
                    }
                    
                    head_win_lose.color = new Vector4(0, 0.85f, 0.64f, 1);
                    if (sledge_copy[0].leader_position == 1)
                    {
                        earn_money = earn_money_m[current_level];
                        star_count_result = 2;
                    }
                    else if (sledge_copy[0].leader_position == 2)
                    {
                        earn_money = earn_money_m[current_level] / 2;
                        star_count_result = 1;
                    }
                    win = true;
                }
                else
                {
                    if (rus_lang)
                    {
                        tx_win_lose.text = "Проигрыш!";
                    }
                    else
                    {
                        tx_win_lose.text = "YOU LOSE!";
                    }
                    
                    head_win_lose.color = Color.red;
                    earn_money = 0;
                    star_count_result = 0;
                    win = false;
                }
            }
            else
            {
                // With one or two racers, only first place wins.
                if (sledge_copy[0].leader_position == 1)
                {
                    if (rus_lang)
                    {
                        tx_win_lose.text = "Вы выиграли!";
                    }
                    else
                    {
                        tx_win_lose.text = "YOU WIN!";
                    }

                    head_win_lose.color = new Vector4(0, 0.85f, 0.64f, 1);
                    earn_money = earn_money_m[current_level];
                    star_count_result = 2;
                    win = true;
                }
                else
                {
                    earn_money = 0;
                    if (rus_lang)
                    {
                        tx_win_lose.text = "Проигрыш!";
                    }
                    else
                    {
                        tx_win_lose.text = "YOU LOSE!";
                    }
                   
                    head_win_lose.color = Color.red;
                    star_count_result = 0;
                    win = false;
                }
            }
        }
        // For pursuit and time trial, finishing with time left is a win worth 2 stars. Gold is
        // assigned only when the player's place is 1, and it is left untouched otherwise.
        if (game_mode > 0) //pursuit or time trial
        {
            if (time_delta > 0)
            {
                if (rus_lang)
                {
                    tx_win_lose.text = "Вы выиграли!";
                }
                else
                {
                    tx_win_lose.text = "YOU WIN!";
                }
                
                head_win_lose.color = new Vector4(0, 0.85f, 0.64f, 1);
                if (sledge_copy[0].leader_position == 1)
                {
                    earn_money = earn_money_m[current_level];
                }
                star_count_result = 2;
                win = true;
            }
            else
            {
                if (rus_lang)
                {
                    tx_win_lose.text = "Проигрыш!";
                }
                else
                {
                    tx_win_lose.text = "YOU LOSE!";
                }
                
                head_win_lose.color = Color.red;
                earn_money = 0;
                star_count_result = 0;
                win = false;
            }
        }

        if (rus_lang)
        {
            tx_position.text = "Позиция: " + sledge_copy[0].leader_position + "/" + sledge_copy_count;
            tx_earn_money.text = "Получено золота: " + earn_money + " G";
            tx_bonus.text = "Бонусы: " + sledge_copy[0].bonus_gold + " G";
            tx_total.text = "Всего: " + (earn_money + sledge_copy[0].bonus_gold) + " G";

            // The displayed time comes from game_time, which counts up, not from the remaining
            // limit in time_delta.
            int time_milis = game_time % 1000;
            int time_seconds = game_time / 1000 % 60;
            int time_minutes = game_time / 1000 / 60 % 60;
            tx_lap_time.text = "Пройденное время: " + time_minutes.ToString("00") + ":" + time_seconds.ToString("00") + "." + time_milis.ToString("000");
        }
        else
        {
            tx_position.text = "Position: " + sledge_copy[0].leader_position + "/" + sledge_copy_count;
            tx_earn_money.text = "Earn money: " + earn_money + " G";
            tx_bonus.text = "Bonus: " + sledge_copy[0].bonus_gold + " G";
            tx_total.text = "Total: " + (earn_money + sledge_copy[0].bonus_gold) + " G";

            int time_milis = game_time % 1000;
            int time_seconds = game_time / 1000 % 60;
            int time_minutes = game_time / 1000 / 60 % 60;
            tx_lap_time.text = "Lap Time: " + time_minutes.ToString("00") + ":" + time_seconds.ToString("00") + "." + time_milis.ToString("000");
        }
        // Star count 0 to 2 selects the matching result sprite.
        star_result.sprite = star_sprites[star_count_result];

    }

    /// <summary>
    /// Commits the result and returns to scene 0. Payouts subtract what earlier runs on this level
    /// already paid according to their stored stars.
    /// </summary>
    public void Exit_Game()
    {
        if (win)
        {
            // Unlocks the next level only when the current one was the furthest reached.
            if (current_level == PlayerPrefs.GetInt("max_l"))
            {
                PlayerPrefs.SetInt("max_l", current_level + 1);
            }

            // For example, on a 1600 level first won with 1 star (800 paid), winning it again with
            // 2 stars adds 1600 + bonus - 800, so the total paid for the level becomes 1600 plus
            // bonuses.
            if (PlayerPrefs.GetInt("lvs_" + current_level) == 0)
            {
                set_gold(get_gold() + earn_money + sledge_copy[0].bonus_gold);
            }

            if (PlayerPrefs.GetInt("lvs_" + current_level) == 1)
            {
                set_gold(get_gold() + earn_money + sledge_copy[0].bonus_gold - earn_money_m[current_level] / 2);
            }
            if (PlayerPrefs.GetInt("lvs_" + current_level) == 2)
            {
                set_gold(get_gold() + earn_money + sledge_copy[0].bonus_gold - earn_money_m[current_level]);
            }

            if (current_level == 0)
            {
                PlayerPrefs.SetInt("notification", 1);
            }
        }

        else
        {
            if (PlayerPrefs.GetInt("lvs_" + current_level) == 0)
            {
                set_gold(get_gold() + sledge_copy[0].bonus_gold);
            }

            if (PlayerPrefs.GetInt("lvs_" + current_level) == 1)
            {
                set_gold(get_gold() + sledge_copy[0].bonus_gold - earn_money_m[current_level] / 2);
            }

            if (PlayerPrefs.GetInt("lvs_" + current_level) == 2)
            {
                set_gold(get_gold() + sledge_copy[0].bonus_gold - earn_money_m[current_level]);
            }
        }
        // The new star count replaces the old one, even if it is lower.
        PlayerPrefs.SetInt("lvs_" + current_level, star_count_result);
        // Flag read by the menu scene, set before loading it.
        PlayerPrefs.SetInt("back_sel_level", 1);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Управление перемещением игрока
    /// </summary>
    public void left_down()
    {
        sledge_copy[0].left_move();
    }

    public void left_up()
    {
        sledge_copy[0].reset_move();
    }

    public void right_down()
    {
        sledge_copy[0].right_move();
    }

    public void right_up()
    {
        sledge_copy[0].reset_move();
    }

    /// <summary>
    /// Picks a random track that differs from the last one, rerolling until the index changes, and
    /// remembers it.
    /// </summary>
    void play_music()
    {
        num_theme = Random.Range(0, music_list.Length);
        while (old_theme == num_theme)
        {
            num_theme = Random.Range(0, music_list.Length);
        }
        music_player.clip = music_list[num_theme];
        music_player.Play();
        old_theme = num_theme;
    }

    public void motion_blur()
    {
        MotionBlur m_blur = GameObject.Find("Main Camera").GetComponent<MotionBlur>();
        if (m_b)
        {
            m_b = false;
            m_blur.enabled = false;
        }
        else
        {
            m_b = true;
            m_blur.enabled = true;
        }
    }

    /// <summary>
    /// Cycles the player car's camera mode through 0, 1, 2 and back to 0.
    /// </summary>
    public void change_camera()
    {
        if (sledge_copy[0].camera_mode < 2)
        {
            sledge_copy[0].camera_mode++;
        }
        else
        {
            sledge_copy[0].camera_mode = 0;
        }
    }

    /// <summary>
    /// Order matters: the table reads must come first, because load_cars uses sledge_copy_count and
    /// game_mode, and load_map must come before load_cars so the spawn and checkpoint objects
    /// exist.
    /// </summary>
    void load_level()
    {
        laps_total = laps_total_m[current_level]; //число кругов
        game_mode = level_mode_m[current_level];
        sledge_copy_count = sledge_copy_count_m[current_level];

        load_map();
        load_cars();
    }

    /// <summary>
    /// Picks the map prefab name, skybox and fog colour from the level's map variant, instantiates
    /// the map from Resources, and for pursuit levels selects the checkpoint route.
    /// </summary>
    void load_map()
    {
        string mod_name = string.Empty;


        if (level_numbers[current_level] == 0)
        {
            mod_name = "m1";
            RenderSettings.skybox = skybox_1;
            RenderSettings.fogColor = new Vector4(0.943f, 0.822f, 0.698f, 1);
        }
        if (level_numbers[current_level] == 1)
        {
            mod_name = "m1_r";
            RenderSettings.skybox = skybox_1;
            RenderSettings.fogColor = new Vector4(0.943f, 0.822f, 0.698f, 1);
        }

        if (level_numbers[current_level] == 2)
        {
            mod_name = "m2";
            RenderSettings.skybox = skybox_3;
            RenderSettings.fogColor = new Vector4(0.754f, 0.373f, 0.21f, 1);
        }
        if (level_numbers[current_level] == 3)
        {
            mod_name = "m2_r";
            RenderSettings.skybox = skybox_3;
            RenderSettings.fogColor = new Vector4(0.754f, 0.373f, 0.21f, 1);
        }

        if (level_numbers[current_level] == 4)
        {
            mod_name = "m3";
            RenderSettings.skybox = skybox_1;
            RenderSettings.fogColor = new Vector4(0.943f, 0.822f, 0.698f, 1);
        }
        if (level_numbers[current_level] == 5)
        {
            mod_name = "m3_r";
            RenderSettings.skybox = skybox_1;
            RenderSettings.fogColor = new Vector4(0.943f, 0.822f, 0.698f, 1);
        }

        if (level_numbers[current_level] == 6)
        {
            mod_name = "m4";
            RenderSettings.skybox = skybox_2;
            RenderSettings.fogColor = new Vector4(0.857f, 0.931f, 0.962f, 1);
        }
        if (level_numbers[current_level] == 7)
        {
            mod_name = "m4_r";
            RenderSettings.skybox = skybox_2;
            RenderSettings.fogColor = new Vector4(0.857f, 0.931f, 0.962f, 1);
        }



        if (level_numbers[current_level] == 8)
        {
            mod_name = "m5";
            RenderSettings.skybox = skybox_3;
            RenderSettings.fogColor = new Vector4(0.754f, 0.373f, 0.21f, 1);
        }
        if (level_numbers[current_level] == 9)
        {
            mod_name = "m5_r";
            RenderSettings.skybox = skybox_3;
            RenderSettings.fogColor = new Vector4(0.754f, 0.373f, 0.21f, 1);
        }

        if (level_numbers[current_level] == 10)
        {
            mod_name = "m6";
            RenderSettings.skybox = skybox_2;
            RenderSettings.fogColor = new Vector4(0.857f, 0.931f, 0.962f, 1);
        }
            // Loads from the Resources folder path "prefarbs/maps/" plus the chosen name.
            current_map = Instantiate(Resources.Load("prefarbs/maps/" + mod_name)) as GameObject;

        
        // Only these level numbers get a route. Pursuit setup in load_cars reads locations_arr[0],
        // so a pursuit level needs an entry here.
        if (current_level == 1)
        {
            locations_arr = locations_arr_1;
        }
        if (current_level == 5)
        {
            locations_arr = locations_arr_2;
        }
        if (current_level == 9)
        {
            locations_arr = locations_arr_3;
        }
        if (current_level == 13)
        {
            locations_arr = locations_arr_4;
        }
        if (current_level == 17)
        {
            locations_arr = locations_arr_5;
        }
        if (current_level == 23)
        {
            locations_arr = locations_arr_6;
        }
        if (current_level == 29)
        {
            locations_arr = locations_arr_7;
        }
        if (current_level == 33)
        {
            locations_arr = locations_arr_8;
        }
        if (current_level == 37)
        {
            locations_arr = locations_arr_9;
        }
        if (current_level == 46)
        {
            locations_arr = locations_arr_10;
        }
        if (current_level == 53)
        {
            locations_arr = locations_arr_11;
        }
        if (current_level == 59)
        {
            locations_arr = locations_arr_12;
        }
        if (current_level == 64)
        {
            locations_arr = locations_arr_13;
        }
        if (current_level == 70)
        {
            locations_arr = locations_arr_14;
        }
        if (current_level == 81)
        {
            locations_arr = locations_arr_15;
        }
        if (current_level == 89)
        {
            locations_arr = locations_arr_16;
        }
        if (current_level == 93)
        {
            locations_arr = locations_arr_17;
        }
    }

    [SerializeField]
    public Texture[] Stickers_textures;

    public Text log_tx_orig;
    Text log_tx;
    GameObject m_gui;

    /// <summary>
    /// Spawns and tunes every racer. The player car gets its saved colour, sticker and upgrades,
    /// and bots get per-level stats scaled by model weight. Pursuit setup comes last.
    /// </summary>
    void load_cars()
    {
        int chosen_car = PlayerPrefs.GetInt("cur_c"); //выбранная машина
        // Colour and sticker come from the selected car's saved choices and are written to shared
        // material 0, which is applied to the player's body below.
        material_car[0].SetColor("_BaseColor", car_colors[PlayerPrefs.GetInt("c_" + chosen_car + "_c")]);
        material_car[0].SetTexture("_MainTex", Stickers_textures[PlayerPrefs.GetInt("c_" + chosen_car + "_s")]);
            


        // A car whose stored value does not match its m_cars entry is replaced by model 0 before
        // spawning.
        if (PlayerPrefs.GetInt("s_m_" + chosen_car) != m_cars[chosen_car]) 
        {
            chosen_car = 0;
        }

        sledge_copy[0] = Instantiate(sledge_original[chosen_car]);
        // The player always starts at the scene object "s_1".
        sledge_copy[0].transform.SetPositionAndRotation(GameObject.Find("s_1").transform.position, GameObject.Find("s_1").transform.rotation);
        sledge_copy[0].isBot = false;

        // Model 5 uses a height of 2 and all other models use 1.5.
        if (chosen_car == 5)
        {
            sledge_copy[0].height = 2;
        }
        else
        {
            sledge_copy[0].height = 1.5f;
        }
        sledge_copy[0].sledge_go.transform.Find("car").Find("Body_LOD0").GetComponentInChildren<Renderer>().sharedMaterial = material_car[0];
        sledge_copy[0].sledge_go.transform.Find("car").Find("Body_LOD1").GetComponentInChildren<Renderer>().sharedMaterial = material_car[0];


        // Upgrade formulas: speed = power + power/5 × level/10, with integer division on power/5.
        // For car 0 (1900) at level 10 this gives 1900 + 380 = 2280. Torque adds manage/4 ×
        // level/4, so 200 at level 4 gives 250. Friction adds half × level/10, so 0.8 at level 10
        // gives 1.2.
        sledge_copy[0].speed = car_powers[chosen_car] + (car_powers[chosen_car] / 5) * (PlayerPrefs.GetInt("c_" + chosen_car + "_pe") / 10.0f);
        sledge_copy[0].torque = car_manages[chosen_car] + (car_manages[chosen_car] / 4f) * (PlayerPrefs.GetInt("c_" + chosen_car + "_m") / 4.0f);
        sledge_copy[0].friction = car_frictions[chosen_car] + (car_frictions[chosen_car] / 2) * (PlayerPrefs.GetInt("c_" + chosen_car + "_lf") / 10.0f);

        AudioSource car_sound;
        car_sound = sledge_copy[0].GetComponent<AudioSource>();
        car_sound.volume = PlayerPrefs.GetInt("snd_volume") / 100f;



        for ( int i = 1; i < sledge_copy_count; i++ )
        {
            int chosen_car2 = bot_models[current_level, i]; ////выбранный бот
            sledge_copy[i] = Instantiate(sledge_original[chosen_car2]);
            // In a two-car level the single bot starts at "s_8"; otherwise bot i uses "s_<i+1>".
            if (sledge_copy_count == 2)
            {
                sledge_copy[i].transform.SetPositionAndRotation(GameObject.Find("s_8").transform.position, GameObject.Find("s_8").transform.rotation);
            }
            else
            {
                sledge_copy[i].transform.SetPositionAndRotation(GameObject.Find("s_" + (i + 1)).transform.position, GameObject.Find("s_" + (i + 1)).transform.rotation);
            }

            
            sledge_copy[i].isBot = true;

            sledge_copy[i].sledge_go.transform.Find("car").Find("Body_LOD0").GetComponentInChildren<Renderer>().sharedMaterial = material_car[i];
            sledge_copy[i].sledge_go.transform.Find("car").Find("Body_LOD1").GetComponentInChildren<Renderer>().sharedMaterial = material_car[i];

            // Bot speed = level power × (weight/250 × 0.93 + 0.05). On level 0 with model 1
            // (weight 270): 1.08 × 0.93 + 0.05 ≈ 1.054, so 2500 gives about 2636.
            sledge_copy[i].speed = bot_powers[current_level] * ((car_weights[bot_models[current_level, i]] / 250.0f) * 0.93f + 0.05f);
            if (bot_models[current_level, i] == 5)
            {
                sledge_copy[i].friction = bot_frictions[current_level] * 2f;
            }
            else
            {
                sledge_copy[i].friction = bot_frictions[current_level];
            }
            

            // Bot model 5 gets torque 950 and every other bot model gets 900, whatever the
            // car_manages table holds.
            if (bot_models[current_level, i] == 5)
            {
                sledge_copy[i].torque = 950f;
            }
            else
            {
                sledge_copy[i].torque = 900f;
            }

                
            


            
            car_sound = sledge_copy[i].GetComponent<AudioSource>();
            car_sound.volume = PlayerPrefs.GetInt("snd_volume") / 100f;

        }



        // Pursuit places the first marker and arrow, aims the player from "s_1" toward the first
        // checkpoint, and disables the waypoint tracker on the player car.
        if (game_mode == 1)
        {
            simple_obj_loc = Instantiate(obj_location);
            simple_obj_loc.transform.position = GameObject.Find("loc_" + locations_arr[0]).transform.position;
            arrow.arrow_target = GameObject.Find("loc_" + locations_arr[0]).transform.position;
            arrow.gameObject.SetActive(true);

            sledge_copy[0].lastPos = GameObject.Find("s_1").transform.position;
            sledge_copy[0].lastDir = GameObject.Find("loc_" + locations_arr[0]).transform.position;
            sledge_copy[0].GetComponent<UnityStandardAssets.Utility.WaypointProgressTracker>().enabled = false;
        }
    }

    /// <summary>
    /// Stores gold with a companion value "s_g" derived from it: 500000 + gold/10 +
    /// (int)(sin(gold/1000) × 490000). For gold 0 this is 500000.
    /// </summary>
    void set_gold(int gold)
    {
        PlayerPrefs.SetInt("gold", gold);
        PlayerPrefs.SetInt("s_g", (500000 + gold / 10 + (int)(Mathf.Sin(gold / 1000f) * 490000f)));
    }

    /// <summary>
    /// Recomputes the companion value from the stored gold. On a match the gold is returned; on a
    /// mismatch both are reset to 0 and 0 is returned.
    /// </summary>
    int get_gold()
    {
        if ((PlayerPrefs.GetInt("s_g") - (500000 + PlayerPrefs.GetInt("gold") / 10 + (int)(Mathf.Sin(PlayerPrefs.GetInt("gold") / 1000f) * 490000f))) == 0)
        {
            return PlayerPrefs.GetInt("gold");
        }
        else
        {
            Debug.Log("wrong encoding gold");
            set_gold(0);
            return 0;
        }
    }

    /// <summary>
    /// Tears down the map, marker, cars and objects tagged "del", clears the race state, and reruns
    /// Start to build the same level again.
    /// </summary>
    public void restart_level()
    {
        if (current_map != null)
        {
            Destroy(current_map.gameObject);
        }
        if (simple_obj_loc != null)
        {
            Destroy(simple_obj_loc);
        }

        for (int i = 0; i < sledge_copy_count; i++)
        {
            // Detaches the camera before destroying the cars, so it is not destroyed along with a
            // car it is parented to.
            m_camera.transform.SetParent(null);
            if (sledge_copy[i] != null)
            {
                Destroy(sledge_copy[i].gameObject);
            }
        }
        
        GameObject[] destroy_elements = GameObject.FindGameObjectsWithTag("del");
        for (int i = 0; i < destroy_elements.Length; i++)
        {
            if (destroy_elements[i] != null)
            {
                Destroy(destroy_elements[i]);
            }
        }

        Resources.UnloadUnusedAssets();
        

        dlg_restart.SetActive(false);
        finish_menu.gameObject.SetActive(false);

        finish_loading.SetActive(true);
        finish_panel.SetActive(false);

        m_b = false;
        b_b = false;

        counter_scale = 1;
        counter_pos = 0;
        start = false;
        pre_start = false;
        finish = false;
        timer_off = false;
        timer = 0;
        current_location = 0;

        tmp_pos_1 = 0; //для поиска места игрока в WP

        time_delta = 0; //время на прохождение уровня
        game_time = 0; //общее время
        time_milis = 0;
        time_seconds = 0;
        time_minutes = 0;

        stpr = false;
        
        finish_timer_on = false;




        // Start re-reads the level and settings, respawns everything, and requests a new
        // interstitial.
        Start();
    }


    /// <summary>
    /// Replaces any existing interstitial with a freshly loaded one, wires OnFail to its load
    /// failures, and initializes Unity Ads as the second ad path.
    /// </summary>
    private void RequestInterstitial()
    {
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }
        interstitial = null;
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
        this.interstitial = new InterstitialAd(adUnitId);
        AdRequest request = new AdRequest.Builder().Build();
        this.interstitial.LoadAd(request);
        this.interstitial.OnAdFailedToLoad += OnFail;

        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    /// <summary>
    /// In mode 0 it shows the interstitial only if it has loaded, then starts loading the next one.
    /// In mode 1 it shows a Unity ad once and returns to mode 0.
    /// </summary>
    private void ShowAd()
    {
        if (ad_mode == 0)
        {
            if (this.interstitial.IsLoaded())
            {
                this.interstitial.Show();
            }
            AdRequest request = new AdRequest.Builder().Build();
            this.interstitial.LoadAd(request);
            this.interstitial.OnAdFailedToLoad += OnFail;
        }

        if (ad_mode == 1)
        {
            Advertisement.Show();
            ad_mode = 0;
        }
    }

    /// <summary>
    /// When an interstitial fails to load, it is destroyed and ad_mode switches to 1 so the next
    /// ShowAd uses Unity Ads.
    /// </summary>
    public void OnFail(object sender, System.EventArgs args)
    {
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
            this.interstitial = null;
        }
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        ad_mode = 1;
    }

    public void pause_on()
    {
        game_pause = true;
        // A time scale of zero freezes FixedUpdate and every deltaTime-based timer until
        // pause_off.
        Time.timeScale = 0;
    }

    public void pause_off()
    {
        game_pause = false;
        Time.timeScale = 1;
    }

    public void back_to_main_menu()
    {
        // Restores normal time first, since the menu scene would otherwise inherit a paused time
        // scale.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Ignores reset requests during the first four seconds of race time, including the countdown,
    /// because game_time only counts after GO!.
    /// </summary>
    public void reset_state()
    {
        if (game_time > 4000)
        {
            sledge_copy[0].local_reset_state();
        }
    }
}
