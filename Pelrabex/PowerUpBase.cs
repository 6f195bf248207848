/*
 * Base for power-ups: holds the player and engine for subclasses, and PerformPowerUp simply
 * forwards to the subclass's DoPowerUp.
 */
using SelbeVan.Common;

namespace Pelrabex
{
    public abstract class PowerUpBase : IPowerUp
    {
        protected Player m_Player;
        protected IGameEngine m_GameEngine;
        public PowerUpBase(Player player, IGameEngine gameEngine)
        {
            m_Player = player;
            m_GameEngine = gameEngine;
        }

        public void PerformPowerUp()
        {
            DoPowerUp();
        }

        public abstract void DoPowerUp();
    }
}
