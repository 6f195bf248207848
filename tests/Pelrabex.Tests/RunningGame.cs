using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using PelrabexXna;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Xunit;

namespace Pelrabex.Tests
{
    /// <summary>
    /// The game itself, started once as Program.Main starts it, in a real window, for the tests
    /// that need its screens. Its graphics device belongs to its own thread, so a test's work on
    /// it is queued and done there, between the game's frames.
    /// </summary>
    [CollectionDefinition("RunningGame", DisableParallelization = true)]
    public class RunningGameTests
    {
    }

    /// <summary>
    /// All work on the game goes through On and Do, so it runs on the game's own thread.
    /// </summary>
    public static class RunningGame
    {
        static readonly ConcurrentQueue<Action> s_Work;
        static readonly PelrabexGame s_Game;
        /// <summary>
        /// Completed when the game's thread throws; every wait also watches it, so a crash fails at
        /// once rather than at a timeout.
        /// </summary>
        static readonly TaskCompletionSource<Exception> s_Crash;

        /// <summary>The screens the game has shown since it started, in order.</summary>
        public static readonly ConcurrentQueue<string> ScreensShown;

        class FrameWork : GameComponent
        {
            readonly ConcurrentQueue<Action> m_Work;
            readonly ConcurrentQueue<string> m_Shown;

            public FrameWork(Game game, ConcurrentQueue<Action> work, ConcurrentQueue<string> shown)
                : base(game)
            {
                m_Work = work;
                m_Shown = shown;
            }

            public override void Initialize()
            {
                // Records every screen switch from the first, which includes the title screen the
                // boot wait looks for.
                GameContext.GameScreenManager.OnScreenSwitched += (s, e) => m_Shown.Enqueue(e.ScreenName);
                base.Initialize();
            }

            public override void Update(GameTime gameTime)
            {
                Action next;
                // Drains the whole queue each frame, including work queued by the work itself.
                while (m_Work.TryDequeue(out next))
                    next();
            }
        }

        static RunningGame()
        {
            // The game's saved scores and settings go to a folder of the tests' own, not the player's.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelrabex-tests-" + Guid.NewGuid().ToString("N")));

            // The game's thread uses only these locals: RunningGame's statics wait for this constructor.
            var work = new ConcurrentQueue<Action>();
            var shown = new ConcurrentQueue<string>();
            var started = new TaskCompletionSource<PelrabexGame>();
            var crash = new TaskCompletionSource<Exception>();
            var thread = new Thread(() =>
            {
                try
                {
                    // Created on this thread so the graphics device belongs to it.
                    using (var game = new PelrabexGame())
                    {
                        game.Components.Add(new FrameWork(game, work, shown));
                        // Published before Run, because Run blocks until the game exits.
                        started.SetResult(game);
                        game.Run();
                    }
                }
                catch (Exception e)
                {
                    // TrySetException, since started already has its result if the game throws
                    // later, inside Run.
                    started.TrySetException(e);
                    crash.SetResult(e);
                }
            });
            // A background thread, so the test process can end while the game loop still runs.
            thread.IsBackground = true;
            thread.Start();
            s_Work = work;
            s_Crash = crash;
            ScreensShown = shown;
            // Blocks until the game object exists; if its constructor throws, that exception
            // surfaces here and the type initializer fails.
            s_Game = started.Task.GetAwaiter().GetResult();

            // Every test starts from a game that has booted to its title screen.
            var boot = Stopwatch.StartNew();
            // Boot may take up to 120 s, but a crash ends the wait early.
            while (!shown.Contains("TitleScreen") && !crash.Task.IsCompleted && boot.Elapsed.TotalSeconds < 120)
                Thread.Sleep(50);
        }

