/*
 * Records a human player's actions into a GameActionScript that stores the starting level and
 * random seed. Each action hook first writes a TimeElapseDelay entry holding the game time since
 * the last recorded action, in ticks, then the action itself. Input is handled only on polls
 * spaced more than 50 ms apart. The marker input records a ShowInfoDialog action. The
 * end-recording input writes EndScript, saves the script to test.script and switches to the title
 * screen.
 */
using System;

using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Microsoft.Xna.Framework;

namespace PelrabexXna
{
    public class RecordingHumanPlayer : HumanPlayerControl
    {
        private GameActionScript m_ActionScript;

        /// <summary>
        /// Game time since the last recorded action, cleared each time AddDelayAction writes a
        /// delay.
        /// </summary>
        private TimeSpan m_TimeSinceLastAction;
        /// <summary>
        /// Accumulates time between input polls.
        /// </summary>
        private TimeSpan m_Delay;

        public RecordingHumanPlayer(int startingLevel, int randomSeed)
        {
            m_ActionScript = new GameActionScript();
            m_ActionScript.StartingLevel = startingLevel;
            m_ActionScript.RandomSeed = randomSeed;
        }

        protected override void OnUpdatePlayerActions(PlayerIndex index, GameTime gameTime)
        {
            m_TimeSinceLastAction += gameTime.ElapsedGameTime;
            m_Delay += gameTime.ElapsedGameTime;

            // Input is polled only once more than 50 ms has built up, and the counter then resets
            // to zero, discarding the excess. At 16 ms frames that is every fourth frame (64 ms).
            if (m_Delay > TimeSpan.FromMilliseconds(50))
            {
                m_Delay = TimeSpan.Zero;

                bool addHint = InputMap.IsSwitchInputActive(InputActions.SetMarker);
                if (addHint)
                {
                    AddDelayAction();
                    m_ActionScript.AddGameAction(new GameAction(ActionType.ShowInfoDialog, "blankDlg"));
                }

                bool endGameButton = InputMap.IsSwitchInputActive(InputActions.EndRecording);
                if (endGameButton)
                {
                    AddDelayAction();
                    m_ActionScript.AddGameAction(new GameAction(ActionType.EndScript, String.Empty));

                    // This save writes the actions collected so far, including the closing
                    // EndScript entry.
                    m_ActionScript.SaveScriptToFile("test.script");

                    GameContext.CommandMgr.ExecuteCommand("ShowScreen", "TitleScreen");
                }
                
                // The base call is inside the throttle, so HandleInput, and every action hook it
                // triggers, runs only on these polls.
                base.OnUpdatePlayerActions(index, gameTime);
            }
        }

        protected override void OnMoveSelector(int x, int y)
        {
            AddDelayAction();
            // The move amounts are stored as text in the form "x, y".
            m_ActionScript.AddGameAction(new GameAction(ActionType.MoveSelector, String.Format("{0}, {1}", x, y)));
        }

        protected override void OnPrimaryAction()
        {
            AddDelayAction();
            m_ActionScript.AddGameAction(new GameAction(ActionType.PrimaryAction, String.Empty));
        }

        protected override void OnSecondaryAction()
        {
            AddDelayAction();
            m_ActionScript.AddGameAction(new GameAction(ActionType.SecondaryAction, String.Empty));
        }

        protected override void OnToggleDelaySolving()
        {
            AddDelayAction();
            m_ActionScript.AddGameAction(new GameAction(ActionType.ToggleDelaySolving, String.Empty));
        }

        protected override void OnUseBomb()
        {
            AddDelayAction();
            m_ActionScript.AddGameAction(new GameAction(ActionType.UseBomb, String.Empty));
        }

        protected override void OnUseAirstrike()
        {
            AddDelayAction();
            m_ActionScript.AddGameAction(new GameAction(ActionType.UseAirstrike, String.Empty));
        }

        protected override void OnUseTimeStop()
        {
            AddDelayAction();
            m_ActionScript.AddGameAction(new GameAction(ActionType.UseTimeStop, String.Empty));
        }

        /// <summary>
        /// A delay is written only when time has passed since the last action. Two actions in the
        /// same poll therefore share one delay entry, for example delay, UseBomb, UseAirstrike.
        /// </summary>
        private void AddDelayAction()
        {
            if (m_TimeSinceLastAction > TimeSpan.Zero)
            {
                // The elapsed time is stored as the tick count in text form.
                m_ActionScript.AddGameAction(new GameAction(ActionType.TimeElapseDelay, m_TimeSinceLastAction.Ticks.ToString()));
                m_TimeSinceLastAction = TimeSpan.Zero;
            }
        }
    }
}
