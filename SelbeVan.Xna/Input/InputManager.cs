using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace SelbeVan.Xna.Input
{
    /// <summary>
    /// Maps game player slots (0 to 3) to gamepad PlayerIndex values. The map is static, so every
    /// caller shares it. Each controller is kept on at most one slot.
    /// </summary>
    public class InputManager
    {
        static Dictionary<int, PlayerIndex> m_PlayerMappings;

        static InputManager()
        {
            m_PlayerMappings = new Dictionary<int, PlayerIndex>();
        }
        public static InputMapping DefaultMapping { get; set; }
        public static InputMapping MenuMapping { get; set; }

        public static bool CheckPlayerJoystickConnected(int gamePlayerIndex)
        {
            //can't handle more than 4 or a negative amount
            if (gamePlayerIndex < 0) gamePlayerIndex = 0;

            // Out-of-range slots are clamped rather than rejected. For example, -2 checks slot 0
            // and 7 checks slot 3.
            if (gamePlayerIndex > 3) gamePlayerIndex = 3;


            PlayerIndex playerindex;
            if (m_PlayerMappings.ContainsKey(gamePlayerIndex))
            {
                playerindex = m_PlayerMappings[gamePlayerIndex];
            }
            else
            {
                // An unmapped slot borrows the first free controller from its own number upward.
                // Nothing is stored, so the answer can change once other slots get mapped.
                playerindex = FirstUnmappedPlayerIndex((PlayerIndex)gamePlayerIndex);
            }

            GamePadState gampadstate = GamePad.GetState(playerindex);

            if (gampadstate.IsConnected)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Keeps an existing mapping while its controller is connected. Otherwise it binds the
        /// lowest-numbered connected controller that no other slot holds. Returns false and leaves
        /// the slot unmapped when there is none.
        /// </summary>
        public static bool DeterminePlayerIndexMapping(int gamePlayerIndex)
        {
            if (m_PlayerMappings.ContainsKey(gamePlayerIndex))
            {
                //first check to ensure the mapped is still valid
                GamePadState gampadstate = GamePad.GetState(m_PlayerMappings[gamePlayerIndex]);
                if (gampadstate.IsConnected)
                {
                    //pretty sure it will always be connected, aka this case will never be hit, since we remove it when it's disconnected
                    return true;
                }

                // The stale entry has to go before the scan, because Dictionary.Add below throws
                // on a key that is already present.
                m_PlayerMappings.Remove(gamePlayerIndex);
            }

            //first player with input without a mapping asssigned...
            for (int i = 0; i < 4; ++i)
            {
                if (GamePad.GetState((PlayerIndex)i).IsConnected && !m_PlayerMappings.ContainsValue((PlayerIndex)i))
                {
                    m_PlayerMappings.Add(gamePlayerIndex, (PlayerIndex)i);
                    return true;
                }
            }
            return false;
        }
        public static PlayerIndex PlayerOne
        {
            get
            {
                if (m_PlayerMappings != null)
                {
                    if (m_PlayerMappings.ContainsKey(0))
                    {
                        return m_PlayerMappings[0];
                    }
                    return FirstUnmappedPlayerIndex(PlayerIndex.One);//this woudl be bad, as it could use a playerindex that is later destined for someone else
                }
                else
                {
                    return PlayerIndex.One;
                }
            }
        }

        /// <summary>
        /// Walks the four indices from startingIndex and wraps after Four. For example, starting at
        /// Three with Three and Four taken returns One. When all four are taken it returns One even
        /// though One is already mapped.
        /// </summary>
        public static PlayerIndex FirstUnmappedPlayerIndex(PlayerIndex startingIndex)
        {
            PlayerIndex startingPlayerIndex = startingIndex;
            for (int i = 0; i < 4; ++i)
            {
                if (!m_PlayerMappings.ContainsValue(startingPlayerIndex))
                {
                    return startingPlayerIndex;
                }
                else
                {
                    // (3 + 1) % 4 = 0, so Four wraps to One.
                    startingPlayerIndex = (PlayerIndex)( ((int)startingPlayerIndex + 1) % 4);
                }
            }
            return PlayerIndex.One;
        }

        public static PlayerIndex PlayerTwo
        {
            get
            {
                if (m_PlayerMappings != null)
                {
                    if (m_PlayerMappings.ContainsKey(1))
                    {
                        return m_PlayerMappings[1];
                    }
                    return FirstUnmappedPlayerIndex(PlayerIndex.Two);//this woudl be bad, as it could use a playerindex that is later destined for someone else
                }
                else
                {
                    return PlayerIndex.Two;
                }
            }
        }

        /// <summary>
        /// Use when waiting for input from a menu object before the game considers  a joystick assigned as gamePlayerIndex
        /// </summary>
        /// <returns></returns>
        public static bool CheckAllControllersForInput()
        {
            // Controllers are scanned in index order, so when several press at once the lowest
            // index becomes slot 0.
            for (int i = 0; i < 4; ++i)
            {
                GamePadState state = GamePad.GetState((PlayerIndex)i);
                if (state.IsConnected)
                {
                    if (state.IsButtonDown(Buttons.A) || state.IsButtonDown(Buttons.Start))
                    {
                        SetPlayerIndexMapping(0, (PlayerIndex)i);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps the map one-to-one. Both the slot's old entry and any other slot holding this
        /// controller are dropped before the new pair is added.
        /// </summary>
        public static void SetPlayerIndexMapping(int gamePlayerIndex, PlayerIndex joystickIndex)
        {
            if (m_PlayerMappings.ContainsKey(gamePlayerIndex))
            {
                m_PlayerMappings.Remove(gamePlayerIndex);
            }

            // ElementAt enumerates afresh on each call, so no enumerator is live when Remove runs.
            // A foreach over the dictionary here would throw InvalidOperationException.
            for (int i = m_PlayerMappings.Count - 1; i >= 0; --i)
            {
                KeyValuePair<int, PlayerIndex> p = m_PlayerMappings.ElementAt(i);
                int existingPlayerIndex = p.Key;
                PlayerIndex mappedControllerIndex = m_PlayerMappings.ElementAt(i).Value;

                if (mappedControllerIndex == joystickIndex)
                {
                    m_PlayerMappings.Remove(existingPlayerIndex);
                }
            }

            m_PlayerMappings.Add(gamePlayerIndex, joystickIndex);
        }

        /// <summary>
        /// False when no controller has been explicitly paired
        /// with the player (i.e. by pressing buttons on a joystick in a menu)
        /// 
        /// usage: combined with the check for whether or not someone has used the controller,
        /// can choose whether or not to associate a particular player index with the controller 
        /// in the menu.  ("press A to join! (cought you!)" for multiplayer games)
        /// </summary>
        /// <param name="gamePlayerIndex"></param>
        /// <returns></returns>
        public static bool IsPlayerExplicitlyMapped(int gamePlayerIndex)
        {
            return (m_PlayerMappings.ContainsKey(gamePlayerIndex));
        }

        /// <summary>
        /// While a joystick is required and slot 0 is unmapped, only an A or Start press on a
        /// controller counts, and that press maps the controller. MenuMapping must be set for the
        /// other path.
        /// </summary>
        public static bool GetMenuInputAndRequireExplicitMapping(bool requireJoystick, GameTime gameTime)
        {
            //so we require joystick states
            if (requireJoystick)
            {
                //and player one is NOT mapped to some joystick
                if (!InputManager.IsPlayerExplicitlyMapped(0))
                {
                    return InputManager.CheckAllControllersForInput();
                }
            }
            if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.PrimaryAction))
            {
                return true;
            }

            return false;
        }
    }
}