        /// <summary>Runs work on the game's thread at its next frame and waits for its result.</summary>
        public static T On<T>(Func<PelrabexGame, T> work)
        {
            var done = new TaskCompletionSource<T>();
            s_Work.Enqueue(() =>
            {
                try { done.SetResult(work(s_Game)); }
                catch (Exception e) { done.SetException(e); }
            });
            // Whichever finishes first: the work, a crash, or 60 s with no frame.
            Task first = Task.WhenAny(done.Task, s_Crash.Task, Task.Delay(TimeSpan.FromSeconds(60))).Result;
            if (first == s_Crash.Task)
                throw new Exception("The game stopped", s_Crash.Task.Result);
            if (first != done.Task)
                throw new TimeoutException("The game ran no frame for a minute.");
            // GetResult rethrows the work's own exception, not an AggregateException.
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Do(Action<PelrabexGame> work)
        {
            On(g => { work(g); return true; });
        }

        public static string CurrentScreen
        {
            get { return On(g => GameContext.GameScreenManager.CurrentScreen.ScreenName); }
        }

        /// <summary>Lets the game run, a frame at a time, until the condition holds; throws after the time limit.</summary>
        public static void RunUntil(Func<bool> condition, double seconds = 30)
        {
            var clock = Stopwatch.StartNew();
            // Each check is queued work, so the game runs a frame between checks; the limit is
            // only checked after a check fails.
            while (!On(g => condition()))
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException("The game did not get there in " + seconds + " s; it is on " + CurrentScreen);
            }
        }

        /// <summary>
        /// Brings the game back to its title screen for the next test, with the trial's five minutes
        /// counted from now (the game stays a trial; each test is shorter than that).
        /// </summary>
        public static void FromTitle()
        {
            Do(g =>
            {
                GameContext.CommandMgr.ExecuteCommand("ShowScreen", "TitleScreen");
                ((SelbeVan.Common.Timer)typeof(PelrabexGame).GetField("m_TrialTimer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(g)).RestartTimer();
            });
            RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "TitleScreen");
            // The title screen gets one more second of frames before a test begins.
            RunFor(1);
        }

        /// <summary>Lets the game run the given time of its own, a frame being a sixtieth of a second.</summary>
        public static void RunFor(double seconds)
        {
            // One queued no-op per frame: 1 s is 60 frames and 0.5 s is 30.
            for (int frame = 0; frame < seconds * 60; frame++)
                On(g => true);
        }
    }

    /// <summary>An input that reads as pressed at the next time the game samples it, and only then.</summary>
    public class PressedInput : ISwitchControlInput
    {
        /// <summary>
        /// Set until the game samples the input once.
        /// </summary>
        bool m_Pending;
        bool m_Sampled;
        public bool SampledValue { get { return m_Sampled; } }
        public TimeSpan SamplingPeriod { get; set; }
        public bool CheckInput(GameTime gameTime, params PlayerIndex[] indices)
        {
            // A single sample uses up the press; every later check returns false.
            m_Sampled = m_Pending;
            m_Pending = false;
            return m_Sampled;
        }
        public bool IsReady { get { return true; } }
        public PlayerIndex LastPlayerIndexInput { get { return PlayerIndex.One; } }
        public void ResetInput() { m_Sampled = false; }
        /// <summary>
        /// Returns this, so any copy the mapping takes reads and uses up the same press.
        /// </summary>
        public IControlInput CloneInput() { return this; }

        public static PressedInput Pressed()
        {
            return new PressedInput { m_Pending = true };
        }

        /// <summary>Presses the action on the mapping once, and lets the game take it in.</summary>
        public static void Press(InputMapping mapping, InputActions action)
        {
            PressedInput input = Pressed();
            // The input stays in the mapping after its one press and reads false from then on.
            RunningGame.Do(g => mapping.AddMapping(action, input));
            // Waits until the game has sampled the press, at most 5 s.
            RunningGame.RunUntil(() => !input.m_Pending, 5);
            // A further 18 frames for the game to act on the press.
            RunningGame.RunFor(0.3);
        }
    }
}
