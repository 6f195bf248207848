/*
 * Exercises controller handling on the running game. A required but missing gamepad pauses a
 * single player game on a plug-in dialog, whose item resumes it. Players without a mapping fall
 * back to the first two controllers. The constructor returns to the title before each test, and
 * the RequireJoystick setting is put back to false even when the test fails.
 */
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Pelrabex;
using PelrabexXna;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;
using Xunit;

namespace Pelrabex.Tests
{
    [Collection("RunningGame")]
    public class ControllerTests
    {
        public ControllerTests()
        {
            RunningGame.FromTitle();
        }

        [Fact]
        public void WhenAGamepadIsRequiredAGameWithoutOnePausesOnThePlugInDialogAndItsItemResumes()
        {
            // This element of the running game's config is changed in place and restored in
            // finally.
            XElement required = RunningGame.On(g => GameContext.Config.GetResource("RequireJoystick"));
            try
            {
                RunningGame.Do(g => required.SetAttributeValue("value", "true"));
                RunningGame.Do(g => GameContext.CommandMgr.ExecuteCommand("StartSinglePlayerGame", "Normal"));
                // Waits for the screen switch before the current screen is cast to
                // SinglePlayerGameScreen.
                RunningGame.RunUntil(() => GameContext.GameScreenManager.CurrentScreen is SinglePlayerGameScreen);
                var screen = RunningGame.On(g => (SinglePlayerGameScreen)GameContext.GameScreenManager.CurrentScreen);

                // this machine has no gamepad: after the countdown the game waits on the dialog
                RunningGame.RunUntil(() => Playing.Field<bool>(screen, "m_JoystickDisconnected"), 10);
                // Runs one more second before checking that the state is Paused.
                RunningGame.RunFor(1);
                Assert.Equal(GameState.Paused, RunningGame.On(g => screen.GameEngine.CurrentGameState));
                // The dialog shown must be the same instance that the loader holds under this
                // name.
                Assert.Same(RunningGame.On(g => UIControlLoader.GetControl("PlayerOnePlugInJoystickDialog")),
                    Playing.Field<DialogControl>(screen, "m_JoystickDisconnectedMenu"));

                // choosing the item resumes the game (the gamepad now counts as plugged in: with none, the next check would pause it again)
                RunningGame.Do(g => typeof(PuzzleGameScreenBase).GetField("m_JoyStickRequired", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, false));
                // A pressed primary action in the menu mapping selects the dialog's item.
                RunningGame.Do(g => InputManager.MenuMapping.AddMapping(InputActions.PrimaryAction, PressedInput.Pressed()));
                // Waits, with a limit of 5, for the game to be back in play.
                RunningGame.RunUntil(() => screen.GameEngine.CurrentGameState == GameState.InGame, 5);
            }
            finally
            {
                RunningGame.Do(g => required.SetAttributeValue("value", "false"));
            }
        }

        [Fact]
        public void WithNoControllerMappedThePlayersReadTwoControllers()
        {
            Assert.Equal(new[] { PlayerIndex.One, PlayerIndex.Two }, RunningGame.On(g =>
            {
                InputManager.DeterminePlayerIndexMapping(0); // no gamepad here: neither player keeps a mapping
                InputManager.DeterminePlayerIndexMapping(1);
                return new[] { InputManager.PlayerOne, InputManager.PlayerTwo };
            }));
        }
    }
}
