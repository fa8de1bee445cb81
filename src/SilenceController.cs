/*
 * Lets the player toggle a visible silencer model on each supported weapon with a key, makes
 * unsilenced gunfire louder by replaying distant-shot sounds, and, on silenced shots at zero
 * wanted level, makes nearby peds ignore the player. The constructor reads the key and debug flag,
 * loads per-weapon attach offsets from the script's settings, spawns one hidden silencer object
 * and registers SilenceController_Tick. Each tick reads the current weapon, toggles that weapon's
 * flag on a fresh key press, and shows or hides the object through UpdateShowSilencer. When the
 * weapon changes, it uses UpdateOrigin to reattach the object to the right hand. AboutToShoot
 * spots firing from animation phases and drives a latch that captures the fired weapon, the
 * player's distant-sound replay and the ped-blocking pass. All of this state lives in static
 * fields shared by these methods.
 */
using System;
using System.Windows.Forms;
using GTA;
using GTA.Native;

namespace Silence
{
    /// <summary>
    /// One script instance owns the single silencer object; the static fields below are written by
    /// the constructor and by SilenceController_Tick, and read by the helper methods. That shared
    /// state is why the helpers take only a weapon or ped and return little or nothing.
    /// </summary>
    public class SilenceController : Script {
        /// <summary>
        /// When true, SilenceController_Tick reloads offsets and reattaches the object every 5
        /// seconds, and draws the per-weapon flag list on screen. The constructor overwrites this
        /// initializer with the "Debug Mode" setting, which defaults to false.
        /// </summary>
        public static bool Debug = true;
        public static bool ShowSilencer = false;
        public static bool Silenced = false;
        /// <summary>
        /// Edge latch for the silence key. A held key toggles a flag only once, because the toggle
        /// sets this false; it becomes true again on the first tick where the key is up or the
        /// attack key is down.
        /// </summary>
        public static bool AcceptInput = false;
        public static bool StopClearWanted = true;
        /// <summary>
        /// True while no shot is being tracked. When AboutToShoot first reports firing, the tick
        /// stores the weapon in plyrwpn and clears this, so later ticks of the same shot do not
        /// recapture the weapon.
        /// </summary>
        public static bool setgun = true;
        /// <summary>
        /// Set by the tick to whether the current weapon differs from plyrwpnprevious on that tick.
        /// Nothing in this class reads it.
        /// </summary>
        public static bool weaponhaschanged = false;
        
        public static int IndexPlayer;
        
        //setting gun weapon offsets
        public static float Pistolx;
        /// <summary>
        /// Each weapon has five values read by LoadOffsetsFromFile: an X/Y/Z offset from the
        /// right-hand bone plus tilt and rotation in degrees. UpdateOrigin copies one weapon's
        /// group into origin, tilt and rot before the object is attached.
        /// </summary>
        public static float Pistoly;
        public static float Pistolz;
        public static float Pistoltilt;
        public static float Pistolrot;
        
        public static float Deaglex;
        public static float Deagley;
        public static float Deaglez;
        public static float Deagletilt;
        public static float Deaglerot;
        
        public static float Uzix;
        public static float Uziy;
        public static float Uziz;
        public static float Uzitilt;
        public static float Uzirot;
        
        public static float MP5x;
        public static float MP5y;
        public static float MP5z;
        public static float MP5tilt;
        public static float MP5rot;
        
        public static float AK47x;
        public static float AK47y;
        public static float AK47z;
        public static float AK47tilt;
        public static float AK47rot;
        
        public static float M4x;
        public static float M4y;
        public static float M4z;
        public static float M4tilt;
        public static float M4rot;
        
        public static float Shotgunx;
        public static float Shotguny;
        public static float Shotgunz;
        public static float Shotguntilt;
        public static float Shotgunrot;
        
        public static float Barettax;
        public static float Barettay;
        public static float Barettaz;
        public static float Barettatilt;                      
        public static float Barettarot;
        
        public static float Sniper1x;
        public static float Sniper1y;
        public static float Sniper1z;
        public static float Sniper1tilt;
        public static float Sniper1rot;

        public static float Sniper2x;
        public static float Sniper2y;
        public static float Sniper2z;
        public static float Sniper2tilt;
        public static float Sniper2rot;

