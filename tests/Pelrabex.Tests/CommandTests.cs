/*
 * Checks three things: a menu item's "cmd:" tag runs the named registered command with its
 * comma-split parameters, the game's own commands are registered, and malformed or unknown tags
 * throw.
 */
using System;
using System.Collections.Generic;
using SelbeVan.Xna;
using Xunit;

namespace Pelrabex.Tests
{
    [Collection("RunningGame")]
    public class CommandTests
    {
        // The commands are those the running game and its GameContext register.
        static void Select(string tag)
        {
            RunningGame.Do(g => new MenuItem { Tag = tag }.SelectItem());
        }

        [Fact]
        public void AMenuTagRunsItsRegisteredCommandWithItsParameters()
        {
            var seen = new List<List<string>>();
            // The handler records each call's Params list, in call order.
            RunningGame.Do(g => GameContext.CommandMgr.RegisterCommand("TestStartGame", (s, e) => seen.Add(e.Params)));

            Select("cmd:TestStartGame(Normal,2)");
            Select("cmd:TestStartGame()");

            Assert.Equal(new[] { "Normal", "2" }, seen[0]);
            // Empty parentheses give one empty-string parameter, not an empty list.
            Assert.Equal(new[] { "" }, seen[1]);
            foreach (string name in new[] { "ShowScreen", "UnloadScreen", "GotoPreviousScreen", "StartSinglePlayerGame", "StartTwoPlayerGame", "ExitGame", "ShowScriptedGame", "ShowAttractModeGame" })
                Assert.NotNull(GameContext.CommandMgr.GetCommand(name));
        }

        [Fact]
        public void AnUnknownCommandOrATagWithoutParenthesesIsRefused()
        {
            Assert.Throws<ArgumentException>(() => Select("cmd:NoSuchCommand()"));
            // A tag without parentheses is refused even when it names a known command.
            Assert.Throws<ArgumentException>(() => Select("cmd:GotoPreviousScreen"));
        }
    }
}
