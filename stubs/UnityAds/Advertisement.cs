// Stands in for Unity Ads (UnityEngine.Advertisements): there is no ad network here, so an ad is only told of.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static string game_id;

        public static void Initialize(string gameId) => game_id = gameId;

        public static void Show() => System.Console.WriteLine("[ad] a Unity Ads ad would show here (game " + game_id + ")");
    }
}