        /// <summary>
        /// Refreshed from Game.LocalPlayer.Character each tick just before the firing checks that
        /// test Exists on it.
        /// </summary>
        public static Ped plyr;
        /// <summary>
        /// Weapon held on this tick, read at the top of the tick; it picks which flag the key
        /// toggles and which offsets are used.
        /// </summary>
        public static Weapon currentplyrwpn;
        /// <summary>
        /// Weapon captured when a shot starts (see setgun). The sound replay and the silenced check
        /// use this value rather than currentplyrwpn, so they refer to the weapon that was firing.
        /// </summary>
        public static Weapon plyrwpn;
        /// <summary>
        /// Value of currentplyrwpn from the previous tick, assigned as the last step of the tick.
        /// On the first tick it holds the enum's default, so the object is attached if the held
        /// weapon differs from that.
        /// </summary>
        public static Weapon plyrwpnprevious;
        Random rand = new Random();
        /// <summary>
        /// Snapshot of all peds, taken once per tick and shared by the ped sound loop and the
        /// blocking and unblocking loops.
        /// </summary>
        public static Ped[] AllPeds;
        /// <summary>
        /// One silenced flag per supported weapon, flipped by the key in the tick's switch.
        /// UpdateSilenced and UpdateShowSilencer read them, and all of them start false.
        /// </summary>
        public static bool SPistol = false;
        public static bool SDeagle = false;
        public static bool SUzi = false;
        public static bool SMp5 = false;
        public static bool SAK47 = false;
        public static bool SM4 = false;
        public static bool SShotgun = false;
        public static bool SBaretta = false;
        public static bool SSniper1 = false;
        public static bool SSniper2 = false;
        /// <summary>
        /// Read from the "keys" section in the constructor, with X as the default.
        /// </summary>
        public static System.Windows.Forms.Keys SilenceKey;
        /// <summary>
        /// DateTime ticks (100 ns each) of the last debug reload; the tick compares it against
        /// 50,000,000 ticks, which is 5 seconds.
        /// </summary>
        public static long UpdateTick;
        public static long siltime;
        

	    /// <summary>
	    /// The one silencer object created by the constructor. It is never recreated; it is
	    /// detached and reattached on weapon change, and its Visible flag is what shows or hides
	    /// the silencer.
	    /// </summary>
	    public static GTA.Object obj;
        /// <summary>
        /// Offset from the right-hand bone used by the attach call. UpdateOrigin sets it and leaves
        /// it untouched for weapons it does not list.
        /// </summary>
        public static Vector3 origin;
        /// <summary>
        /// Degrees; the attach call converts it and passes it as the first rotation argument.
        /// </summary>
        public static float tilt;
        /// <summary>
        /// Degrees; the attach call adds 90 before converting, so a rot of 0 gives a 90-degree
        /// third rotation argument.
        /// </summary>
        public static float rot;
        /// <summary>
        /// Configuration must be read before the object exists, because the offsets are needed the
        /// first time the tick attaches it. The Tick handler is wired only after the object has
        /// been confirmed to exist.
        /// </summary>
        public SilenceController()
        {
            // Settings lookups take a name, a section and a default. A missing key gives X, and a
            // missing debug entry turns the 5-second reload and the on-screen text off.
            SilenceKey = Settings.GetValueKey("Attach/Detach Silencer Key", "keys", System.Windows.Forms.Keys.X);
            Debug = Settings.GetValueBool("Debug Mode", "advanced", false);
            LoadOffsetsFromFile(); //parses configofffile "weapon offsets" to global values.
            // Seeds the 5-second debug reload timer, so the first reload happens about 5 seconds
            // after startup.
            UpdateTick = DateTime.Now.Ticks;

            int ize;

            // Retries creation until the game reports the object exists. Each pass creates a fresh
            // object and polls it for a few frames.
            while (true)
            {
                ize = 0;
                // Spawns the model named "ec_silencer" 200 units above the player; it stays there
                // until the tick attaches it to the hand.
                obj = World.CreateObject(new Model("ec_silencer"), Vector3.Add(Game.LocalPlayer.Character.Position, new Vector3(0f, 0f, 200f)));
                // ize counts from 0 through 10, so one attempt waits at most 11 frames before the
                // outer loop creates another object.
                while (!Game.Exists(obj) && ize <= 10)
                {
                Game.WaitInCurrentScript(0);
                ize+=1;
                }
                if (Game.Exists(obj))
                    break;
            }
            // Hidden and non-solid until a silenced weapon is held; UpdateShowSilencer controls
            // visibility from here on.
            obj.Visible = false;
            obj.Collision = false;

            // Per-frame behaviour starts only now, so the tick can rely on obj existing.
            Tick += SilenceController_Tick;
            // Asks for a tick about every 10 ms; the key latch and the shot latch are both sampled
            // at this rate.
            Interval = 10;
        }
       
