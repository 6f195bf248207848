// Stand-in for Microsoft.Xna.Framework.GamerServices, which MonoGame does not have. There is no
// store, no sign-in service and no presence service here: the game is unpaid (a trial) unless a
// test's own call says otherwise, nobody is signed in, and setting presence does nothing.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static partial class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        // No store here: nothing opens.
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public enum GamerPresenceMode
    {
        None,
        On_The_Title_Screen,
        AtMenu,
        EditingOptions,
        SinglePlayer,
        CampaignMode,
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; internal set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
        public GamerPresence Presence { get; } = new GamerPresence();
    }

    public class SignedInGamerCollection : List<SignedInGamer>
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get { return Find(g => g.PlayerIndex == index); }
        }
    }
}
