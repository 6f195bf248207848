/*
 * Declares a power-up type on PowerUpBase that passes the player and game engine to the base
 * constructor and overrides DoPowerUp.
 */
using SelbeVan.Common;

namespace Pelrabex
{
    public class LineSwapperPowerUp : PowerUpBase
    {
		#region Constructor

        private LineSwapperPowerUp(Player player, IGameEngine gameEngine) : base(player, gameEngine)
		{
		}

		#endregion

        #region Overriden Methods

        public override void DoPowerUp()
        {

		}

		#endregion
    }
}