        /// <summary>
        /// The order inside matters: the key toggle runs before visibility, visibility before the
        /// reattach check, and plyrwpnprevious is updated last so that the next tick can spot a
        /// weapon change. The firing latch, the sound replay and the ped blocking then run on that
        /// same tick's AboutToShoot state.
        /// </summary>
        public void SilenceController_Tick(System.Object sender, EventArgs e)
        {
            // Taken before any loop so that every ped pass in this tick sees the same set.
            AllPeds = World.GetAllPeds();
            currentplyrwpn = Game.LocalPlayer.Character.Weapons.Current.Type;

            if (Debug)
            {
                // Example: if UpdateTick was taken at T, the reload runs on the first tick after T
                // + 5 s, and then resets the timer. This lets edited offsets be seen on the hand
                // without restarting.
                if (DateTime.Now.Ticks - 50000000 > UpdateTick)
                {
                    LoadOffsetsFromFile();
                    UpdateOrigin(currentplyrwpn);
                    obj.Detach();
                    // Bone.RightHand.GetHashCode() yields the enum's integer value, which the
                    // native call takes as the bone id. Tilt goes in as the first rotation and 90
                    // + rot as the third, both after Helper.DegreeToRadian, with 0 for the second
                    // rotation and the trailing argument.
                    Function.Call("ATTACH_OBJECT_TO_PED", obj, Game.LocalPlayer.Character, Bone.RightHand.GetHashCode(), origin.X, origin.Y, origin.Z, Helper.DegreeToRadian(tilt), 0, Helper.DegreeToRadian(90f+rot), 0);
                    UpdateTick = DateTime.Now.Ticks;
                }
            }
            // Holding the attack key blocks toggling, so a key press made while firing falls into
            // the else branch and re-arms AcceptInput instead.
            if (Game.isKeyPressed(SilenceKey) && Game.isGameKeyPressed(GameKey.Attack) == false)
            {
                // Without this latch, a key held for several 10 ms ticks would flip the flag back
                // and forth, leaving a random end state.
                if (AcceptInput)
                {

                    // Only the ten listed weapons have a flag; with any other weapon the key press
                    // does nothing except use up the latch.
                    switch (currentplyrwpn){
                        case Weapon.Handgun_Glock:
                            if (SPistol)
                                SPistol = false;
                            else
                                SPistol = true;
                            break;

                        case Weapon.Handgun_DesertEagle:
                            if (SDeagle)
                                SDeagle = false;
                            else
                                SDeagle = true;
                            break;

                        case Weapon.SMG_Uzi:
                            if (SUzi)
                                SUzi = false;
                            else
                                SUzi = true;
                            break;

                        case Weapon.SMG_MP5:
                            if (SMp5)
                                SMp5 = false;
                            else
                                SMp5 = true;
                            break;

                        case Weapon.Shotgun_Basic:
                            if (SShotgun)
                                SShotgun = false;
                            else
                                SShotgun = true;
                            break;

                        case Weapon.Shotgun_Baretta:
                            if (SBaretta)
                                SBaretta = false;
                            else
                                SBaretta = true;
                            break;

                        case Weapon.Rifle_AK47:
                            if (SAK47)
                                SAK47 = false;
                            else
                                SAK47 = true;
                            break;

                        case Weapon.Rifle_M4:
                            if (SM4)
                                SM4 = false;
                            else
                                SM4 = true;
                            break;

                        case Weapon.SniperRifle_Basic:
                            if (SSniper1)
                                SSniper1 = false;
                            else
                                SSniper1 = true;
                            break;

                        case Weapon.SniperRifle_M40A1:
                            if (SSniper2)
                                SSniper2 = false;
                            else
                                SSniper2 = true;
                            break;
                    }
                    // Consumes the press; a toggle happens again only after a tick with the key up
                    // (or the attack key down) sets this back to true.
                    AcceptInput = false;
                }
                // Applies the new flag at once, so the model appears or disappears on the same
                // tick as the press.
                UpdateShowSilencer(currentplyrwpn);
            }
            else
            {
                // Re-arms the key latch once the key is released.
                if (AcceptInput == false)
                    AcceptInput = true;
            }
            // Runs every tick, so switching to a weapon whose flag is on or off shows or hides the
            // object even with no key press.
            UpdateShowSilencer(currentplyrwpn);
            // plyrwpnprevious still holds last tick's weapon here; it is updated only at the end
            // of the tick.
            if (plyrwpnprevious != currentplyrwpn)
            {
                weaponhaschanged = true;
                UpdateOrigin(currentplyrwpn);
                obj.Detach();
                // Same attach as the debug reload, repeated because each weapon has its own
                // offsets. For weapons UpdateOrigin does not list, the previous weapon's pose is
                // reused.
                Function.Call("ATTACH_OBJECT_TO_PED", obj, Game.LocalPlayer.Character, Bone.RightHand.GetHashCode(), origin.X, origin.Y, origin.Z, Helper.DegreeToRadian(tilt), 0, Helper.DegreeToRadian(90f + rot), 0);
            }
            else
                weaponhaschanged = false;
            
            // The last line calls AboutToShoot once more, so the text shows whether the player is
            // inside a firing window on this tick.
            if (Debug) //Information on Silenced Pistols and active silencers
            {
                Game.DisplayText("Pistol: " + SPistol.ToString() + Environment.NewLine
                + "Deagle: " + SDeagle.ToString() + Environment.NewLine
                + "Uzi: " + SUzi.ToString() + Environment.NewLine
                + "Mp5: " + SMp5.ToString() + Environment.NewLine
                + "AK47: " + SAK47.ToString() + Environment.NewLine
                + "M4: " + SM4.ToString() + Environment.NewLine
                + "Shotgun: " + SShotgun.ToString() + Environment.NewLine
                + "Baretta: " + SBaretta.ToString() + Environment.NewLine
                + "Sniper1: " + SSniper1.ToString() + Environment.NewLine
                + "Sniper2: " + SSniper2.ToString() + Environment.NewLine
                + "Suppressor Visible: " + ShowSilencer.ToString() + Environment.NewLine
                + "Silenced: " + Silenced.ToString() + Environment.NewLine
                + "Pulling trigger: " + AboutToShoot(Player.Character).ToString()
                );
            }
            
            // Stored in the shared field so the Exists check and isShooting below test the same
            // ped.
            plyr = Game.LocalPlayer.Character;
            #region SilencedPistol.NET

            if (Exists(plyr))
            {
                if (AboutToShoot(Game.LocalPlayer.Character) && (setgun == true)) //get weapon shooting
                {
                    // Captured once per shot; a weapon change in the middle of the fire animation
                    // does not alter which weapon the replay and silenced checks use.
                    plyrwpn = Game.LocalPlayer.Character.Weapons.Current.Type;
                    Silenced = UpdateSilenced(plyrwpn);
                    setgun = false;
                }
                //Ok - Player is apparently the shooter
                if ((Silenced == false) && plyr.isShooting 
                    && plyrwpn != Weapon.Thrown_Molotov 
                    && plyrwpn != Weapon.Thrown_Grenade 
                    && plyrwpn != Weapon.Heavy_RocketLauncher 
                        && plyrwpn != Weapon.Heavy_Minigun 
                        && plyrwpn != Weapon.Heavy_FlameThrower)
                {
                    // Thrown and heavy weapons are excluded above, and PlayerUnsilencedFireSound
                    // ignores any weapon it does not list, so only the ten supported guns produce
                    // the extra sound.
                    PlayerUnsilencedFireSound(plyrwpn);
                    // Re-arms the capture after a replay, so the next tick within the firing
                    // window can capture the weapon again.
                    setgun = true;
                }
            }

            // Leaving the firing window re-arms the latch, so each new shot captures the weapon
            // afresh.
            if (AboutToShoot(Game.LocalPlayer.Character) == false)
            {
                if (setgun == false)
                    setgun = true;
            }

            // Every other existing ped that is shooting gets a positioned distant sound, whatever
            // this script's flags say.
            foreach (Ped chkchkped in AllPeds)
            {
                if ((Exists(chkchkped)) && (chkchkped != Game.LocalPlayer.Character) && (chkchkped.isShooting))
                {
                    // The call is made twice per ped on the same tick.
                    PedUnsilencedFireSound(chkchkped);
                    PedUnsilencedFireSound(chkchkped);
                }
            }

            // Blocking applies only inside a firing window, when the captured weapon's flag is on
            // and the wanted level is 0. Outside a firing window, the else branch restores peds on
            // every tick.
            if (AboutToShoot(Player.Character))
            {
                //Ok - Scan nearby peds to make them ignore the player.
                if ((UpdateSilenced(plyrwpn)) && (Game.LocalPlayer.WantedLevel < 1))
                {
                    // Peds in vehicles only get BlockPermanentEvents; speech cancelling and
                    // gesture blocking apply to peds without an existing vehicle.
                    foreach (Ped chkchkped1 in AllPeds)
                    {
                        if ((Exists(chkchkped1)) && (chkchkped1 != null) && (chkchkped1 != Game.LocalPlayer.Character))
                        {
                            chkchkped1.BlockPermanentEvents = true;
                            if (!Exists(chkchkped1.CurrentVehicle))
                            {
                                chkchkped1.CancelAmbientSpeech();
                                chkchkped1.BlockGestures = true;
                            }
                        }
                    }
                    // Set once after the loop; the restore branch clears it inside its ped loop.
                    Game.LocalPlayer.IgnoredByEveryone = true;
                }
            }
            else
            {
                // Undoes the blocking for all other existing peds. IgnoredByEveryone is cleared
                // inside the loop, so with no other existing ped it keeps its previous value.
                foreach (Ped chkchkped2 in AllPeds)
                {
                    if ((Exists(chkchkped2)) && (chkchkped2 != null) && (chkchkped2 != Game.LocalPlayer.Character))
                    {
                        Game.LocalPlayer.IgnoredByEveryone = false;
                        chkchkped2.BlockPermanentEvents = false;
                        chkchkped2.BlockGestures = false;
                    }
                }
            }
            // Recorded last so that the change test on the next tick compares against this tick's
            // weapon.
            plyrwpnprevious = currentplyrwpn;
            #endregion
        }

