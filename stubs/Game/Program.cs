// Stand-in for the game and its hook's script loader: not the real game. It makes the player and
// two bystanders, creates SilenceController as the hook does (settings from Silence.ini beside
// Silence.net.dll), and ticks it on the player's actions typed on standard input.
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using GTA;
using Silence;

static class Program
{
    const string Usage = "usage: weapon NAME | key NAME | attack | fire SET ANIM TIME | stop | wanted N | pedfire NAME | tick [N]";

    static void Main()
    {
        Ped player = new Ped("player");
        Ped walker = new Ped("walker") { Position = new Vector3(20f, 10f, 0f) };
        Ped driver = new Ped("driver") { CurrentVehicle = new Vehicle() };
        Game.LocalPlayer = new Player { Character = player };
        World.Peds.AddRange(new[] { player, walker, driver });
        SilenceController script = new SilenceController();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            try
            {
                switch (words[0])
                {
                    case "weapon":
                        player.Weapons.Current.Type = (Weapon)Enum.Parse(typeof(Weapon), words[1]);
                        break;
                    case "key":
                        Game.PressedKeys.Add((Keys)Enum.Parse(typeof(Keys), words[1], true));
                        break;
                    case "attack":
                        Game.PressedGameKeys.Add(GameKey.Attack);
                        break;
                    case "fire":
                        player.Animation.Time = float.Parse(words[3], CultureInfo.InvariantCulture);
                        player.Animation.Set = words[1];
                        player.Animation.Name = words[2];
                        player.isShooting = true;
                        break;
                    case "stop":
                        player.Animation.Set = null;
                        player.isShooting = false;
                        break;
                    case "wanted":
                        Game.LocalPlayer.WantedLevel = int.Parse(words[1]);
                        break;
                    case "pedfire":
                        walker.Weapons.Current.Type = (Weapon)Enum.Parse(typeof(Weapon), words[1]);
                        walker.isShooting = true;
                        break;
                    case "tick":
                        int count = words.Length > 1 ? int.Parse(words[1]) : 1;
                        for (int i = 0; i < count; i++)
                        {
                            Thread.Sleep(script.Interval);
                            script.RaiseTick();
                        }
                        Game.PressedKeys.Clear();
                        Game.PressedGameKeys.Clear();
                        walker.isShooting = false;
                        Console.WriteLine("{0} suppressor visible={1} IgnoredByEveryone={2} | walker BlockPermanentEvents={3} BlockGestures={4} | driver BlockPermanentEvents={5} BlockGestures={6}",
                            player.Weapons.Current.Type, SilenceController.obj.Visible, Game.LocalPlayer.IgnoredByEveryone,
                            walker.BlockPermanentEvents, walker.BlockGestures, driver.BlockPermanentEvents, driver.BlockGestures);
                        break;
                    default:
                        throw new FormatException();
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
            {
                Console.WriteLine(Usage);
            }
        }
    }
}
