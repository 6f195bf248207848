/*
 * Declares a PowerUpBase subclass that hands its Player and IGameEngine to the base constructor.
 */
namespace Pelrabex
{
    public class LargeRotationPowerUp : PowerUpBase
    {
        private LargeRotationPowerUp(Player player, IGameEngine gameEngine) : base(player, gameEngine)
        {
        }

        // Activated by using a powerup.
        public override void DoPowerUp()
        {
        }
    }
}
