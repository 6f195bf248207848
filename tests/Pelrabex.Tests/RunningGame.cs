using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using PelrabexXna;
using SelbeVan.Xna;

namespace Pelrabex.Tests
{
    /// <summary>
    /// The game itself, started once as Program.Main starts it, in a real window, for the tests
    /// that need its screens. Its graphics device belongs to its own thread, so a test's work on
    /// it is queued and done there, between the game's frames.
    /// </summary>
    public static class RunningGame
    {
        static readonly ConcurrentQueue<Action> s_Work;
        static readonly List<string> s_Shown;
        static readonly PelrabexGame s_Game;

        class FrameWork : GameComponent
        {
            readonly ConcurrentQueue<Action> m_Work;
            readonly List<string> m_Shown;

            public FrameWork(Game game, ConcurrentQueue<Action> work, List<string> shown)
                : base(game)
            {
                m_Work = work;
                m_Shown = shown;
            }

            public override void Initialize()
            {
                GameContext.GameScreenManager.OnScreenSwitched += (s, e) => m_Shown.Add(e.ScreenName);
                base.Initialize();
            }

            public override void Update(GameTime gameTime)
            {
                Action next;
                while (m_Work.TryDequeue(out next))
                    next();
            }
        }

        static RunningGame()
        {
            // The game's thread uses only these locals: RunningGame's statics wait for this constructor.
            var work = new ConcurrentQueue<Action>();
            var shown = new List<string>();
            var started = new TaskCompletionSource<PelrabexGame>();
            var thread = new Thread(() =>
            {
                try
                {
                    using (var game = new PelrabexGame())
                    {
                        game.Components.Add(new FrameWork(game, work, shown));
                        started.SetResult(game);
                        game.Run();
                    }
                }
                catch (Exception e)
                {
                    started.TrySetException(e);
                }
            });
            thread.IsBackground = true;
            thread.Start();
            s_Work = work;
            s_Shown = shown;
            s_Game = started.Task.GetAwaiter().GetResult();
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
            if (Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(60))).Result != done.Task)
                throw new TimeoutException("The game ran no frame for a minute.");
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Do(Action<PelrabexGame> work)
        {
            On(g => { work(g); return true; });
        }

        /// <summary>The names of the screens the game has switched to, in order; read it on the game's thread.</summary>
        public static List<string> ScreensShown
        {
            get { return s_Shown; }
        }

        public static string CurrentScreen
        {
            get { return On(g => GameContext.GameScreenManager.CurrentScreen.ScreenName); }
        }

        /// <summary>Lets the game run, a frame at a time, until the condition holds; throws after the time limit.</summary>
        public static void RunUntil(Func<bool> condition, double seconds = 30)
        {
            var clock = Stopwatch.StartNew();
            while (!On(g => condition()))
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException("The game did not get there in " + seconds + " s; it is on " + CurrentScreen);
            }
        }

        public static void RunFor(double seconds)
        {
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
        }
    }
}
