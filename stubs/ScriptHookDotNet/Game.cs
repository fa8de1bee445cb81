// Stand-in of the game's .NET script hook API: not the real hook, and no game behind it.
// Calls into the game print one line to standard output, so a person or a test can read them.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace GTA
{
    public static class Game
    {
        public static Player LocalPlayer;
        /// <summary>Keyboard keys and game keys held now; the stand-in game sets them.</summary>
        public static HashSet<Keys> PressedKeys = new HashSet<Keys>();
        public static HashSet<GameKey> PressedGameKeys = new HashSet<GameKey>();

        public static bool Exists(object thing)
        {
            return thing != null;
        }

        public static void WaitInCurrentScript(int ms)
        {
            Thread.Sleep(ms);
        }

        public static bool isKeyPressed(Keys key)
        {
            return PressedKeys.Contains(key);
        }

        public static bool isGameKeyPressed(GameKey key)
        {
            return PressedGameKeys.Contains(key);
        }

        public static void DisplayText(string text)
        {
            System.Console.WriteLine("Display: " + text);
        }

        /// <summary>The hook's own console.</summary>
        public static class Console
        {
            public static void Print(string text)
            {
                System.Console.WriteLine(text);
            }
        }
    }

    public static class World
    {
        /// <summary>Every ped, the player's included; the stand-in game and the tests fill it.</summary>
        public static List<Ped> Peds = new List<Ped>();

        public static Ped[] GetAllPeds()
        {
            return Peds.ToArray();
        }

        public static Object CreateObject(Model model, Vector3 position)
        {
            return new Object { Model = model, Position = position };
        }
    }

    public static class Helper
    {
        public static float DegreeToRadian(float degrees)
        {
            return (float)(degrees * System.Math.PI / 180.0);
        }
    }
}

namespace GTA.Native
{
    /// <summary>Natives are not rebuilt: each call prints its name then its arguments.</summary>
    public static class Function
    {
        public static void Call(string name, params object[] arguments)
        {
            System.Console.WriteLine(string.Join(" ", new[] { name }.Concat(arguments.Select(a => System.Convert.ToString(a, CultureInfo.InvariantCulture)))));
        }
    }
}
