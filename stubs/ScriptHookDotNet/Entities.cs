// Stand-in of the game's .NET script hook API: not the real hook, and no game behind it.
// Plain state that the stand-in game and the tests set; the script reads and writes it.
namespace GTA
{
    public enum Weapon
    {
        Unarmed,
        Handgun_Glock,
        Handgun_DesertEagle,
        SMG_Uzi,
        SMG_MP5,
        Shotgun_Basic,
        Shotgun_Baretta,
        Rifle_AK47,
        Rifle_M4,
        SniperRifle_Basic,
        SniperRifle_M40A1,
        Thrown_Grenade,
        Thrown_Molotov,
        Heavy_RocketLauncher,
        Heavy_FlameThrower,
        Heavy_Minigun
    }

    public enum Bone { RightHand }

    public enum GameKey { Attack }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 Lerp(Vector3 from, Vector3 to, float amount)
        {
            return new Vector3(from.X + (to.X - from.X) * amount, from.Y + (to.Y - from.Y) * amount, from.Z + (to.Z - from.Z) * amount);
        }
    }

    public class Model
    {
        public readonly string Name;
        public Model(string name) { Name = name; }
    }

    public class AnimationSet
    {
        public readonly string Name;
        public AnimationSet(string name) { Name = name; }
    }

    public class Object
    {
        public Model Model;
        public Vector3 Position;
        public bool Visible = true;
        public bool Collision = true;

        /// <summary>
        /// In this stub Detach only prints the object's model name followed by ".Detach()", while
        /// the hook's Detach frees the object from whatever it is attached to.
        /// </summary>
        public void Detach()
        {
            System.Console.WriteLine(this + ".Detach()");
        }

        public override string ToString() { return Model.Name; }
    }

    public class Vehicle
    {
    }

    public class Player
    {
        public Ped Character;
        public int WantedLevel;
        public bool IgnoredByEveryone;
    }

    public class Ped
    {
        public readonly string Name;
        public Vector3 Position;
        public readonly PedWeapons Weapons = new PedWeapons();
        public readonly PedAnimation Animation = new PedAnimation();
        public bool isShooting;
        public Vehicle CurrentVehicle;
        public bool BlockPermanentEvents;
        public bool BlockGestures;

        public Ped(string name) { Name = name; }

        /// <summary>
        /// In this stub the call only prints the ped's name followed by ".CancelAmbientSpeech()",
        /// while the hook stops the ped's current ambient speech.
        /// </summary>
        public void CancelAmbientSpeech()
        {
            System.Console.WriteLine(this + ".CancelAmbientSpeech()");
        }

        public override string ToString() { return Name; }
    }

    public class PedWeapons
    {
        public readonly HeldWeapon Current = new HeldWeapon();
    }

    public class HeldWeapon
    {
        public Weapon Type;
    }

    /// <summary>The one animation a ped plays now (Set null: none), at phase Time from 0 to 1.</summary>
    public class PedAnimation
    {
        public string Set, Name;
        public float Time;

        public bool isPlaying(AnimationSet set, string name)
        {
            return Set == set.Name && Name == name;
        }

        public float GetCurrentAnimationTime(AnimationSet set, string name)
        {
            return isPlaying(set, name) ? Time : 0f;
        }
    }
}
