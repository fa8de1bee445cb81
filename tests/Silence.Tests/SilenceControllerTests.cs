using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GTA;
using Xunit;

// The script's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Silence.Tests
{
    /// <summary>
    /// Each test starts the script as the stand-in game does, in a world of the player and two
    /// bystanders (one on foot, one in a vehicle), ticks it, and reads what the natives print or
    /// what the world then holds.
    /// </summary>
    public class SilenceControllerTests : IDisposable
    {
        /// <summary>
        /// This is the same file the Script base constructor opens, because that constructor strips
        /// both extensions from the dll name and adds .ini: Silence.net.dll gives Silence.ini.
        /// </summary>
        static readonly string IniPath = Path.Combine(Path.GetDirectoryName(typeof(SilenceController).Assembly.Location), "Silence.ini");
        /// <summary>
        /// Read once, when the type is initialised, as the baseline for every WriteIni. Dispose
        /// writes it back so that a test's settings never reach the next test.
        /// </summary>
        static readonly string Shipped = File.ReadAllText(IniPath);
        /// <summary>
        /// Saved before the constructor redirects output, so that Dispose can restore the real
        /// console.
        /// </summary>
        readonly TextWriter console = Console.Out;
        readonly StringWriter output = new StringWriter();
        readonly Ped player = new Ped("player");
        readonly Ped walker = new Ped("walker");
        readonly Ped driver = new Ped("driver") { CurrentVehicle = new Vehicle() };
        SilenceController script;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. The ped list
        /// and both key sets are static, so they are replaced or cleared here; otherwise the
        /// previous test's state would carry over.
        /// </summary>
        public SilenceControllerTests()
        {
            Console.SetOut(output);
            Game.LocalPlayer = new Player { Character = player };
            World.Peds = new List<Ped> { player, walker, driver };
            Game.PressedKeys.Clear();
            Game.PressedGameKeys.Clear();
        }

        /// <summary>
        /// xUnit calls this after each test, even a failing one, so a failed test still restores
        /// the console and the shipped ini.
        /// </summary>
        public void Dispose()
        {
            Console.SetOut(console);
            File.WriteAllText(IniPath, Shipped);
        }

        /// <summary>Silence.ini as shipped but for the given "name=value" lines.</summary>
        static void WriteIni(params string[] settings)
        {
            // Each setting replaces whole lines whose text before '=' equals its name, in every
            // section at once. For example "Pistol X=0.5" turns the line "Pistol X=..." into
            // "Pistol X=0.5". A name that is absent from the shipped file matches nothing and is
            // silently dropped.
            string ini = Shipped;
            foreach (string setting in settings)
                ini = Regex.Replace(ini, "^" + Regex.Escape(setting.Split('=')[0]) + "=.*$", setting, RegexOptions.Multiline);
            File.WriteAllText(IniPath, ini);
        }

        /// <summary>Creates the script as the hook does, with the static state of a fresh load.</summary>
        void Start(params string[] settings)
        {
            // The script's fields are static, so values from an earlier test would survive the new
            // instance unless they are reset here first.
            WriteIni(settings);
            SilenceController.SPistol = false;
            SilenceController.AcceptInput = false;
            SilenceController.setgun = true;
            SilenceController.Silenced = false;
            SilenceController.plyrwpn = SilenceController.plyrwpnprevious = Weapon.Unarmed;
            script = new SilenceController();
        }

        /// <summary>
        /// Raises Tick directly with no sleep between ticks, so Interval plays no part in the
        /// tests.
        /// </summary>
        void Tick(int count = 1)
        {
            for (int i = 0; i < count; i++)
                script.RaiseTick();
        }

        /// <summary>
        /// AboutToShoot reads these animation fields and isShooting; the AboutToShoot test below
        /// shows the thresholds for gun@handgun/fire.
        /// </summary>
        void Fire(string set, string name, float time)
        {
            player.Animation.Set = set;
            player.Animation.Name = name;
            player.Animation.Time = time;
            player.isShooting = true;
        }

        void StopFiring()
        {
            player.Animation.Set = null;
            player.isShooting = false;
        }

        string[] Lines(string start)
        {
            // Trailing '\r' is trimmed so that Windows line endings do not spoil the equality
            // checks. An empty start keeps every line.
            return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(start)).ToArray();
        }

        /// <summary>The numbers of the last line that starts with start, from its index-th word on.</summary>
        void AssertNumbers(string start, int index, params double[] expected)
        {
            // Uses the last matching line and fails with an exception if no line matches. The word
            // count after index must equal the number of expected values, and each value is
            // compared to 4 decimal places. Index 4 skips "ATTACH_OBJECT_TO_PED ec_silencer player
            // 0".
            string[] words = Lines(start).Last().Split(' ');
            Assert.Equal(expected.Length, words.Length - index);
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], double.Parse(words[index + i], CultureInfo.InvariantCulture), 4);
        }

        /// <summary>
        /// The key stays held for the given number of ticks, then one more tick runs after release
        /// so the script sees the key go up.
        /// </summary>
        void Press(Keys key, int ticks = 1)
        {
            Game.PressedKeys.Add(key);
            Tick(ticks);
            Game.PressedKeys.Clear();
            Tick();
        }

        [Fact]
        public void Start_ReadsTheSettingsAndHidesTheSuppressorAboveThePlayer()
        {
            player.Position = new Vector3(1f, 2f, 3f);
            Start("Attach/Detach Silencer Key=K", "Sniper2 Rotation=12.5");

            Assert.Equal(Keys.K, SilenceController.SilenceKey);
            Assert.False(SilenceController.Debug);
            Assert.Equal(12.5f, SilenceController.Sniper2rot);
            Assert.Contains("[Silence]: Successfully reloaded offsets.", output.ToString());
            Assert.Equal("ec_silencer", SilenceController.obj.Model.Name);
            // The object is spawned 200 units above the player: (1,2,3) gives (1,2,203).
            Assert.Equal(new Vector3(1f, 2f, 203f), SilenceController.obj.Position);
            Assert.False(SilenceController.obj.Visible);
            Assert.False(SilenceController.obj.Collision);
            Assert.Equal(10, script.Interval);
        }

        [Fact]
        public void Key_FlipsTheHeldWeaponsSuppressorOncePerPress()
        {
            player.Weapons.Current.Type = Weapon.Handgun_Glock;
            Start();
            Tick();

            // Each Press is a full press and release, so two presses flip the suppressor on and
            // then off again.
            Press(Keys.X);
            Assert.True(SilenceController.SPistol);
            Assert.True(SilenceController.obj.Visible);
            Press(Keys.X);
            Assert.False(SilenceController.SPistol);
            Assert.False(SilenceController.obj.Visible);
        }

        [Fact]
        public void Key_IsIgnoredWhileAttackingAndForOtherWeapons_AndFlipsOnceWhenHeld()
        {
            player.Weapons.Current.Type = Weapon.Handgun_Glock;
            Start();
            Tick();

            // While Attack is held the key does nothing. Holding the key for two ticks still flips
            // it only once. With a grenade the key leaves SPistol alone and the object stays
            // hidden.
            Game.PressedGameKeys.Add(GameKey.Attack);
            Press(Keys.X);
            Assert.False(SilenceController.SPistol);

            Game.PressedGameKeys.Clear();
            Press(Keys.X, 2);
            Assert.True(SilenceController.SPistol);

            player.Weapons.Current.Type = Weapon.Thrown_Grenade;
            Press(Keys.X);
            Assert.True(SilenceController.SPistol);
            Assert.False(SilenceController.obj.Visible);
        }

        [Fact]
        public void WeaponSwitch_AttachesToTheRightHandWithThatWeaponsOffsets()
        {
            Start("AK47 X=0.25", "AK47 Y=-0.5", "AK47 Z=1.5", "AK47 Tilt=90", "AK47 Rotation=90");
            Tick();
            // While the player is unarmed, no attach is printed.
            Assert.Empty(Lines("ATTACH_OBJECT_TO_PED"));

            player.Weapons.Current.Type = Weapon.Rifle_AK47;
            Tick();
            string[] lines = Lines("");
            // The Detach line must come immediately before the attach line for the new weapon.
            Assert.Equal("ec_silencer.Detach()", lines[Array.FindIndex(lines, l => l.StartsWith("ATTACH_OBJECT_TO_PED ec_silencer player 0 ")) - 1]);
            // X, Y and Z come straight from the ini. The angles are in radians: Tilt 90 gives π/2,
            // and the third angle is Rotation plus 90 degrees, so 90 gives π.
            AssertNumbers("ATTACH_OBJECT_TO_PED", 4, 0.25, -0.5, 1.5, Math.PI / 2, 0, Math.PI, 0);
        }

        [Fact]
        public void UnsupportedWeapon_KeepsTheLastOffsetsAndHidesTheObject()
        {
            player.Weapons.Current.Type = Weapon.Handgun_Glock;
            Start("Pistol X=0.5", "Pistol Rotation=-90");
            SilenceController.SPistol = true;
            Tick();
            Assert.True(SilenceController.obj.Visible);

            player.Weapons.Current.Type = Weapon.Heavy_Minigun;
            Tick();
            // The minigun tick prints a second attach, and it still carries the pistol values: X
            // 0.5, and Rotation -90 plus 90 gives 0.
            Assert.Equal(2, Lines("ATTACH_OBJECT_TO_PED").Length);
            AssertNumbers("ATTACH_OBJECT_TO_PED", 4, 0.5, 0, 0, 0, 0, 0, 0);
            Assert.False(SilenceController.obj.Visible);
        }

        [Fact]
        public void DebugMode_ShowsTheFlagsAndRereadsTheOffsetsEvery5Seconds()
        {
            player.Weapons.Current.Type = Weapon.Handgun_Glock;
            Start("Debug Mode=true");
            Tick();
            foreach (string shown in new[] { "Pistol: False", "Sniper2: False", "Suppressor Visible: False", "Silenced: False", "Pulling trigger: False" })
                Assert.Contains(shown, output.ToString());
            // Debug mode prints the flags but still attaches only once on the first tick.
            Assert.Single(Lines("ATTACH_OBJECT_TO_PED"));

            WriteIni("Debug Mode=true", "Pistol Y=0.75", "Pistol Tilt=180");
            // Moves the last-reload mark far enough back that the next tick rereads the ini, so a
            // second reload message appears.
            SilenceController.UpdateTick -= 60000000;
            Tick();
            Assert.Equal(2, Lines("[Silence]: Successfully reloaded offsets.").Length);
            // The reread values take effect on the same tick: Y 0.75, and Tilt 180 gives π.
            AssertNumbers("ATTACH_OBJECT_TO_PED", 4, 0, 0.75, 0, Math.PI, 0, Math.PI / 2, 0);
        }

        [Fact]
        public void AboutToShoot_WindowsAreOpenAtTheLowEnd_DbfireCounts_NoAnimationIsNoShot()
        {
            Start();
            // With no animation set, no shot is reported. gun@handgun/fire is reported at phase
            // 0.86 but not at 0.84. dbfire is reported even at phase 0.
            Assert.False(script.AboutToShoot(player));
            Fire("gun@handgun", "fire", 0.84f);
            Assert.False(script.AboutToShoot(player));
            Fire("gun@handgun", "fire", 0.86f);
            Assert.True(script.AboutToShoot(player));
            Fire("gun@uzi", "dbfire", 0f);
            Assert.True(script.AboutToShoot(player));
        }

        [Fact]
        public void PlayersUnsuppressedShot_PlaysTheWeaponsFrontendSound()
        {
            player.Weapons.Current.Type = Weapon.Handgun_Glock;
            Start();
            Fire("gun@handgun", "fire", 0.86f);
            Tick();
            // An unsuppressed pistol shot gives exactly one frontend sound, with -1 as the first
            // argument.
            Assert.Equal(new[] { "PLAY_SOUND_FRONTEND -1 DISTANT_PISTOL" }, Lines("PLAY_SOUND_FRONTEND"));
        }

        [Fact]
        public void PlayersThrownOrHeavyWeapon_PlaysNoSound()
        {
            Start();
            foreach (Weapon weapon in new[] { Weapon.Thrown_Molotov, Weapon.Heavy_RocketLauncher })
            {
                player.Weapons.Current.Type = weapon;
                Fire("gun@handgun", "fire", 0.86f);
                Tick();
                // Stopping and ticking between the two weapons makes each one a separate, fresh
                // shot.
                StopFiring();
                Tick();
            }
            Assert.Empty(Lines("PLAY_SOUND"));
        }

        [Fact]
        public void OtherPedsShot_PlaysItsDistantSoundFrom65PercentOfTheWayToIt()
        {
            player.Position = new Vector3(10f, 0f, 0f);
            walker.Position = new Vector3(110f, 40f, 20f);
            walker.Weapons.Current.Type = Weapon.Rifle_AK47;
            walker.isShooting = true;
            Start();
            Tick();
            Assert.Equal(2, Lines("PLAY_SOUND_FROM_POSITION -1 AK47_DISTANT ").Length);
            // The sound is placed 65% of the way from the player to the shooter: from (10,0,0) to
            // (110,40,20) gives 10+100×0.65=75, 40×0.65=26 and 20×0.65=13.
            AssertNumbers("PLAY_SOUND_FROM_POSITION", 3, 75, 26, 13);
        }

        [Fact]
        public void SuppressedShot_CalmsBystandersAndIgnoresThePlayerUntilTheWindowEnds()
        {
            player.Weapons.Current.Type = Weapon.Handgun_Glock;
            Start();
            SilenceController.SPistol = true;
            Fire("gun@handgun", "fire", 0.86f);
            Tick();
            // The walker on foot gets both blocks and a speech cancel. The driver in a vehicle
            // gets only BlockPermanentEvents: no gesture block and no printed call.
            Assert.True(walker.BlockPermanentEvents && walker.BlockGestures);
            Assert.True(driver.BlockPermanentEvents);
            Assert.False(driver.BlockGestures);
            Assert.Equal(new[] { "walker.CancelAmbientSpeech()" }, Lines("walker.").Concat(Lines("driver.")));
            Assert.True(Game.LocalPlayer.IgnoredByEveryone);
            Assert.Empty(Lines("PLAY_SOUND"));

            StopFiring();
            Tick();
            // Once the shot ends and one more tick runs, every flag set by the calming is cleared
            // again.
            Assert.False(walker.BlockPermanentEvents || walker.BlockGestures || driver.BlockPermanentEvents);
            Assert.False(Game.LocalPlayer.IgnoredByEveryone);
        }

        [Fact]
        public void WantedLevel_SkipsTheCalmingButNotTheUndo()
        {
            player.Weapons.Current.Type = Weapon.Handgun_Glock;
            Start();
            SilenceController.SPistol = true;
            Game.LocalPlayer.WantedLevel = 1;
            Fire("gun@handgun", "fire", 0.86f);
            Tick();
            // With WantedLevel 1, no bystander or player flag is set.
            Assert.False(walker.BlockPermanentEvents || driver.BlockPermanentEvents || Game.LocalPlayer.IgnoredByEveryone);

            // The flags are set by hand so the test can show that the undo still clears them while
            // the player is wanted.
            walker.BlockPermanentEvents = walker.BlockGestures = Game.LocalPlayer.IgnoredByEveryone = true;
            StopFiring();
            Tick();
            Assert.False(walker.BlockPermanentEvents || walker.BlockGestures || Game.LocalPlayer.IgnoredByEveryone);
        }
    }
}
