/*
 * Counts a player's power-up items per type, each capped by a limit in a PerkInfo. Every single
 * add or removal raises ItemAdded or ItemRemoved. A type that was never added reads as zero
 * through the indexer, and only Bomb, Airstrike and TimeStop can ever be held.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelrabex
{
    // should be property of player..
    public class ItemsList
    {
        private Dictionary<PowerUpEnum, int> m_Items;   // maps from PowerUpEnum to the number of items of that powerup that the player currently has.
        private PerkInfo m_PerkInfo;

        public EventHandler<PowerUpEventArgs> ItemAdded;
        public EventHandler<PowerUpEventArgs> ItemRemoved;


        public ItemsList(PerkInfo perkInfo)
        {
            m_Items = new Dictionary<PowerUpEnum, int>();
            m_PerkInfo = perkInfo;
        }

        #region PowerUp database

        public bool HasItem(PowerUpEnum type)
        {
            if (m_Items.ContainsKey(type) && m_Items[type] > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds one unit at a time, so each unit passes the cap check and fires its own ItemAdded.
        /// With 1 held, MaxBombs 3 and num 5, two are added and the other three are dropped without
        /// notice. A zero or negative num adds nothing.
        /// </summary>
        public void AddItem(PowerUpEnum type, int num)
        {
            for (int i = 0; i < num; ++i)
            {
                AddItem(type);
            }
        }

        public void AddItem(PowerUpEnum type)
        {
            if(CanHoldItem(type))
            {
                if (!m_Items.ContainsKey(type))
                {
                    m_Items.Add(type, 1);
                }
                else
                {
                    m_Items[type]++;
                }

                if (ItemAdded != null)
                    ItemAdded(this, new PowerUpEventArgs(type));
            }
        }

        /// <summary>
        /// Compares the current count with the matching cap. Any other PowerUpEnum value falls to
        /// default and returns false, so it can never be added.
        /// </summary>
        public bool CanHoldItem(PowerUpEnum type)
        {
            switch (type)
            {
                case PowerUpEnum.Bomb:
                    if (this[PowerUpEnum.Bomb] < m_PerkInfo.MaxBombs)
                        return true;
                    else
                        break;
                case PowerUpEnum.Airstrike:
                    if (this[PowerUpEnum.Airstrike] < m_PerkInfo.MaxAirstrikes)
                        return true;
                    else
                        break;
                case PowerUpEnum.TimeStop:
                    if (this[PowerUpEnum.TimeStop] < m_PerkInfo.MaxTimeStops)
                        return true;
                    else
                        break;
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Removing a type whose count is zero or missing is ignored and fires no event, so counts
        /// never go below zero.
        /// </summary>
        public void RemoveItem(PowerUpEnum type)
        {
            if (HasItem(type))
            {
                m_Items[type]--;

                if (ItemRemoved != null)
                    ItemRemoved(this, new PowerUpEventArgs(type));
            }
        }

        /// <summary>
        /// Empties all counts without firing ItemRemoved.
        /// </summary>
        public void ClearItems()
        {
            m_Items.Clear();
        }

        public int this[PowerUpEnum type]
        {
            get
            {
                if (m_Items.ContainsKey(type))
                    return m_Items[type];
                else
                    return 0;
            }
        }

        #endregion

    }

    public class PowerUpEventArgs : EventArgs
    {
        public PowerUpEventArgs(PowerUpEnum type)
        {
            PowerUpType = type;
        }

        public PowerUpEnum PowerUpType { get; private set; }
    }
}
