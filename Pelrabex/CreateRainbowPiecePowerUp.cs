/*
 * Declares a PowerUpBase subclass that passes its Player and IGameEngine to the base constructor.
 */
namespace Pelrabex
{
    public class CreateRainbowPiecePowerUp : PowerUpBase
    {
        private CreateRainbowPiecePowerUp(Player player, IGameEngine gameEngine) : base(player, gameEngine)
        {
        }

        public override void DoPowerUp()
        {
        }
    }
}