        /// <summary>
        /// Returns the silenced flag for the given weapon; any weapon not listed gives false, so it
        /// can never count as silenced.
        /// </summary>
        public bool UpdateSilenced(Weapon thiswpn)
        {
            switch (thiswpn)
            {
                case Weapon.Handgun_Glock:
                    if (SPistol)
                    {
                        return true;
                    }
                    break;

                case Weapon.Handgun_DesertEagle:
                    if (SDeagle)
                    {
                        return true;
                    }
                    break;

                case Weapon.SMG_Uzi:
                    if (SUzi)
                    {
                        return true;
                    }
                    break;

                case Weapon.SMG_MP5:
                    if (SMp5)
                    {
                        return true;
                    }
                    break;

                case Weapon.Shotgun_Basic:
                    if (SShotgun)
                    {
                        return true;
                    }
                    break;

                case Weapon.Shotgun_Baretta:
                    if (SBaretta)
                    {
                        return true;
                    }
                    break;

                case Weapon.Rifle_AK47:
                    if (SAK47)
                    {
                        return true;
                    }
                    break;

                case Weapon.Rifle_M4:
                    if (SM4)
                    {
                        return true;
                    }
                    break;

                case Weapon.SniperRifle_Basic:
                    if (SSniper1)
                    {
                        return true;
                    }
                    break;

                case Weapon.SniperRifle_M40A1:
                    if (SSniper2)
                    {
                        return true;
                    }
                    break;
				default:
					break;
            }

            return false;
        }

