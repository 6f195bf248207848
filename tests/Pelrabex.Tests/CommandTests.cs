using System;
using System.Collections.Generic;
using SelbeVan.Xna;
using Xunit;

namespace Pelrabex.Tests
{
    public class CommandTests
    {
        static CommandTests()
        {
            GameContext.Initialize(null, null);
        }

        static void Select(string tag)
        {
            new MenuItem { Tag = tag }.SelectItem();
        }

        [Fact]
        public void AMenuTagRunsItsRegisteredCommandWithItsParameters()
        {
            var seen = new List<List<string>>();
            GameContext.CommandMgr.RegisterCommand("TestStartGame", (s, e) => seen.Add(e.Params));

            Select("cmd:TestStartGame(Normal,2)");
            Select("cmd:TestStartGame()");

            Assert.Equal(new[] { "Normal", "2" }, seen[0]);
            Assert.Equal(new[] { "" }, seen[1]);
            Assert.NotNull(GameContext.CommandMgr.GetCommand("ShowScreen"));
        }

        [Fact]
        public void AnUnknownCommandOrATagWithoutParenthesesIsRefused()
        {
            Assert.Throws<ArgumentException>(() => Select("cmd:NoSuchCommand()"));
            Assert.Throws<ArgumentException>(() => Select("cmd:GotoPreviousScreen"));
        }
    }
}
