using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Avatar_Jetpack;
using Avatar_Jetpack.GameScreens.MenuScreens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Avatar_Jetpack.Tests
{
    /// <summary>
    /// Puts every test that runs the game in one collection, so they share one GameHost.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameHost>
    {
    }

    /// <summary>
    /// Runs the one Game1 of the process on its own thread, frame by frame, and feeds it
    /// keyboard keys (MonoGame's key list) and player one's gamepad (an SDL virtual joystick).
    /// </summary>
    public class GameHost : IDisposable
    {
        #region Fields

        /// <summary>
        /// The game; its static state (Game1.GameScreenStack, ...) is read directly by tests.
        /// </summary>
        public Game1 Game;

        static readonly Assembly MonoGame = typeof(Game).Assembly;
        static readonly BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        static readonly Buttons[] PadButtons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        object platform;
        MethodInfo pumpEvents;
        MethodInfo runQueuedActions;
        List<Keys> keys;
        IntPtr joystick;

        #endregion

        #region SDL

        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort Version, Type, NAxes, NButtons, NHats, VendorId, ProductId, Padding;
            public uint ButtonMask, AxisMask;
            public IntPtr Name, UserData, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        [DllImport("SDL2")] static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport("SDL2")] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("SDL2")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("SDL2")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport("SDL2")] static extern IntPtr SDL_GetError();

        static GameHost()
        {
            // The same libSDL2 handle MonoGame loaded (Sdl.NativeLibrary).
            IntPtr sdl = (IntPtr)MonoGame.GetType("Sdl").GetField("NativeLibrary", Any).GetValue(null);
            NativeLibrary.SetDllImportResolver(typeof(GameHost).Assembly, (name, assembly, path) => name == "SDL2" ? sdl : IntPtr.Zero);
        }

        #endregion

        /// <summary>
        /// Starts the game thread, creates Game1 on it and plugs in the virtual gamepad.
        /// </summary>
        public GameHost()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.Start();
            Invoke(() =>
            {
                Game = new Game1();
                Game.IsFixedTimeStep = false;
                Game.InactiveSleepTime = TimeSpan.Zero;
                platform = typeof(Game).GetField("Platform", Any).GetValue(Game);
                pumpEvents = platform.GetType().GetMethod("SdlRunLoop", Any);
                runQueuedActions = MonoGame.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", Any);
                keys = (List<Keys>)typeof(Keyboard).GetField("_keys", Any).GetValue(null);

                // A game controller with the 15 SDL buttons and 6 axes, in SDL's own order, so
                // SDL maps it as a controller; MonoGame opens it on the JOYDEVICEADDED event.
                VirtualJoystickDesc desc = new VirtualJoystickDesc
                {
                    Version = 1, Type = 1, NAxes = 6, NButtons = 15,
                    ButtonMask = (1u << 15) - 1, AxisMask = (1u << 6) - 1
                };
                int device = SDL_JoystickAttachVirtualEx(ref desc);
                joystick = device < 0 ? IntPtr.Zero : SDL_JoystickOpen(device);
                if (joystick == IntPtr.Zero)
                {
                    throw new InvalidOperationException("SDL virtual joystick: " + Marshal.PtrToStringUTF8(SDL_GetError()));
                }
                SetPad(0, Vector2.Zero, Vector2.Zero, 0, 0);
            });
        }

        /// <summary>
        /// Runs action on the game thread and waits for it; its exception is rethrown here.
        /// </summary>
        public void Invoke(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Runs n frames: SDL events (which also update the joystick), one Update and Draw,
        /// then the work other threads queued for the UI thread (the loader's textures).
        /// </summary>
        public void Frame(int n = 1)
        {
            WaitFor(() => false, n);
        }

        /// <summary>
        /// Runs frames until condition (checked before each frame, on the game thread) is true.
        /// </summary>
        public bool WaitFor(Func<bool> condition, int maxFrames)
        {
            bool met = false;
            Invoke(() =>
            {
                for (int i = 0; i < maxFrames && !(met = condition()); i++)
                {
                    pumpEvents.Invoke(platform, null);
                    Game.RunOneFrame();
                    runQueuedActions.Invoke(null, null);
                }
                met = met || condition();
            });
            return met;
        }

        /// <summary>
        /// Holds exactly these keys from the next frame on (none releases all).
        /// </summary>
        public void Keys(params Keys[] down)
        {
            Invoke(() =>
            {
                keys.Clear();
                keys.AddRange(down);
            });
        }

        /// <summary>
        /// Holds player one's gamepad in this state from the next frame on: buttons (flags),
        /// sticks (-1..1, up positive) and triggers (0..1; Buttons.LeftTrigger/RightTrigger pull them fully).
        /// </summary>
        public void Pad(Buttons buttons = 0, Vector2 leftStick = default, Vector2 rightStick = default, float leftTrigger = 0, float rightTrigger = 0)
        {
            Invoke(() => SetPad(buttons, leftStick, rightStick,
                (buttons & Buttons.LeftTrigger) != 0 ? 1 : leftTrigger,
                (buttons & Buttons.RightTrigger) != 0 ? 1 : rightTrigger));
        }

        void SetPad(Buttons buttons, Vector2 leftStick, Vector2 rightStick, float leftTrigger, float rightTrigger)
        {
            for (int i = 0; i < PadButtons.Length; i++)
            {
                SDL_JoystickSetVirtualButton(joystick, i, (byte)((buttons & PadButtons[i]) != 0 ? 1 : 0));
            }
            float[] axes = { leftStick.X, -leftStick.Y, rightStick.X, -rightStick.Y, leftTrigger * 2 - 1, rightTrigger * 2 - 1 };
            for (int i = 0; i < axes.Length; i++)
            {
                float value = MathHelper.Clamp(axes[i], -1, 1);
                SDL_JoystickSetVirtualAxis(joystick, i, (short)(value < 0 ? value * 32768 : value * 32767));
            }
        }

        /// <summary>
        /// Presses and releases a button of player one's pad, a frame each.
        /// </summary>
        public void Press(Buttons button)
        {
            Pad(button);
            Frame();
            Pad();
            Frame();
        }

        /// <summary>
        /// Moves the main menu's selection down to entry with the pad and chooses it with A.
        /// </summary>
        public void Choose(MenuScreenOptionManger.GenericOptions entry)
        {
            Assert.IsType<MainMenuScreen>(MenuScreen.MenuScreenStack.Peek());
            Select((MenuScreenOptionManger)typeof(MainMenuScreen).GetField("MenuOptions", Any).GetValue(MenuScreen.MMScreen), entry);
            Press(Buttons.A);
        }

        /// <summary>
        /// Moves a menu's selection down to entry with the pad's d-pad.
        /// </summary>
        public void Select(MenuScreenOptionManger options, MenuScreenOptionManger.GenericOptions entry)
        {
            for (int i = 0; i < 7 && options.OptionSelected() != entry; i++)
            {
                Press(Buttons.DPadDown);
            }
            Assert.Equal(entry, options.OptionSelected());
        }

        /// <summary>
        /// Brings the game to the main menu the way a player does: the intro screen waits for
        /// loading and its ninth line, then Enter fades into the menu.
        /// </summary>
        public void ToMainMenu()
        {
            if (Game1.GameScreenStack.Count > 0 && Game1.GameScreenStack.Peek() == Game1.MainMenuScreen)
            {
                return;
            }
            Assert.True(WaitFor(() => Game1.EverythingLoaded, 3000), "loading did not finish");
            Frame(1500);
            EnterFromIntro();
        }

        /// <summary>
        /// Presses Enter on the intro screen (once it takes input) and waits for the main menu.
        /// </summary>
        public void EnterFromIntro()
        {
            Keys(Microsoft.Xna.Framework.Input.Keys.Enter);
            Frame();
            Keys();
            Assert.True(WaitFor(() => Game1.GameScreenStack.Peek() == Game1.MainMenuScreen, 600), "Enter did not reach the main menu");
        }

        /// <summary>
        /// Brings the game to the main menu, then back to the intro screen with keyboard B.
        /// </summary>
        public void ToIntro()
        {
            ToMainMenu();
            Keys(Microsoft.Xna.Framework.Input.Keys.B);
            Frame();
            Keys();
            Assert.True(WaitFor(() => Game1.GameScreenStack.Peek() == Game1.Introscreen, 100), "B did not leave the main menu");
        }

        /// <summary>
        /// Leaves the game thread; the process ends with the test run.
        /// </summary>
        public void Dispose()
        {
            work.CompleteAdding();
        }
    }
}