        /// <summary>
        /// Makes obj.Visible and ShowSilencer follow the flag of the given weapon. Both are forced
        /// false for any other weapon, so unarmed or unsupported weapons hide the model.
        /// </summary>
        public void UpdateShowSilencer(Weapon thiswpn)
        {
            switch (thiswpn)
            {
                case Weapon.Handgun_Glock:
                    if (SPistol)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

                case Weapon.Handgun_DesertEagle:
                    if (SDeagle)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

                case Weapon.SMG_Uzi:
                    if (SUzi)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

                case Weapon.SMG_MP5:
                    if (SMp5)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

                case Weapon.Shotgun_Basic:
                    if (SShotgun)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

                case Weapon.Shotgun_Baretta:
                    if (SBaretta)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

                case Weapon.Rifle_AK47:
                    if (SAK47)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

                case Weapon.Rifle_M4:
                    if (SM4)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

                case Weapon.SniperRifle_Basic:
                    if (SSniper1)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

                case Weapon.SniperRifle_M40A1:
                    if (SSniper2)
                    {
                        obj.Visible = true;
                        ShowSilencer = true;
                    }
                    else
                    {
                        obj.Visible = false;
                        ShowSilencer = false;
                    }
                    break;

				// Covers every weapon without a flag, including unarmed.
				default:
					{
						obj.Visible = false;
						ShowSilencer = false;
					}
					break;
            }
        }

