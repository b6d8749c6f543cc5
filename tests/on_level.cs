using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene and one set of PlayerPrefs, as a device does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays a level as the example does: its scene, its player and its frames, on empty PlayerPrefs past the
/// practice window.</summary>
public abstract class on_level
{
    protected game_controller_script g;

    protected on_level()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("practice", 1);
        CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
    }

    protected void start(int level, int car = 0)
    {
        PlayerPrefs.SetInt("cur_l", level);
        PlayerPrefs.SetInt("cur_c", car);
        g = example.build_scene();
        Engine.Frame();
    }

    protected void seconds(float time, bool drive = true)
    {
        for (int frame = 0; frame < time * 50; frame++)
        {
            if (drive) example.play(g);
            Engine.Frame();
        }
    }

    /// <summary>Past the countdown: the cars are released.</summary>
    protected void go(bool drive = true) => seconds(4.2f, drive);

    protected void until_result(bool drive = true)
    {
        for (int frame = 0; frame < 50 * 300 && !g.finish_panel.activeInHierarchy; frame++)
        {
            if (drive) example.play(g);
            Engine.Frame();
        }
    }

    /// <summary>A private field of the controller.</summary>
    protected T private_field<T>(string name) => (T)typeof(game_controller_script).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g);

    protected sledge[] cars => private_field<sledge[]>("sledge_copy").Where(c => c != null).ToArray();

    protected sledge player => cars[0];
}
