/*
 * Runs the game's audio: a radio playlist through MediaPlayer, a looped jetpack instance for the
 * local player and a pool of three for other players, positional one-shot effects, footsteps
 * chosen by surface, and ambient loops chosen by the player's position. LoadContent must run
 * first, because the other methods index the lists and instances it creates. Update is the
 * per-frame entry point: it advances the ambient-loop fader, reassigns enemy jetpack instances and
 * reads the D-pad for radio control, all gated by Active. Positional volume and pan come from
 * DetermineSoundAttributes, measured relative to player 0, and several methods share scratch
 * fields instead of locals.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using AvatarHotDog;

namespace Avatar_Jetpack
{
    public class SoundManager
    {
        /// <summary>
        /// Parallel lists: the name at an index belongs to the song at the same index, which
        /// GetSongName relies on.
        /// </summary>
        public List<Song> RadioSongs;
        public List<string> RadioSongNames;

        /// <summary>
        /// Current radio track, kept within 0..RadioSongs.Count-1 by GoToNextSong and GoToLastSong,
        /// which wrap at both ends.
        /// </summary>
        int RadioSongIndex=0;
  
        /// <summary>
        /// When false, Update, the one-shot plays and the footsteps do nothing, and
        /// UpdateSituational silences the current loop instead of choosing one.
        /// </summary>
        public bool Active = true;
        public void LoadContent(ContentManager Content)
        {
            RadioSongs = new List<Song>();
            RadioSongs.Add(Content.Load<Song>("Sounds/Alex_Jetpack"));
            RadioSongs.Add(Content.Load<Song>("Sounds/DanaFisk_Jetpack_Game"));
            RadioSongs.Add(Content.Load<Song>("Sounds/RobinHale_Jetpacks"));
            RadioSongs.Add(Content.Load<Song>("Sounds/MorganTate-VintageJetPack"));
            RadioSongs.Add(Content.Load<Song>("Sounds/jordanpike_jetpacks"));
            RadioSongs.Add(Content.Load<Song>("Sounds/Taylor_ I Rod My Jetpack"));

            RadioSongNames = new List<string>();
            RadioSongNames.Add("Alex Marlow");
            RadioSongNames.Add("Dana Fisk");
            RadioSongNames.Add("Robin Hale");
            RadioSongNames.Add("Morgan Tate");
            RadioSongNames.Add("Jordan Pike");
            RadioSongNames.Add("Taylor Quinn");

            // Every sound list and instance is created here before the radio starts, so
            // LoadContent has to run before Update or any play method.
            LoadLoops(Content);
            LoadStepSounds(Content);
            LoadEffects(Content);
            LoadJetPack(Content);
            // Starts the first track at 0.85 volume; IsRepeating replays the current track rather
            // than moving to the next one.
            MediaPlayer.Play(RadioSongs[RadioSongIndex]);
            MediaPlayer.Volume = 0.85f;
            MediaPlayer.IsRepeating = true;
        }

        public string GetSongName()
        {
            return RadioSongNames[RadioSongIndex];
        }
        
        /// <summary>
        /// Only the player's jetpack instance is muted; enemy instances, ambient loops and the
        /// radio keep their volume.
        /// </summary>
        public void MuteInstances()
        {
            PlayerInstance.Volume = 0;
        }

        public void UnMuteInstances()
        {
            PlayerInstance.Volume = 1;
        }

        public void Update()
        {
            // The fader and the enemy instance assignment only advance while Active, so an
            // inactive manager freezes a loop fade where it is.
            if (Active)
            {
                UpdateInstanceFader();
                UpdateEnemySounds();
            
                // Right takes precedence when both directions report true in the same frame,
                // because of the else-if.
                if (Game1.GameHelper.CheckInput(Buttons.DPadRight))
                {
                    GoToNextSong();
                    
                }
                else if (Game1.GameHelper.CheckInput(Buttons.DPadLeft))
                {
                    GoToLastSong();
                }

                // Each press changes the radio volume by 0.1, and the limit is checked before the
                // step; from the starting 0.85, two presses up are accepted (0.85 to 0.95, then
                // past 1.0).
                if (Game1.GameHelper.CheckInput(Buttons.DPadUp))
                {
                    if (MediaPlayer.Volume < 1.0f)
                    {
                        MediaPlayer.Volume += 0.1f;
                    }
                    
                }
                if (Game1.GameHelper.CheckInput(Buttons.DPadDown))
                {
                    if (MediaPlayer.Volume > 0.0f)
                    {
                        MediaPlayer.Volume -= 0.1f;
                    }
                   
                }
            }

        }

        /// <summary>
        /// Pauses the jetpack instances only; the radio and ambient loops are untouched, and the
        /// next UpdateEnemySounds call resumes whichever enemy instances it assigns.
        /// </summary>
        public void PauseAllSound()
        {
            for (int i = 0; i < EnemyInstances.Count; i++)
            {
                EnemyInstances[i].Instance.Pause();
            }
            PlayerInstance.Pause();
        }

        #region Jet Pack Sounds

           //lets make a class that will be the class that will hold the sound tag and InUse bool
        private class EnemyJetPackSound
        {
            public SoundEffectInstance Instance;
            public bool InUse;
          

            /// <summary>
            /// An instance starts free; UpdateEnemySounds marks it busy again on each call.
            /// </summary>
            public EnemyJetPackSound(SoundEffectInstance instance)
            {
                this.Instance = instance;
                this.InUse = false;
            }
        }
    
       SoundEffect JetPackSound;
       public SoundEffectInstance PlayerInstance;
       /// <summary>
       /// Fixed pool of three instances shared by all non-local players.
       /// </summary>
       List<EnemyJetPackSound> EnemyInstances;



        /// <summary>
        /// One SoundEffect backs every jetpack instance: the player gets a dedicated instance and
        /// the pool gets three more.
        /// </summary>
        private void LoadJetPack(ContentManager Content)
        {
           
            JetPackSound = Content.Load<SoundEffect>("Sounds/JetPack");
            PlayerInstance = JetPackSound.CreateInstance();
            PlayerInstance.Volume = 1.0f;

            EnemyInstances = new List<EnemyJetPackSound>();
            EnemyInstances.Add(new EnemyJetPackSound(JetPackSound.CreateInstance()));
            EnemyInstances.Add(new EnemyJetPackSound(JetPackSound.CreateInstance()));
            EnemyInstances.Add(new EnemyJetPackSound(JetPackSound.CreateInstance()));
        }


        SoundPos TempSoundPos3;
        /// <summary>
        /// Rebuilds the pool assignment from scratch on every call. All instances are freed and
        /// paused, then each player from index 1 with the jetpack on claims the first free
        /// instance, placed relative to player 0. With four players flying, players 1 to 3 take the
        /// three instances and any later player is silent. Nothing is assigned once player 0 is
        /// game over.
        /// </summary>
        public void UpdateEnemySounds()
        {
            for (int i = 0; i < EnemyInstances.Count; i++)
            {
                EnemyInstances[i].InUse = false;
                EnemyInstances[i].Instance.Pause();
            }
            for (int i = 1; i < MainGame.ActiveGame.Players.Count; i++)
            {
                if (!MainGame.ActiveGame.Players[0].GameOver)
                {
                    if (MainGame.ActiveGame.Players[i].JetPackOn)
                    {
                        for (int e = 0; e < EnemyInstances.Count; e++)
                        {
                            if (!EnemyInstances[e].InUse)
                            {
                                // Volume and pan come from this player's position as heard by
                                // player 0, and pitch is reset to normal.
                                TempSoundPos3 = DetermineSoundAttributes(ref MainGame.ActiveGame.Players[i].DesiredPosition, MainGame.ActiveGame.Players[0]);

                                EnemyInstances[e].Instance.Resume();
                                EnemyInstances[e].Instance.Volume = TempSoundPos3.Volume;
                                EnemyInstances[e].Instance.Pan = TempSoundPos3.Pan;
                                EnemyInstances[e].Instance.Pitch = 0.0f;
                                EnemyInstances[e].InUse = true;
                                // Setting e to Count ends the search once an instance is claimed,
                                // so each player takes at most one.
                                e = EnemyInstances.Count;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Event Sounds
        public SoundEffect FireRocket;
        public SoundEffect TreeFall;
        public SoundEffect Splash;
        public SoundEffect JetPackDead;
        public SoundEffect RocketExplosion;


        //lets also add some login and logout sounds to this soundmanager
        public SoundEffect SignIn;
        public SoundEffect SignOut;
        public SoundEffect VictorySound;

        /// <summary>
        /// Loads the four effects that the play methods below use.
        /// </summary>
        private void LoadEffects(ContentManager Content)
        {
            FireRocket = Content.Load<SoundEffect>("Sounds/FireRocket");
            Splash = Content.Load<SoundEffect>("Sounds/Splash");
            JetPackDead = Content.Load<SoundEffect>("Sounds/JetPackOut");
            RocketExplosion = Content.Load<SoundEffect>("Sounds/Explosion");
        }

        /// <summary>
        /// Plays through the shared Game1.soundManager's Splash field rather than this instance's,
        /// but is gated by this instance's Active.
        /// </summary>
        public void SplashSound()
        {
            if (Active)
            {
                Game1.soundManager.Splash.Play(); 
            }
        }

        public void RocketFire()
        {
            if (Active)
            {
                Game1.soundManager.FireRocket.Play();
            }
        }

        /// <summary>
        /// Played at half volume, with normal pitch and centred pan.
        /// </summary>
        public void PlayJetpackDead()
        {
            if (Active)
            {
                JetPackDead.Play(0.5f, 0, 0);
            }
        }

        /// <summary>
        /// Explosions are placed relative to player 0, the same listener used for the enemy
        /// jetpacks.
        /// </summary>
        public void AddExplosionSound(ref Vector3 Position)
        {
            if (Active)
            {
                Play3DSound(ref Position, MainGame.ActiveGame.Players[0], RocketExplosion);
            }
        }

        SoundPos TempSoundPos2;
        /// <summary>
        /// One-shot positional play: volume and pan come from DetermineSoundAttributes and pitch is
        /// left unchanged.
        /// </summary>
        private void Play3DSound(ref Vector3 Pos, AvatarPlayer play, SoundEffect Sound)
        {
            if (Active)
            {
                TempSoundPos2 = DetermineSoundAttributes(ref Pos, play);

                Sound.Play(TempSoundPos2.Volume, 0, TempSoundPos2.Pan);
            }
        }


        /// <summary>
        /// Scratch fields reused by DetermineSoundAttributes; they hold only the values from the
        /// last call.
        /// </summary>
        float Distance;
        float Angle;
        float PanStrength;

        SoundPos TempSoundPos;
        public struct SoundPos
        {
            public float Volume;
            public float Pan;
        }

        /// <summary>
        /// Volume falls linearly with distance and reaches zero at 50 units; for example, 10 units
        /// gives 1 - 10/50 = 0.8, which is then capped at 0.9. Pan comes from the bearing of the
        /// source relative to the listener's Y rotation. A bearing of π/2 gives strength 1, negated
        /// to -1 and clamped to -0.95. A bearing of 3π/2 becomes π/2 after subtracting π and gives
        /// +0.95. Bearings of 0 or π give 0, which is centred. Returns a copy of the shared
        /// TempSoundPos struct.
        /// </summary>
        private SoundPos DetermineSoundAttributes(ref Vector3 Pos, AvatarPlayer play)
        {
            Vector3.Distance(ref play.DesiredPosition, ref Pos, out Distance);

            Distance = MathHelper.Clamp(1.0f - Distance / 50f, 0.0f, 1.0f);



            // Delta points from the source to the listener; Atan2 of its X and negated Z gives the
            // bearing, and the listener's heading is subtracted from it.
            Vector3 Delta;
            Vector3.Subtract(ref play.DesiredPosition, ref Pos, out Delta);

            Angle = (float)Math.Atan2(Delta.X, -Delta.Z) - play.PRS.Rotation.Y;
            // A single wrap moves negative angles up by 2π so that the half-plane test below can
            // pick the pan side.
            if (Angle < 0) Angle += MathHelper.TwoPi;
            if (Angle > MathHelper.Pi)
            {
                Angle -= MathHelper.Pi;
                PanStrength = 1.0f - Math.Abs(MathHelper.PiOver2 - Angle) / MathHelper.PiOver2; //figure out the pan direction
            }
            else
            {
                PanStrength = 1.0f - Math.Abs(MathHelper.PiOver2 - Angle) / MathHelper.PiOver2; //figure out the pan direction
                PanStrength *= -1;

            }

            TempSoundPos.Volume = MathHelper.Clamp(Distance, 0f, 0.9f);
            TempSoundPos.Pan = MathHelper.Clamp(PanStrength, -0.95f, 0.95f);

            return TempSoundPos;
        }


        #endregion


        #region Step Sounds

        /// <summary>
        /// The order matches the WalkingType values, which the play calls cast to an index: sand,
        /// grass, metal, Mountain, Water.
        /// </summary>
        List<SoundEffect> StepSounds = new List<SoundEffect>();
        private enum WalkingType
        {
            sand,
            grass,
            metal,
            Mountain,
            Water
        }
        WalkingType ActiveWalk = WalkingType.sand;
        int NextStepCount = 0;

        private void LoadStepSounds(ContentManager Content)
        {
            StepSounds = new List<SoundEffect>();
            StepSounds.Add(Content.Load<SoundEffect>("Sounds/Sand Steps"));
            StepSounds.Add(Content.Load<SoundEffect>("Sounds/Forest Steps"));
            StepSounds.Add(Content.Load<SoundEffect>("Sounds/Metal FootSteps"));
            StepSounds.Add(Content.Load<SoundEffect>("Sounds/Rock Footstep"));
            StepSounds.Add(Content.Load<SoundEffect>("Sounds/Water Steps"));
        }

        float TempPosY;
        /// <summary>
        /// Plays one step sound on landing: metal on a platform, otherwise a sound chosen by height
        /// when on the ground. For example, Y = 10 is above 7.9 and plays grass, while Y = 2 plays
        /// water. A player neither on a platform nor on the ground gets no sound.
        /// </summary>
        public void HitPlatform(AvatarPlayer Play)
        {
            if (Active)
            {
                TempPosY = Play.DesiredPosition.Y;

                if (Play.OnPlatform)
                {
                    StepSounds[(int)WalkingType.metal].Play();
                }
                else if (Play.OnGround)
                {
                    if (TempPosY > 25f)
                    {
                        StepSounds[(int)WalkingType.Mountain].Play();
                    }
                    else if (TempPosY > 7.9f)
                    {
                        StepSounds[(int)WalkingType.grass].Play();
                    }
                    else if (TempPosY > 3.3f)
                    {
                        StepSounds[(int)WalkingType.sand].Play();
                    }
                    else
                    {
                        StepSounds[(int)WalkingType.Water].Play();  
                    }
                }
            }
        }

        /// <summary>
        /// Meant to be called once per frame for each walking player. The counter drops on each
        /// call while the player is not Standing, and a step plays when it goes below zero, so
        /// after a reset to 20 the next step comes on the 21st call. Standing resets the counter to
        /// 0, so the first moving call afterwards plays a step at once.
        /// </summary>
        public void UpdateWalking(AvatarPlayer Play)
        {
            if (Active)
            {
                if (Play.CurrentAnimation != AvatarPlayer.AimationState.Standing)
                {
                    NextStepCount--;
                    if (NextStepCount < 0) //finally add a step sound
                    {
                        // Animation states above RunBackward wait 38 calls between steps, the
                        // others 20.
                        if (Play.CurrentAnimation > AvatarPlayer.AimationState.RunBackward)
                        {

                            NextStepCount = 38;
                        } // dont et the step sound play back too quickly
                        else
                        {
                            NextStepCount = 20;
                        }
                        // Same surface choice as in HitPlatform.
                        TempPosY = Play.DesiredPosition.Y;

                        if (Play.OnPlatform)
                        {
                            StepSounds[(int)WalkingType.metal].Play();
                        }
                        else if (Play.OnGround)
                        {
                            if (TempPosY > 25f)
                            {
                                StepSounds[(int)WalkingType.Mountain].Play();
                            }
                            else if (TempPosY > 7.9f)
                            {
                                StepSounds[(int)WalkingType.grass].Play();
                            }
                            else if (TempPosY > 3.3f)
                            {
                                StepSounds[(int)WalkingType.sand].Play();
                            }
                            else
                            {
                                StepSounds[(int)WalkingType.Water].Play();
                            }
                        }
                    }
                }
                else
                {
                    NextStepCount = 0;
                }
            }
        }

        #endregion

    
        #region Dynamic Background Loops
        /// <summary>
        /// These values double as indexes into SoundLoops, whose load order is ocean, mountain top,
        /// forest.
        /// </summary>
        public enum SoundLoopType
        {
            Beach,
            Mountain,
            Forest
        }

        /// <summary>
        /// Countdown, so the position is checked about once every 31 calls.
        /// </summary>
        int CheckSoundCount = 0;
        /// <summary>
        /// Forest zone: within WoodsDistance of this point, measured in 3D including Y, and below
        /// MountainHeight.
        /// </summary>
        Vector3 WoodsCenter = new Vector3(132, 0, 132);
        float MountainHeight = 30;
        float WoodsDistance = 60;

        List<SoundEffectInstance> SoundLoops = new List<SoundEffectInstance>();
        /// <summary>
        /// ActiveLoop is the loop currently playing or fading in; NextInstanceToPlay is the loop
        /// that takes over when a fade-out ends.
        /// </summary>
        public SoundLoopType ActiveLoop;
        SoundLoopType NextInstanceToPlay;
        /// <summary>
        /// Fader phase: fading with InstanceChanged false fades the active loop out; fading with it
        /// true fades the active loop in.
        /// </summary>
        bool SoundLoopFading = false;
        bool InstanceChanged = false;

        /// <summary>
        /// On map 0, picks the ambient loop from the listener position: above MountainHeight means
        /// mountain, within WoodsDistance of WoodsCenter means forest, and anything else means
        /// beach. Each case only moves to a different loop, and no choice is made while a fade is
        /// running.
        /// </summary>
        public void UpdateSituational(ref Vector3 Pos)
        {
            if (Active)
            {
                CheckSoundCount--;
                if (CheckSoundCount < 0)
                {
                    CheckSoundCount = 30;

                    if (MainGame.ActiveMapNumber == 0)
                    {
                        if (!SoundLoopFading)
                        {
                            // The active loop is not playing at the start, nor after another map
                            // chose it, so it is faded in first.
                            if (SoundLoops[(int)ActiveLoop].State == SoundState.Stopped)
                            {
                                // If the switch below also calls FadeInstance in this pass, its
                                // target replaces this one, since both only set
                                // NextInstanceToPlay.
                                FadeInstance(ActiveLoop);
                            }
                            switch (ActiveLoop)
                            {
                                case SoundLoopType.Beach:
                                    if (Pos.Y > MountainHeight)
                                    {
                                        FadeInstance(SoundLoopType.Mountain);
                                    }
                                    else if (Vector3.Distance(Pos, WoodsCenter) < WoodsDistance)
                                    {
                                        FadeInstance(SoundLoopType.Forest);
                                    }
                                    break;
                                case SoundLoopType.Forest:
                                    if (Pos.Y > MountainHeight)
                                    {
                                        FadeInstance(SoundLoopType.Mountain);
                                    }
                                    else if (Vector3.Distance(Pos, WoodsCenter) > WoodsDistance)
                                    {
                                        FadeInstance(SoundLoopType.Beach);
                                    }
                                    break;
                                case SoundLoopType.Mountain:
                                    if (Pos.Y < MountainHeight)
                                    {
                                        if (Vector3.Distance(Pos, WoodsCenter) < WoodsDistance)
                                        {
                                            FadeInstance(SoundLoopType.Forest);
                                        }
                                        else
                                        {
                                            FadeInstance(SoundLoopType.Beach);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Other maps only select the mountain loop; nothing here starts it or
                        // fades it.
                        if (ActiveLoop != SoundLoopType.Mountain)
                        {
                            ActiveLoop = SoundLoopType.Mountain;
                        }
                    }
                }
            }
            else
            {
                // While inactive the current loop is silenced rather than stopped; the fader
                // raises it again once the manager is active.
                SoundLoops[(int)ActiveLoop].Volume = 0;
                SoundLoopFading = true;
                InstanceChanged = true;
            }
        }

        /// <summary>
        /// The load order fixes the SoundLoopType indexes; every loop repeats, so only the fader
        /// stops it.
        /// </summary>
        private void LoadLoops(ContentManager Content)
        {
            SoundLoops = new List<SoundEffectInstance>();
            SoundEffect loopSound = Content.Load<SoundEffect>("Sounds/Ocean Sound");
            SoundLoops.Add(loopSound.CreateInstance());

            loopSound = Content.Load<SoundEffect>("Sounds/Top of the Mountain");
            SoundLoops.Add(loopSound.CreateInstance());

            loopSound = Content.Load<SoundEffect>("Sounds/Forest Sound");
            SoundLoops.Add(loopSound.CreateInstance());

            for (int i = 0; i < SoundLoops.Count; i++)
            {
                SoundLoops[i].IsLooped = true;
            }
        }

        /// <summary>
        /// Only arms the fader; UpdateInstanceFader does the work across later Update calls.
        /// </summary>
        private void FadeInstance(SoundLoopType nextLoop)
        {
            NextInstanceToPlay = nextLoop;
            SoundLoopFading = true;
            InstanceChanged = false;
        }

        /// <summary>
        /// Two-phase fade driven from Update. The active loop drops by 0.025 per call; once it is
        /// under 0.1, it is stopped and the target loop is played and becomes active. That loop
        /// then rises by 0.025 per call until it is above 0.75, where fading ends. From full
        /// volume, the fade-out takes about 37 calls (1.0 - 37 × 0.025 = 0.075).
        /// </summary>
        private void UpdateInstanceFader()
        {
            if (SoundLoopFading)
            {
                if (!InstanceChanged)
                {
                    if (SoundLoops[(int)ActiveLoop].Volume > 0f)
                    {
                        SoundLoops[(int)ActiveLoop].Volume -= 0.025f;
                    }
                    if (SoundLoops[(int)ActiveLoop].Volume < 0.1f)
                    {
                        SoundLoops[(int)ActiveLoop].Stop();
                        ActiveLoop = NextInstanceToPlay;
                        // The new loop starts at whatever volume its instance last had, and the
                        // fade-in raises it from there.
                        SoundLoops[(int)ActiveLoop].Play();
                        InstanceChanged = true;
                    }
                }
                else
                {
                    if (SoundLoops[(int)ActiveLoop].Volume < 0.9f)
                    {
                        SoundLoops[(int)ActiveLoop].Volume += 0.025f;
                    }
                    if (SoundLoops[(int)ActiveLoop].Volume > 0.75f)
                    {
                        SoundLoopFading = false;
                    }
                }
            }
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Advances with wrap, from the last of the six tracks back to index 0, and switches at
        /// once without any fade.
        /// </summary>
        public void GoToNextSong()
        {
            if (RadioSongIndex < RadioSongs.Count - 1)
            {
                RadioSongIndex++;
            }
            else
            {
                RadioSongIndex = 0;
            }
            MediaPlayer.Stop();
            MediaPlayer.Play(RadioSongs[RadioSongIndex]);
        }
        /// <summary>
        /// Steps back with wrap, from index 0 to the last track, again switching at once.
        /// </summary>
        public void GoToLastSong()
        {
            if (RadioSongIndex > 0)
            {
                RadioSongIndex--;
            }
            else
            {
                RadioSongIndex = RadioSongs.Count - 1;
            }
            MediaPlayer.Stop();
            MediaPlayer.Play(RadioSongs[RadioSongIndex]);
        }


        //lets make radio music that has a fader between it

        #region Media Player fade Functions
        //so here we want to have an ability to 
        //fade the existing song volume down when a new song is going to start
        

        Song NextSongToPlay;//the next song to play
        bool MediaPlayerFading = false;//if we are going to start fading the ,edia player
        bool SongChanged = false;//if the song has changed
        /// <summary>
        /// Arms a radio crossfade to nextSong; UpdateMediaPlayer carries it out over later calls.
        /// </summary>
        private void FadeMediaPlayer(Song nextSong)
        {
            NextSongToPlay = nextSong;
            MediaPlayerFading = true;
            SongChanged = false;

        }
        
        
        /// <summary>
        /// Same two-phase pattern as the loop fader, but on MediaPlayer.Volume in steps of 0.0075.
        /// From 0.85 it takes about 113 calls to drop under 0.01, at which point the next song
        /// plays; the volume then rises until it is above 0.75.
        /// </summary>
        private void UpdateMediaPlayer()
        {
            if (MediaPlayerFading)
            {
                if (!SongChanged)//song has not changed
                {
                    
                    
                    MediaPlayer.Volume -= 0.0075f;

                    
                    if (MediaPlayer.Volume < 0.01f)
                    {
                        MediaPlayer.Stop();
                        MediaPlayer.Play(NextSongToPlay);
                        SongChanged = true;
                    }
                }
                else//we changed the song, so lets fade it back in
                {
                    MediaPlayer.Volume += 0.0075f;

                    if (MediaPlayer.Volume > 0.75f)
                    {
                        MediaPlayerFading = false;
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
