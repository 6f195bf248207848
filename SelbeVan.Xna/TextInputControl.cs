/*
 * Lets a player enter a fixed-length uppercase name one slot at a time, with keyboard or
 * controller. The text is padded with underscores to MaxLength, and CursorIndex picks the slot
 * that input overwrites. Update turns input into writes, cursor moves or steps through CharSet,
 * and DrawDuringSpriteBatch renders the text with the cursor slot highlighted. Finished entry is
 * signalled through DoneEnteringText.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SelbeVan.Common;
using SelbeVan.Xna;
using SelbeVan.Xna.Input;

namespace SelbeVan.Xna
{
	public class TextInputControl : UIControl
	{
        private StringBuilder m_Text;
        private int m_MaxLength;
        private FullKeyboardInput m_KeyboardInput;

		// Constructor
		public TextInputControl()
		{
            m_MaxLength = 10;
			m_Text = new StringBuilder("1234567890");
            m_KeyboardInput = new FullKeyboardInput();
		}

        #region Properties
        private readonly TimeSpan KeyPressDelay = TimeSpan.FromMilliseconds(100);
        private TimeSpan m_KeyPressDelayCount = TimeSpan.Zero;

        public SpriteFont Font { get; set; }

        /// <summary>
        /// Letters and digits are uppercased, any other character becomes an underscore, and the
        /// result is padded with underscores up to MaxLength; longer input keeps its full length.
        /// Example: with MaxLength 6, "ab-1" becomes "AB_1__". The cursor is then pulled back onto
        /// the last slot if it points past it.
        /// </summary>
        public string Text 
        { 
            get { return m_Text.ToString(); }
            set 
            {
                m_Text.Remove(0, m_Text.Length);
                if (value != null)
                {
                    for (int index = 0; index < value.Length; index++)
                    {
                        if (Char.IsLetterOrDigit(value[index]))
                            m_Text.Append(Char.ToUpper(value[index]));
                        else
                            m_Text.Append("_");
                    }
                }
                if (m_Text.Length < m_MaxLength)
                    m_Text.Append('_', m_MaxLength - m_Text.Length);
                if (CursorIndex > m_Text.Length - 1)
                    CursorIndex = m_Text.Length - 1;
            }
        }

        /// <summary>
        /// Raising the length pads the buffer with underscores; lowering it leaves the existing
        /// characters in place.
        /// </summary>
        public int MaxLength
        {
            get { return m_MaxLength; }
            set
            {
                m_MaxLength = value;
                if (m_Text.Length < m_MaxLength)
                    m_Text.Append('_', m_MaxLength - m_Text.Length);
            }
        }

        public int CursorIndex { get; set; }
        #endregion

        /// <summary>
        /// The order matters: underscore at 0 is the blank, letters fill 1 to 26, and digits sit at
        /// 27 to 36, which the digit key mapping in Update relies on.
        /// </summary>
        readonly string CharSet = "_ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>
        /// Font must be assigned before drawing. Each segment is placed after the measured width of
        /// what came before it. Example: with "AB__" and cursor 1, "A" is drawn yellow at Position,
        /// "B" white just after it, and "__" yellow after that.
        /// </summary>
        public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            string allChars = m_Text.ToString();
            Vector2 currentOffset = new Vector2(0f, 0f);

            if (CursorIndex > 0)
            {
                string beforeCursorStr = allChars.Substring(0, CursorIndex);
                if (beforeCursorStr.Length > 0)
                {
                    currentOffset.X = this.Font.MeasureString(beforeCursorStr).X;
                    spriteBatch.DrawString(this.Font, beforeCursorStr, this.Position, Color.Yellow);
                }
            }

            // draw cursor
            string charStr = allChars.Substring(CursorIndex, 1);
            spriteBatch.DrawString(this.Font, charStr, this.Position + currentOffset, Color.White);
            currentOffset.X += this.Font.MeasureString(charStr).X;

            // draw rest of string if needed
            if (CursorIndex < m_Text.Length)
            {
                // The rest starts one past the cursor; with the cursor on the last slot its length
                // is zero and nothing is drawn.
                string afterCursorStr = allChars.Substring(CursorIndex + 1, m_Text.Length - CursorIndex - 1);
                if (afterCursorStr.Length > 0)
                {
                    spriteBatch.DrawString(this.Font, afterCursorStr, this.Position + currentOffset, Color.Yellow);
                }
            }
        }

        /// <summary>
        /// Returns true when any keyboard or controller input was handled this frame; animations
        /// are advanced by the base call either way.
        /// </summary>
        public override bool Update(GameTime gameTime)
        {
            // Keyboard input takes priority: once a key has been read, the controller checks are
            // skipped for this frame.
            bool gotInput = false;

            // CHECK KEYBOARD INPUT
            if (m_KeyboardInput.CheckInput(gameTime, InputManager.PlayerOne))
            {
                gotInput = true;
                
                int index = -1;
                Keys k = m_KeyboardInput.KeyPressed;
                switch (k)
                {
                    case Keys.Enter:
                        if (DoneEnteringText != null)
                            DoneEnteringText(this, EventArgs.Empty);
                        break;
                    // Backspace only moves the cursor left; the character under it is not erased.
                    case Keys.Back:
                        MoveCursorLeft();
                        break;
                    // Space writes the underscore blank and advances.
                    case Keys.Space:
                        m_Text[CursorIndex] = CharSet[0];
                        MoveCursorRight();
                        break;
                    case Keys.D0:
                    case Keys.D1:
                    case Keys.D2:
                    case Keys.D3:
                    case Keys.D4:
                    case Keys.D5:
                    case Keys.D6:
                    case Keys.D7:
                    case Keys.D8:
                    case Keys.D9:
                        // D0 gives index 27, which is '0', and D7 gives 27 + 7 = 34, which is '7'.
                        index = 27 + ((int)k - (int)Keys.D0);
                        m_Text[CursorIndex] = CharSet[index];
                        MoveCursorRight();
                        break;
                    default:
                        // Other keys count only when their name is found in CharSet, as with the
                        // single-letter keys A to Z; the name's first character is written.
                        index = CharSet.IndexOf(k.ToString());
                        if (index != -1)
                        {
                            m_Text[CursorIndex] = k.ToString().ToCharArray()[0];
                            MoveCursorRight();
                        }
                        break;
                }
            }

            // CHECK CONTROLLER INPUT
            if (!gotInput)
            {
                int playerIndex;
                int selectionChange;
                InputManager.MenuMapping.HandleSelectionInput(out playerIndex, out selectionChange);
                // A negative change moves forward in CharSet and a positive one moves back,
                // because ChangeCharAtSelection subtracts the amount.
                if (selectionChange < 0)
                {
                    gotInput = true;
                    ChangeCharAtSelection(-1);
                }
                if (selectionChange > 0)
                {
                    gotInput = true;
                    ChangeCharAtSelection(1);
                }
                if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.PrimaryAction))
                {
                    gotInput = true;
                    // The primary action advances, and on the last slot it finishes entry instead.
                    if (CursorIndex < m_MaxLength - 1)
                        MoveCursorRight();
                    else if (DoneEnteringText != null)
                        DoneEnteringText(this, EventArgs.Empty);
                }
                if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.SecondaryAction))
                {
                    gotInput = true;
                    MoveCursorLeft();
                }
                if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.UseAirstrike))
                {
                    gotInput = true;
                    m_Text[CursorIndex] = CharSet[0];
                    MoveCursorRight();
                }
                if (InputManager.MenuMapping.IsSwitchInputActive(InputActions.ShowOptions))
                {
                    gotInput = true;
                    if (DoneEnteringText != null)
                        DoneEnteringText(this, EventArgs.Empty);
                }
            }
            base.Update(gameTime);
            return gotInput;
        }

        public void MoveCursorLeft()
        {
            CursorIndex--;
            if (CursorIndex < 0)
                CursorIndex = 0;
        }

        public void MoveCursorRight()
        {
            CursorIndex++;
            if (CursorIndex > m_Text.Length - 1)
                CursorIndex = m_Text.Length - 1;
        }

        private int GetCharIndex()
        {
            char c = m_Text[CursorIndex];
            for (int i = 0; i < CharSet.Length; i++)
            {
                if (c == CharSet[i])
                    return i;
            }
            return 0;
        }

        /// <summary>
        /// Steps the character at the cursor by minus amount within CharSet and wraps at both ends.
        /// With amount 1, 'A' at index 1 becomes '_' at 0, and '_' becomes '9' at 36. A character
        /// that is not in CharSet is left unchanged.
        /// </summary>
        private void ChangeCharAtSelection(int amount)
        {
            char c = m_Text[CursorIndex];
            for (int i = 0; i < CharSet.Length; i++)
            {
                if (c == CharSet[i])
                {
                    int newIndex = i - amount;
                    if (newIndex < 0)
                        newIndex = CharSet.Length - 1;
                    if (newIndex > CharSet.Length - 1)
                        newIndex = 0;

                    m_Text[CursorIndex] = CharSet[newIndex];
                }
            }
        }
		#region Events

        /// <summary>
        /// Raised on Enter, on the ShowOptions action, or when the primary action is used on the
        /// last slot.
        /// </summary>
        public event EventHandler<EventArgs> DoneEnteringText;

		#endregion

        public override void LoadFromConfig(Animatable2DConfig config)
        {
            base.LoadFromConfig(config);
        }
	}

}
