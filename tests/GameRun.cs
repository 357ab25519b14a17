using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MonkeyAirBoard_Particles
{
    /// <summary>
    /// Runs Game1 as Program does, with a script component that acts between frames and reads
    /// the game's private parts. A script yields the number of frames to wait, or a nested script.
    /// </summary>
    sealed class GameRun : GameComponent
    {
        public const int MaxFrames = 20000;
        public readonly Game1 Game1;
        readonly Stack<IEnumerator<object>> Script = new Stack<IEnumerator<object>>();
        int Wait;
        int Frames;

        GameRun(Game1 Game, Func<GameRun, IEnumerable<object>> Script) : base(Game)
        {
            Game1 = Game;
            this.Script.Push(Script(this).GetEnumerator());
        }

        /// <summary>
        /// Every game of the test run is played on this one thread, where SDL and OpenGL were
        /// first started.
        /// </summary>
        static readonly BlockingCollection<Action> GameThread = new BlockingCollection<Action>();
        /// <summary>
        /// Games are never disposed (the next one's audio would fail to open), and are kept here
        /// so that no finalizer releases their windows from another thread.
        /// </summary>
        static readonly List<Game1> Played = new List<Game1>();

        static GameRun()
        {
            new Thread(() => { foreach (var Job in GameThread.GetConsumingEnumerable()) Job(); }) { IsBackground = true }.Start();
        }

        public static GameRun Play(Func<GameRun, IEnumerable<object>> Script)
        {
            var Done = new TaskCompletionSource<GameRun>();
            GameThread.Add(() =>
            {
                try { Done.SetResult(PlayHere(Script)); }
                catch (Exception Error) { Done.SetException(Error); }
            });
            return Done.Task.GetAwaiter().GetResult();
        }

        static GameRun PlayHere(Func<GameRun, IEnumerable<object>> Script)
        {
            var Game = new Game1();
            Played.Add(Game);
            Game.IsFixedTimeStep = false;
            var Run = new GameRun(Game, Script);
            Game.Components.Add(Run);
            try
            {
                Game.Run();
            }
            finally
            {
                Sdl.DetachAll();
            }
            Assert.True(Run.Frames < MaxFrames, "the script did not end");
            return Run;
        }

        public override void Update(GameTime gameTime)
        {
            if (++Frames >= MaxFrames)
            {
                Game.Exit();
            }
            else if (Wait > 0)
            {
                Wait--;
            }
            else
            {
                while (Script.Count > 0 && Wait == 0)
                {
                    if (!Script.Peek().MoveNext())
                        Script.Pop();
                    else if (Script.Peek().Current is int Frames)
                        Wait = Frames;
                    else
                        Script.Push(((IEnumerable<object>)Script.Peek().Current).GetEnumerator());
                }
                if (Script.Count == 0)
                    Game.Exit();
                Wait--;
            }
        }

        public T Get<T>(string Name) => (T)typeof(Game1).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game1);
        public GameMannager Control => Get<GameMannager>("GameControl");
        public Reality Reality => Get<Reality>("CurrentReality");
        public LeftPlayer Left => Get<LeftPlayer>("LeftMonkey");
        public RightPlayer Right => Get<RightPlayer>("RightMonkey");
        public BouncingBall Ball => Get<BouncingBall>("TheBall");

        /// <summary>Waits until the condition holds, at most Frames updates.</summary>
        public IEnumerable<object> Until(Func<bool> Condition, int Frames = 1000)
        {
            for (int i = 0; !Condition(); i++)
            {
                Assert.True(i < Frames, "condition not reached");
                yield return 1;
            }
        }

        /// <summary>Holds a pad button or a key for a few frames, then releases it.</summary>
        public IEnumerable<object> Press(Action<bool> Input)
        {
            Input(true);
            yield return 3;
            Input(false);
            yield return 3;
        }

        public IEnumerable<object> Key(int Sym) => Press(Down => Sdl.Key(Sym, Down));
        public IEnumerable<object> Button(Pad Pad, int Button) => Press(Down => Pad.Button(Button, Down));

        /// <summary>Waits out the logo screen.</summary>
        public IEnumerable<object> ToMainMenu() => Until(() => Control.CurrentMenu == 2, 400);

        /// <summary>
        /// Claims the main player with the pad and starts a one-player match on the chosen side
        /// (side selection option 1 left, 2 right).
        /// </summary>
        public IEnumerable<object> OnePlayerMatch(Pad Pad, int Side)
        {
            yield return ToMainMenu();
            yield return Button(Pad, Pad.A);
            yield return Button(Pad, Pad.A);
            if (Side == 2)
                yield return Button(Pad, Pad.DPadDown);
            yield return Button(Pad, Pad.A);
            yield return Button(Pad, Pad.A);
            Assert.True(Control.GameMode);
        }
    }

    /// <summary>
    /// SDL's virtual joystick and key events, in the libSDL2 that MonoGame loaded.
    /// </summary>
    static class Sdl
    {
        static readonly List<IntPtr> Attached = new List<IntPtr>();

        static Sdl()
        {
            NativeLibrary.SetDllImportResolver(typeof(Sdl).Assembly, (Name, Assembly, Path) =>
                NativeLibrary.Load(File.ReadLines("/proc/self/maps").Select(l => l.Split(' ').Last()).First(l => l.Contains("libSDL2"))));
        }

        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort Version, Type, Axes, Buttons, Hats, Vendor, Product, Padding;
            public uint ButtonMask, AxisMask;
            public IntPtr Name, UserData, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLed, SendEffect;
        }

        delegate int RumbleCallback(IntPtr UserData, ushort Low, ushort High);
        /// <summary>The motor speeds each pad was last set to, by the pad's number.</summary>
        public static readonly List<ushort> Rumbles = new List<ushort>();
        static readonly RumbleCallback OnRumble = (UserData, Low, High) => { Rumbles[(int)UserData] = Math.Max(Low, High); return 0; };

        [DllImport("SDL2")] static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport("SDL2")] static extern int SDL_JoystickDetachVirtual(int device_index);
        [DllImport("SDL2")] static extern int SDL_NumJoysticks();
        [DllImport("SDL2")] static extern IntPtr SDL_JoystickOpen(int device_index);
        [DllImport("SDL2")] static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport("SDL2")] public static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("SDL2")] public static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport("SDL2")] static extern int SDL_PushEvent(byte[] sdl_event);

        /// <summary>A game controller with 6 axes and 15 buttons, whose rumble Rumble reads.</summary>
        public static IntPtr Attach(out int Number)
        {
            Number = Rumbles.Count;
            Rumbles.Add(0);
            var Desc = new VirtualJoystickDesc { Version = 1, Type = 1, Axes = 6, Buttons = 15, UserData = (IntPtr)Number,
                Rumble = Marshal.GetFunctionPointerForDelegate(OnRumble) };
            IntPtr Joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref Desc));
            Attached.Add(Joystick);
            return Joystick;
        }

        public static void Detach(IntPtr Joystick)
        {
            SDL_JoystickClose(Joystick);
            Attached.Remove(Joystick);
            SDL_JoystickDetachVirtual(SDL_NumJoysticks() - 1);
        }

        public static void DetachAll()
        {
            while (Attached.Count > 0) Detach(Attached[^1]);
        }

        public const int Up = 0x40000052, Down = 0x40000051, Left = 0x40000050, Enter = 13, Escape = 27;

        public static void Key(int Sym, bool Down)
        {
            var Event = new byte[56];
            BitConverter.TryWriteBytes(Event.AsSpan(0), Down ? 0x300 : 0x301);
            Event[12] = (byte)(Down ? 1 : 0);
            BitConverter.TryWriteBytes(Event.AsSpan(20), Sym);
            SDL_PushEvent(Event);
        }
    }

    /// <summary>A virtual gamepad; button and axis numbers as SDL names them.</summary>
    sealed class Pad
    {
        public const int A = 0, B = 1, Start = 6, DPadUp = 11, DPadDown = 12;
        public const int LeftY = 1, RightX = 2, RightY = 3, RightTrigger = 5;
        public readonly IntPtr Joystick;
        readonly int Number;

        public Pad() => Joystick = Sdl.Attach(out Number);

        /// <summary>The speed the game last set the pad's motors to.</summary>
        public ushort Rumble => Sdl.Rumbles[Number];

        public void Button(int Button, bool Down) => Sdl.SDL_JoystickSetVirtualButton(Joystick, Button, (byte)(Down ? 1 : 0));
        public void Axis(int Axis, short Value) => Sdl.SDL_JoystickSetVirtualAxis(Joystick, Axis, Value);
        public void Detach() => Sdl.Detach(Joystick);
    }
}
