/*
 * Drives the running game through recorded and scripted play and checks that a GameActionScript
 * keeps its actions, seed and starting level through a save and load. One test records a game from
 * the record menu and derives when each saved action comes due from the delays before it. It then
 * steps the loaded script with Play and compares the two, and finally plays the file back through
 * the menu. Other tests round-trip a hand-written file, replay a built script twice on a set
 * board, and run the attract-mode demo. Each test starts from the title screen through the
 * constructor, and the tests that leave a game return to the title at their end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PelrabexXna;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Xunit;

namespace Pelrabex.Tests
{
    /// <summary>
    /// Tests in the RunningGame collection share one running game, so xUnit runs them one after
    /// another rather than in parallel.
    /// </summary>
    [Collection("RunningGame")]
    public class ScriptTests
    {
        public ScriptTests()
        {
            // xUnit builds a new instance for each test, so every test begins at the title screen.
            RunningGame.FromTitle();
        }

        static void Press(InputActions action)
        {
            PressedInput.Press(InputManager.DefaultMapping, action);
        }

        static SinglePlayerGameScreen Screen
        {
            // This is read through RunningGame.On so that it runs on the game's thread; it is null
            // whenever the current screen is not a SinglePlayerGameScreen.
            get { return RunningGame.On(g => GameContext.GameScreenManager.CurrentScreen as SinglePlayerGameScreen); }
        }

        static int Seed(SinglePlayerGameScreen screen)
        {
            // The seed is a non-public instance field declared on PuzzleGameScreenBase, so it is
            // read by reflection; if the field is not found, GetField returns null and the call
            // throws.
            return (int)typeof(PuzzleGameScreenBase).GetField("m_RandomNumStreamSeed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
        }

        static SinglePlayerGameScreen WaitForGame<T>()
        {
            // The cast runs only after the is T check succeeds, so waiting on a ScriptedGameScreen
            // or a recorded screen also requires its engine to have reached InGame.
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen is T
                && ((SinglePlayerGameScreen)GameContext.GameScreenManager.CurrentScreen).GameEngine.CurrentGameState == GameState.InGame);
            return Screen;
        }

        /// <summary>Runs a script's clock in steps of 10 ms and notes when each action comes due.</summary>
        static List<string> Play(GameActionScript script, int steps)
        {
            var seen = new List<string>();
            script.GameScriptDone += (s, e) => seen.Add("done");
            var step = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(10));
            // The loop makes steps + 1 passes, covering 0 to steps × 10 ms; pass 0 only drains
            // actions due before any time has passed.
            for (int i = 0; i <= steps; i++)
            {
                if (i > 0)
                    script.UpdateGameActionScript(step);
                // Each action that falls due is logged as "Nms Action Param", for example "20ms
                // PrimaryAction ", and "done" is logged when GameScriptDone fires, so the list
                // also records where the finish falls relative to the actions.
                while (script.HasPendingAction)
                {
                    GameAction action = script.DequeueNextPendingAction();
                    seen.Add(i * 10 + "ms " + action.Action + " " + action.Param);
                }
            }
            return seen;
        }

        [Fact]
        public void ARecordedGameStartsAtTheChosenLevelAndItsSavedScriptLoadsAndPlaysBackWithTheSameActionsSeedAndLevel()
        {
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "TitleScreen", 60);
            // The old file is removed so that the load below can only read what this recording
            // writes.
            File.Delete("test.script");
            // Loading the menu creates its controls, including the level selector that the next
            // line sets.
            RunningGame.Do(g => UIControlLoader.GetControl("SetupRecordGameMenu", g.Content.Load<SpriteFont>("BigFont"), true));
            RunningGame.Do(g => ((ScrollBarMenuItem)UIControlLoader.GetControl("recordGameLevelSelector")).ScrollBar.CurrentValue = 2);
            RunningGame.Do(g => new MenuItem { Tag = "cmd:StartSinglePlayerGame(NormalRecorded)" }.SelectItem());
            SinglePlayerGameScreen screen = WaitForGame<SingleRecordedHumanPlayerGameScreen>();
            Assert.Equal(2, RunningGame.On(g => ((GameEngineBase)screen.GameEngine).StartingLevel));

            Press(InputActions.MoveSelectorRight);
            Press(InputActions.MoveSelectorDown);
            Press(InputActions.PrimaryAction);
            Press(InputActions.UseBomb);
            Press(InputActions.SetMarker);
            Press(InputActions.EndRecording);
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "TitleScreen", 5);

            XElement saved = XDocument.Load("test.script").Root;
            // Each input is saved after the delay that came before it: the two selector moves
            // become MoveSelector, SetMarker is saved as ShowInfoDialog, and EndRecording is saved
            // as EndScript.
            Assert.Equal(new[] { "Options", "TimeElapseDelay", "MoveSelector", "TimeElapseDelay", "MoveSelector", "TimeElapseDelay", "PrimaryAction",
                "TimeElapseDelay", "UseBomb", "TimeElapseDelay", "ShowInfoDialog", "TimeElapseDelay", "EndScript" },
                saved.Elements().Select(e => e.Name.LocalName));

            GameActionScript script = GameActionScript.LoadScriptFromFile("test.script");
            Assert.Equal(Seed(screen), script.RandomSeed);
            Assert.Equal(2, script.StartingLevel);

            // Each action comes due after the delays recorded before it, in order.
            var expected = new List<string>();
            long ticks = 0;
            // Skip(1) passes over the Options element, which holds the seed and starting level
            // rather than an action.
            foreach (XElement e in saved.Elements().Skip(1))
            {
                if (e.Name.LocalName == "TimeElapseDelay")
                    ticks += long.Parse(e.Attribute("param").Value);
                else
                    expected.Add((ticks + 99998) / 100000 * 10 + "ms " + e.Name.LocalName + " " + (string)e.Attribute("param"));
            }
            // Play logs "done" during the update and then dequeues EndScript in the same pass, so
            // "done" sits just before the last entry.
            expected.Insert(expected.Count - 1, "done");
            Assert.Equal(new[] { "MoveSelector 1, 0", "MoveSelector 0, 1", "PrimaryAction ", "UseBomb ", "ShowInfoDialog blankDlg", "EndScript " },
                expected.Where(a => a != "done").Select(a => a.Substring(a.IndexOf(' ') + 1)));
            // The step count covers the whole delay plus two spare steps, so the final actions and
            // the done event have time to come due.
            Assert.Equal(expected, Play(script, (int)(ticks / 100000) + 2));

            // The record menu's Play Back item plays the recorder's test.script.
            RunningGame.Do(g => ((DialogControl)UIControlLoader.GetControl("SetupRecordGameMenu")).MenuItems.Single(i => i.Text == "Play Back").SelectItem());
            SinglePlayerGameScreen played = WaitForGame<ScriptedGameScreen>();
            Assert.Equal(Seed(screen), Seed(played));
            Assert.Equal(2, RunningGame.On(g => ((GameEngineBase)played.GameEngine).StartingLevel));
            RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("ShowScreen", "TitleScreen"));
        }

        [Fact]
        public void AScriptSavedRightAfterItLoadsKeepsTheActionsItStartsWith()
        {
            // Here MoveSelector comes before any delay, which is the case under test.
            File.WriteAllText("leading.script", "<script><Options seed=\"7\" startingLevel=\"1\"/><MoveSelector param=\"1, 0\"/>"
                + "<TimeElapseDelay param=\"3000000\"/><PrimaryAction/><EndScript/></script>");
            GameActionScript.LoadScriptFromFile("leading.script").SaveScriptToFile("leading.script");
            Assert.Equal(new[] { "Options", "MoveSelector", "TimeElapseDelay", "PrimaryAction", "EndScript" },
                XDocument.Load("leading.script").Root.Elements().Select(e => e.Name.LocalName));
        }

        [Fact]
        public void AScriptedGamePlaysItsMovesThroughTheEngineWithItsSeedAndLevelAndReturnsToTheTitle()
        {
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "TitleScreen", 60);
            // Delays are in the same 100 ns ticks, so 10000000 is one second and 3000000 is 0.3
            // seconds.
            var script = new GameActionScript { RandomSeed = 4242, StartingLevel = 2 };
            foreach (var a in new[] { "TimeElapseDelay 10000000", "MoveSelector 1, 0", "TimeElapseDelay 3000000", "MoveSelector 0, 1",
                "TimeElapseDelay 3000000", "PrimaryAction", "TimeElapseDelay 5000000", "EndScript" })
            {
                // Splitting at the first space only keeps a two-part param such as "1, 0" whole;
                // Enum.Parse throws on an unknown action name.
                string[] parts = a.Split(new[] { ' ' }, 2);
                script.AddGameAction(new GameAction((ActionType)Enum.Parse(typeof(ActionType), parts[0]), parts.Length > 1 ? parts[1] : string.Empty));
            }
            script.SaveScriptToFile("played.script");

            // Playing the same file twice checks that a replay starts fresh and is repeatable.
            for (int run = 0; run < 2; run++)
            {
                RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("ShowScriptedGame", "played.script"));
                SinglePlayerGameScreen screen = WaitForGame<ScriptedGameScreen>();
                Player player = RunningGame.On(g => screen.GameEngine.Players.First());
                // The board is set once the game is running but before the first action falls due
                // at one second.
                RunningGame.Do(g => Games.SetBoard(player,
                    ".. .. .. .. .. .. .. ..",
                    ".. B. G. .. .. .. .. ..",
                    ".. R. Y. .. .. .. .. .."));
                Assert.Equal(4242, Seed(screen));
                Assert.Equal(2, RunningGame.On(g => ((GameEngineBase)screen.GameEngine).StartingLevel));

                RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "TitleScreen", 20);
                // Turned clockwise at (1, 1), where the two moves took the selector.
                Assert.Equal("R B Y G", RunningGame.On(g => string.Join(" ",
                    new[] { player.GameBoard[1, 1], player.GameBoard[2, 1], player.GameBoard[1, 2], player.GameBoard[2, 2] }
                    .Select(p => p.PieceName.Substring(0, 1)))));
                // Once the scripted game has ended, its game screen is no longer registered with
                // the screen manager.
                Assert.Null(RunningGame.On(g => GameContext.GameScreenManager.GetScreen("SinglePlayerGameScreen")));
            }
        }

        [Fact]
        public void TheAttractModeDemoPlaysAShippedScriptThatScoresAndEndsOnTopScores()
        {
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "TitleScreen", 60);
            // The file names come from the config's AttractModeDemoScripts resource and are read
            // relative to the working directory.
            string[] names = RunningGame.On(g => GameContext.Config.GetResource("AttractModeDemoScripts").Elements("script")
                .Select(e => e.Attribute("name").Value).ToArray());
            Assert.Contains("demo1.script", names);
            foreach (string name in names)
                Assert.DoesNotContain("ShowInfoDialog", File.ReadAllText(name)); // nobody is there to close a dialog

            RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("ShowAttractModeGame", new string[0]));
            SinglePlayerGameScreen screen = WaitForGame<ScriptedGameScreen>();
            Player player = RunningGame.On(g => screen.GameEngine.Players.First());
            RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen.ScreenName == "TopScoresScreen", 90);
            // Reaching TopScoresScreen with points above zero shows that the demo's moves scored.
            Assert.True(RunningGame.On(g => player.PointTotal) > 0);
            RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("ShowScreen", "TitleScreen"));
        }
    }
}