        /// <summary>
        /// Plays a non-positional frontend sound named after the given weapon, with -1 as the sound
        /// id argument. Weapons without a case fall to default and play nothing.
        /// </summary>
        public void PlayerUnsilencedFireSound(Weapon thisweapon)
        {
            switch (thisweapon)
            {
                default:
                    break;
                case Weapon.Handgun_Glock:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "DISTANT_PISTOL");
                    break;
                case Weapon.Handgun_DesertEagle:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "DISTANT_DESERT_EAGLE");
                    break;
                case Weapon.SMG_Uzi:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "DISTANT_UZI");
                    break;
                case Weapon.SMG_MP5:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "DISTANT_MP5");
                    break;
                case Weapon.Shotgun_Basic:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "DISTANT_SHOTGUN");
                    break;
                case Weapon.Shotgun_Baretta:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "DISTANT_BARRETTA_PUMP_SHOTGUN");
                    break;
                case Weapon.Rifle_AK47:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "AK47_DISTANT");
                    break;
                case Weapon.Rifle_M4:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "DISTANT_M4");
                    break;
                case Weapon.SniperRifle_Basic:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "DISTANT_SNIPER");
                    break;
                case Weapon.SniperRifle_M40A1:
                    Function.Call("PLAY_SOUND_FRONTEND", -1, "DISTANT_SNIPER_M4");
                    break;
            }
        }

        /// <summary>
        /// Reads all fifty offset values from the "offsets" section, defaulting each to 0, so a
        /// missing entry puts that axis at the bone origin. The constructor calls it once, and the
        /// debug reload calls it every 5 seconds.
        /// </summary>
        public void LoadOffsetsFromFile() {
            // Loading before the reads lets the debug reload pick up edits to the settings made
            // while the game runs.
            Settings.Load();
            Pistolx = Settings.GetValueFloat("Pistol X", "offsets", 0.0f);
            Pistoly = Settings.GetValueFloat("Pistol Y", "offsets", 0.0f);
            Pistolz = Settings.GetValueFloat("Pistol Z", "offsets", 0.0f);
            Pistoltilt = Settings.GetValueFloat("Pistol Tilt", "offsets", 0.0f);
            Pistolrot = Settings.GetValueFloat("Pistol Rotation", "offsets", 0.0f);

            Deaglex = Settings.GetValueFloat("Desert Eagle X", "offsets", 0.0f);
            Deagley = Settings.GetValueFloat("Desert Eagle Y", "offsets", 0.0f);
            Deaglez = Settings.GetValueFloat("Desert Eagle Z", "offsets", 0.0f);
            Deagletilt = Settings.GetValueFloat("Desert Eagle Tilt", "offsets", 0.0f);
            Deaglerot = Settings.GetValueFloat("Desert Eagle Rotation", "offsets", 0.0f);

            Uzix = Settings.GetValueFloat("Uzi X", "offsets", 0.0f);
            Uziy = Settings.GetValueFloat("Uzi Y", "offsets", 0.0f);
            Uziz = Settings.GetValueFloat("Uzi Z", "offsets", 0.0f);
            Uzitilt = Settings.GetValueFloat("Uzi Tilt", "offsets", 0.0f);
            Uzirot = Settings.GetValueFloat("Uzi Rotation", "offsets", 0.0f);

            MP5x = Settings.GetValueFloat("MP5 X", "offsets", 0.0f);
            MP5y = Settings.GetValueFloat("MP5 Y", "offsets", 0.0f);
            MP5z = Settings.GetValueFloat("MP5 Z", "offsets", 0.0f);
            MP5tilt = Settings.GetValueFloat("MP5 Tilt", "offsets", 0.0f);
            MP5rot = Settings.GetValueFloat("MP5 Rotation", "offsets", 0.0f);

            AK47x = Settings.GetValueFloat("AK47 X", "offsets", 0.0f);
            AK47y = Settings.GetValueFloat("AK47 Y", "offsets", 0.0f);
            AK47z = Settings.GetValueFloat("AK47 Z", "offsets", 0.0f);
            AK47tilt = Settings.GetValueFloat("AK47 Tilt", "offsets", 0.0f);
            AK47rot = Settings.GetValueFloat("AK47 Rotation", "offsets", 0.0f);

            M4x = Settings.GetValueFloat("M4 X", "offsets", 0.0f);
            M4y = Settings.GetValueFloat("M4 Y", "offsets", 0.0f);
            M4z = Settings.GetValueFloat("M4 Z", "offsets", 0.0f);
            M4tilt = Settings.GetValueFloat("M4 Tilt", "offsets", 0.0f);
            M4rot = Settings.GetValueFloat("M4 Rotation", "offsets", 0.0f);

            Shotgunx = Settings.GetValueFloat("Shotgun X", "offsets", 0.0f);
            Shotguny = Settings.GetValueFloat("Shotgun Y", "offsets", 0.0f);
            Shotgunz = Settings.GetValueFloat("Shotgun Z", "offsets", 0.0f);
            Shotguntilt = Settings.GetValueFloat("Shotgun Tilt", "offsets", 0.0f);
            Shotgunrot = Settings.GetValueFloat("Shotgun Rotation", "offsets", 0.0f);

            Barettax = Settings.GetValueFloat("Baretta X", "offsets", 0.0f);
            Barettay = Settings.GetValueFloat("Baretta Y", "offsets", 0.0f);
            Barettaz = Settings.GetValueFloat("Baretta Z", "offsets", 0.0f);
            Barettatilt = Settings.GetValueFloat("Baretta Tilt", "offsets", 0.0f);
            Barettarot = Settings.GetValueFloat("Baretta Rotation", "offsets", 0.0f);

            Sniper1x = Settings.GetValueFloat("Sniper1 X", "offsets", 0.0f);
            Sniper1y = Settings.GetValueFloat("Sniper1 Y", "offsets", 0.0f);
            Sniper1z = Settings.GetValueFloat("Sniper1 Z", "offsets", 0.0f);
            Sniper1tilt = Settings.GetValueFloat("Sniper1 Tilt", "offsets", 0.0f);
            Sniper1rot = Settings.GetValueFloat("Sniper1 Rotation", "offsets", 0.0f);

            Sniper2x = Settings.GetValueFloat("Sniper2 X", "offsets", 0.0f);
            Sniper2y = Settings.GetValueFloat("Sniper2 Y", "offsets", 0.0f);
            Sniper2z = Settings.GetValueFloat("Sniper2 Z", "offsets", 0.0f);
            Sniper2tilt = Settings.GetValueFloat("Sniper2 Tilt", "offsets", 0.0f);
            Sniper2rot = Settings.GetValueFloat("Sniper2 Rotation", "offsets", 0.0f);
            Settings.Load();
            // Prints to the game console after every load, including each 5-second debug reload.
            Game.Console.Print("[Silence]: Successfully reloaded offsets.");
        }

        /// <summary>
        /// Copies one weapon's offset group into origin, tilt and rot. Weapons not listed return
        /// early with all three left as they were.
        /// </summary>
        public void UpdateOrigin(Weapon chkwpn)
        {
            switch (chkwpn)
            {
                // Early return keeps the last weapon's pose rather than zeroing it; callers still
                // detach and reattach with those values.
                default:
                    return;

                case Weapon.Handgun_Glock:
                    origin = new Vector3(Pistolx, Pistoly, Pistolz);
                    tilt = Pistoltilt;
                    rot = Pistolrot;
                    break;

                case Weapon.Handgun_DesertEagle:
                    origin = new Vector3(Deaglex, Deagley, Deaglez);
                    tilt = Deagletilt;
                    rot = Deaglerot;
                    break;

                case Weapon.SMG_Uzi:
                    origin = new Vector3(Uzix, Uziy, Uziz);
                    tilt = Uzitilt;
                    rot = Uzirot;
                    break;

                case Weapon.SMG_MP5:
                    origin = new Vector3(MP5x, MP5y, MP5z);
                    tilt = MP5tilt;
                    rot = MP5rot;
                    break;

                case Weapon.Shotgun_Basic:
                    origin = new Vector3(Shotgunx, Shotguny, Shotgunz);
                    tilt = Shotguntilt;
                    rot = Shotgunrot;
                    break;

                case Weapon.Shotgun_Baretta:
                    origin = new Vector3(Barettax, Barettay, Barettaz);
                    tilt = Barettatilt;
                    rot = Barettarot;
                    break;

                case Weapon.Rifle_AK47:
                    origin = new Vector3(AK47x, AK47y, AK47z);
                    tilt = AK47tilt;
                    rot = AK47rot;
                    break;

                case Weapon.Rifle_M4:
                    origin = new Vector3(M4x, M4y, M4z);
                    tilt = M4tilt;
                    rot = M4rot;
                    break;

                case Weapon.SniperRifle_Basic:
                    origin = new Vector3(Sniper1x, Sniper1y, Sniper1z);
                    tilt = Sniper1tilt;
                    rot = Sniper1rot;
                    break;

                case Weapon.SniperRifle_M40A1:
                    origin = new Vector3(Sniper2x, Sniper2y, Sniper2z);
                    tilt = Sniper2tilt;
                    rot = Sniper2rot;
                    break;
            }

        }

        /// <summary>
        /// Plays a distant-shot sound for another ped's weapon at a point between the player and
        /// that ped. Weapons without a case play nothing.
        /// </summary>
        public void PedUnsilencedFireSound(Ped thisped)
        {
            // Lerp at 0.65 puts the sound 65% of the way from the player to the ped; for example,
            // a player at (0,0,0) and a ped at (100,0,0) give (65,0,0).
            Vector3 pedcoord = Vector3.Lerp(Game.LocalPlayer.Character.Position, thisped.Position, 0.65f);
            // Read from the ped itself, not from plyrwpn, so each shooter gets the sound of its
            // own weapon.
            Weapon thisweapon = thisped.Weapons.Current.Type;
            switch (thisweapon)
            {
                default:
                    break;
                case Weapon.Handgun_Glock:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "DISTANT_PISTOL", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
                case Weapon.Handgun_DesertEagle:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "DISTANT_DESERT_EAGLE", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
                case Weapon.SMG_Uzi:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "DISTANT_UZI", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
                case Weapon.SMG_MP5:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "DISTANT_MP5", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
                case Weapon.Shotgun_Basic:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "DISTANT_SHOTGUN", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
                case Weapon.Shotgun_Baretta:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "DISTANT_BARRETTA_PUMP_SHOTGUN", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
                case Weapon.Rifle_AK47:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "AK47_DISTANT", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
                case Weapon.Rifle_M4:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "DISTANT_M4", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
                case Weapon.SniperRifle_Basic:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "DISTANT_SNIPER", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
                case Weapon.SniperRifle_M40A1:
                    Function.Call("PLAY_SOUND_FROM_POSITION", -1, "DISTANT_SNIPER_M4", pedcoord.X, pedcoord.Y, pedcoord.Z);
                    break;
            }
        }

        /// <summary>
        /// Returns true at the first match among fixed animation checks. Timed windows test that
        /// the current animation time lies between two bounds, and some names count whenever they
        /// are playing at all. The bounds differ by animation set, as the numbers below show, and
        /// false means no listed animation matched.
        /// </summary>
        public bool AboutToShoot(Ped thisped)
        {
            // Handgun standing fire counts only while the time is strictly between 0.84 and 0.88;
            // for example, 0.86 matches but 0.88 does not.
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@handgun"), "fire") > 0.84f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@handgun"), "fire") < 0.88f)
            {
                return true;
            }
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@handgun"), "fire_crouch") > 0.84f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@handgun"), "fire_crouch") < 0.88f)
            {
                return true;
            }
            // These names are tested with isPlaying, so the whole animation counts, not just a
            // window.
            if (thisped.Animation.isPlaying(new AnimationSet("gun@handgun"), "dbfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("gun@handgun"), "dbfire_l"))
            {
                return true;
            }
            //desert eagle
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@deagle"), "fire") > 0.84f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@deagle"), "fire") < 0.88f)
            {
                return true;
            }
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@deagle"), "fire_crouch") > 0.84f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@deagle"), "fire_crouch") < 0.88f)
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("gun@deagle"), "dbfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("gun@deagle"), "dbfire_l"))
            {
                return true;
            }
            //uzi
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@uzi"), "fire") > 0.81f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@uzi"), "fire") <= 0.9498f)
            {
                return true;
            }
            // The Uzi checks, above and here, use 0.81 to 0.9498 with the upper bound included, a
            // wider window than the handguns.
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@uzi"), "fire_crouch") > 0.81f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@uzi"), "fire_crouch") <= 0.9498f)
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("gun@uzi"), "dbfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("gun@uzi"), "dbfire_l"))
            {
                return true;
            }
            //mp5
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@mp5k"), "fire") > 0.81f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@mp5k"), "fire") <= 0.9498f)
            {
                return true;
            }
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@mp5k"), "fire_crouch") > 0.81f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@mp5k"), "fire_crouch") <= 0.9498f)
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("gun@mp5k"), "dbfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("gun@mp5k"), "dbfire_l"))
            {
                return true;
            }
            //sawnoff
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@sawnoff"), "fire") > 0.70f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@sawnoff"), "fire") < 0.76f)
            {
                return true;
            }
            // The sawnoff window is 0.70 to 0.76, and only dbfire is checked for it, without
            // dbfire_l.
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@sawnoff"), "fire_crouch") > 0.70f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@sawnoff"), "fire_crouch") < 0.76f)
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("gun@sawnoff"), "dbfire"))
            {
                return true;
            }
            //shotgun
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@shotgun"), "fire") > 0.60f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@shotgun"), "fire") < 0.77f)
            {
                return true;
            }
            // Shotgun fire has a 0.60 to 0.77 window and no dbfire check.
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@shotgun"), "fire_crouch") > 0.60f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@shotgun"), "fire_crouch") < 0.77f)
            {
                return true;
            }
            //baretta
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@baretta"), "fire") > 0.86f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@baretta"), "fire") < 0.89f)
            {
                return true;
            }
            // The Baretta crouch window (0.87 to 0.90) is shifted 0.01 from its standing window
            // (0.86 to 0.89).
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@baretta"), "fire_crouch") > 0.87f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@baretta"), "fire_crouch") < 0.90f)
            {
                return true;
            }
            //use fire_up and fire_down for AK47
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@ak47"), "fire") > 0.80f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@ak47"), "fire") <= 0.9496f)
            {
                return true;
            }
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@ak47"), "fire_crouch") > 0.80f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@ak47"), "fire_crouch") <= 0.9496f)
            {
                return true;
            }
            // For the AK47, fire_up and fire_down share the 0.80 to 0.9496 window of fire and
            // fire_crouch.
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@ak47"), "fire_up") > 0.80f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@ak47"), "fire_up") <= 0.9496f)
            {
                return true;
            }
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@ak47"), "fire_down") > 0.80f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@ak47"), "fire_down") <= 0.9496f)
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("gun@ak47"), "dbfire"))
            {
                return true;
            }
            //rifle (M4)
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@rifle"), "fire") > 0.75f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@rifle"), "fire") < 0.81f)
            {
                return true;
            }
            // The M4 uses the "gun@rifle" set, with a 0.75 to 0.81 window for fire and
            // fire_crouch.
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@rifle"), "fire_crouch") > 0.75f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@rifle"), "fire_crouch") < 0.81f)
            {
                return true;
            }
            //rifle - alternate fire
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@rifle"), "fire_alt") > 0.87f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@rifle"), "fire_alt") < 0.9f)
            {
                return true;
            }
            // The crouched alternate fire starts at 0.86, while the standing alternate fire above
            // starts at 0.87.
            if (thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@rifle"), "fire_crouch_alt") > 0.86f && thisped.Animation.GetCurrentAnimationTime(new AnimationSet("gun@rifle"), "fire_crouch_alt") < 0.9f)
            {
                return true;
            }
            // The M4's dbfire counts for as long as it plays.
            if (thisped.Animation.isPlaying(new AnimationSet("gun@rifle"), "dbfire"))
            {
                return true;
            }
            //Cover shooting corner to corner
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_high_corner"), "ak47_blindfire"))
            {
                // The cover blindfire animations count for as long as they play, for the five
                // weapon classes in each corner and centre set.
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_high_corner"), "pistol_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_high_corner"), "rifle_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_high_corner"), "shotgun_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_high_corner"), "uzi_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_high_corner"), "ak47_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_high_corner"), "pistol_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_high_corner"), "rifle_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_high_corner"), "shotgun_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_high_corner"), "uzi_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_corner"), "ak47_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_corner"), "pistol_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_corner"), "rifle_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_corner"), "shotgun_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_corner"), "uzi_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_corner"), "ak47_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_corner"), "pistol_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_corner"), "rifle_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_corner"), "shotgun_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_corner"), "uzi_blindfire"))
            {
                return true;
            }
            //Center shooting
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_centre"), "ak47_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_centre"), "pistol_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_centre"), "rifle_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_centre"), "shotgun_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_l_low_centre"), "uzi_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_centre"), "ak47_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_centre"), "pistol_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_centre"), "rifle_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_centre"), "shotgun_blindfire"))
            {
                return true;
            }
            if (thisped.Animation.isPlaying(new AnimationSet("cover_r_low_centre"), "uzi_blindfire"))
            {
                return true;
            }
            // Reached only when no listed animation matched, which ends any firing window and
            // re-arms setgun in the tick.
            return false;
        }
    }
}
