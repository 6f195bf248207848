using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace SelbeVan.Xna
{
    /// <summary>
    /// Represents the base dialog control holding MenuItems that can be selected.
    /// </summary>
    public class DialogControl : UIContainer
    {
        /// <summary>
        /// Raised when an item is selected.
        /// </summary>
        public event EventHandler<EventArgs> ItemSelected;


        /// <summary>
        /// The index that is currently selected.
        /// </summary>
        private int m_SelectedIndex = -1;


        /// <summary>
        /// The background sprite to use.
        /// </summary>
        public ISprite Background;


        /// <summary>
        /// The collection of menu items.
        /// </summary>
        protected List<MenuItem> m_MenuItems;


        /// <summary>
        /// Gets or sets the selected index
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return m_SelectedIndex;
            }
            set
            {
                // Routed through SetSelectedItem so the index is clamped and the IsSelected flags
                // stay in step.
                this.SetSelectedItem(value);
            }
        }


        /// <summary>
        /// Gets the menu items.
        /// </summary>
        public IEnumerable<MenuItem> MenuItems
        {
            get { return this.m_MenuItems; }
        }

        /// <summary>
        /// The current height of the dialog.
        /// </summary>
        protected float m_CurrentHeight;


        /// <summary>
        /// Gets or sets the Font.
        /// </summary>
        public override SpriteFont Font 
        {
            get 
            {
                return m_Font;
            }
            set 
            { 
                m_Font = value;
                // Only direct children that are Labels receive the font.
                foreach (UIControl c in m_Children)
                {
                    Label l = c as Label;
                    if (l != null)
                    {
                        l.Font = value;
                    }
                }
            }
        }
        private SpriteFont m_Font;

        /// <summary>
        /// The padding between each menu item.
        /// </summary>
        public Vector2 ItemPadding { get; set; }

        /// <summary>
        /// The index for the action you want to execute when pressing the Back button.
        /// </summary>
        public int BackActionIndex { get; set; }

        /// <summary>
        /// Gets or sets the <b>DefaultSelection</b>.
        /// </summary>
        public int DefaultSelection { get; set; }

        /// <summary>
        /// A reference to the dialog's background config.
        /// </summary>
        private static Animatable2DConfig s_Config;

        /// <summary>
        /// Initializes the static elements of the class.
        /// </summary>
        static DialogControl()
        {
            // Runs once, on first use of the type, so GameContext.Resources must already hold
            // "DialogBackground" by then.
            s_Config = GameContext.Resources.GetResource<Animatable2DConfig>("DialogBackground");
        }


        /// <summary>
        /// Creates a new DialogControl.
        /// </summary>
        public DialogControl()
        {
            // Selection indices refer to m_MenuItems, not m_Children; non-MenuItem children are
            // never selectable.
            this.m_MenuItems = new List<MenuItem>();
            this.ItemPadding = new Vector2(0, 10);
            // -1 disables Back-button handling in HandleDialogInput.
            this.BackActionIndex = -1;
        }


        /// <summary>
        /// Called to load the control.
        /// </summary>
        /// <param name="contentMgr"></param>
        public override void OnLoad(Microsoft.Xna.Framework.Content.ContentManager contentMgr)
        {
            // Always do this.
            base.OnLoad(contentMgr);

            // Create the background.
            m_CurrentHeight = 0;
            // The background's size defines the dialog's Width and Height, which the layout loop
            // centres against.
            Background = SpriteLoader.CreateSprite(s_Config);
            Background.LoadContent(contentMgr);
            this.Width = Background.Width;
            this.Height = Background.Height;

            // Load all the items and set their positions.
            foreach (UIControl c in m_Children)
            {
                // Centres each child horizontally and stacks it below the previous one, keeping
                // any existing margin as an extra offset. With Width 400, child width 100 and
                // margin X 0, the X margin becomes 150.
                c.Margin = new Vector2(Width/2 - c.Width/2 + c.Margin.X, Padding.Y + m_CurrentHeight + c.Margin.Y);
                c.Position = this.Position + c.Margin;
                // Unlike AddUIItem, this layout adds ItemPadding.Y between items. m_CurrentHeight
                // was reset above, so earlier AddUIItem offsets are discarded.
                m_CurrentHeight += c.Height + ItemPadding.Y;
            }

            // Item 0 becomes the previous index, so ResetSelectionToDefault clears its IsSelected
            // flag when the default is a different item.
            m_SelectedIndex = 0;
            ResetSelectionToDefault();
        }


        /// <summary>
        /// Updates the control based on the elapsed time.
        /// </summary>
        /// <param name="elapsedTime">The elapsed time.</param>
        /// <returns><b>true</b> if the animation ticked. <b>false</b> otherwise.</returns>
        public override bool Update(GameTime elapsedTime)
        {
            // We want to make sure the Background sprite is updated.
            Background.Position = this.Position;
            // The background follows the dialog's position and opacity every frame.
            Background.Opacity = this.Opacity;
            Background.UpdateSprite(elapsedTime);

            // Always call the base!
            return base.Update(elapsedTime);
        }


        /// <summary>
        /// Handles processing input and updating the dialog with that input.
        /// </summary>
        /// <returns><b>true</b> if input was handled, <b>false</b> otherwise.</returns>
        public bool HandleDialogInput()
        {
            bool inputHandled = false;

            // get input controls
            int x, y;
            Input.InputManager.MenuMapping.HandleSelectionInput(out x, out y);

            // handle any menu item changes
            if (y > 0)
            {
                // Positive y moves down the list and negative y moves up.
                this.MoveSelectionDown();
                inputHandled = true;

            }
            else if (y < 0)
            {
                this.MoveSelectionUp();
                inputHandled = true;
            }

            // handle item selection
            if (Input.InputManager.MenuMapping.IsSwitchInputActive(Input.InputActions.PrimaryAction))
            {
                this.SelectItem();
                inputHandled = true;
            }
            // Back jumps to BackActionIndex and triggers that item, leaving the selection there.
            // If both actions are active in the same frame, two selections fire.
            if (BackActionIndex != -1 && Input.InputManager.MenuMapping.IsSwitchInputActive(Input.InputActions.SecondaryAction))
            {
                this.SelectedIndex = BackActionIndex;
                this.SelectItem();
                inputHandled = true;
            }

            return inputHandled;
        }


        /// <summary>
        /// Called when a child item is updated() so that a layout can be done.
        /// </summary>
        /// <param name="item">The item that was updated()</param>
        /// <param name="elapsedTime">The elapsed time since the last update.</param>
        /// <returns><b>false</b> if this wasn't called before. <b>true</b> if a layout has been done.</returns>
        protected override bool OnChildItemUpdate(UIControl item, GameTime elapsedTime)
        {
            // Always call the base.
            bool result = base.OnChildItemUpdate(item, elapsedTime);

            // Set the child position
            item.Position = this.Position + item.Margin;

            // return what the base return
            return result;
        }

        /// <summary>
        /// Draws the control.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch.</param>
        public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            this.Background.DrawSpriteDuringSpriteBatch(spriteBatch);

            // Just have the mid item control drawn for now.
            base.DrawDuringSpriteBatch(spriteBatch);
        }


        /// <summary>
        /// Moves the selection up.
        /// </summary>
        public void MoveSelectionUp()
        {
            this.MoveSelectionUp(true);
        }
        /// <summary>
        /// Moves the selection up.
        /// </summary>
        public void MoveSelectionUp(bool playSound)
        {
            // Wraps around: with 3 items, moving up from 0 lands on 2. From no selection (-1) it
            // also lands on the last item, silently.
            if (m_MenuItems.Count > 0)
            {
                int previousIndex = m_SelectedIndex;
                m_SelectedIndex--;
                if (m_SelectedIndex < 0)
                {
                    m_SelectedIndex = m_MenuItems.Count - 1;
                }
                // The sound and the deselect happen only when a real previous selection changed,
                // so a one-item list stays put with no sound.
                if (previousIndex != m_SelectedIndex && previousIndex != -1)
                {
                    if (playSound)
                    {
                        GameContext.Audio.PlaySound("SelectionChanged");
                    }
                    m_MenuItems[previousIndex].IsSelected = false;
                }
                // Make sure we have a selection!
                if (m_SelectedIndex != -1)
                {
                    m_MenuItems[m_SelectedIndex].IsSelected = true;
                }
            }
            else
            {
                m_SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Moves the selection down.
        /// </summary>
        public void MoveSelectionDown()
        {
            this.MoveSelectionDown(true);
        }
        /// <summary>
        /// Moves the selection down.
        /// </summary>
        public void MoveSelectionDown(bool playSound)
        {
            // Wraps from the last item to 0. From no selection (-1) it goes to item 0 without a
            // sound.
            if (m_MenuItems.Count > 0)
            {
                int previousIndex = m_SelectedIndex;
                m_SelectedIndex++;
                if (m_SelectedIndex > m_MenuItems.Count-1)
                {
                    m_SelectedIndex = 0;
                }
                if (previousIndex != m_SelectedIndex && previousIndex != -1)
                {
                    if (playSound)
                    {
                        GameContext.Audio.PlaySound("SelectionChanged");
                    }
                    m_MenuItems[previousIndex].IsSelected = false;
                }
                // Make sure we have a selection!
                if (m_SelectedIndex != -1)
                {
                    m_MenuItems[m_SelectedIndex].IsSelected = true;
                }
            }
            else
            {
                m_SelectedIndex = -1;
            }
        }


        /// <summary>
        /// Sets the selected item.
        /// </summary>
        /// <param name="index">The index to set.</param>
        public void SetSelectedItem(int index)
        {
            if (m_MenuItems.Count > 0)
            {
                int previousIndex = m_SelectedIndex;
                m_SelectedIndex = index;
                // Indices past the end clamp to the last item.
                if (m_SelectedIndex > m_MenuItems.Count - 1)
                {
                    m_SelectedIndex = m_MenuItems.Count - 1;
                }
                if (previousIndex != m_SelectedIndex && previousIndex != -1)
                {
                    m_MenuItems[previousIndex].IsSelected = false;
                }
                // Make sure we have a selection!
                if (m_SelectedIndex != -1)
                {
                    m_MenuItems[m_SelectedIndex].IsSelected = true;
                }
            }
            else
            {
                m_SelectedIndex = -1;
            }
        }


        /// <summary>
        /// Selects the current item.
        /// </summary>
        public void SelectItem()
        {
            // Make sure we have an item to select!
            if (m_SelectedIndex >= 0 && m_SelectedIndex < m_MenuItems.Count)
            {
                // Select the item.
                m_MenuItems[m_SelectedIndex].SelectItem();
                // The sound plays after the item's own SelectItem and before ItemSelected is
                // raised.
                GameContext.Audio.PlaySound("ItemSelected");

                // Raise the event.
                if (ItemSelected != null)
                {
                    ItemSelected(this, EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Adds a UIItem to the control.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public override void AddUIItem(UIControl item)
        {

            // Position the item.
            item.Position = new Vector2(Position.X + Padding.X, Position.Y + Padding.Y + m_CurrentHeight);
            // Stacks items without ItemPadding; OnLoad later recomputes every child's position.
            m_CurrentHeight += item.Height;

            if (item is MenuItem)
            {
                // Add this to the menu items for selection.
                m_MenuItems.Add(item as MenuItem);
            }

            base.AddUIItem(item);
        }


        /// <summary>
        /// Resets the selection to the default.
        /// </summary>
        public void ResetSelectionToDefault()
        {
            // Passes through SetSelectedItem, so an over-large DefaultSelection clamps to the last
            // item.
            this.SelectedIndex = this.DefaultSelection;
        }

        /// <summary>
        /// Loads from config.
        /// </summary>
        /// <param name="config">The config.</param>
        public override void LoadFromConfig(Animatable2DConfig config)
        {
            // config must be a DialogControlConfig; the reads below dereference the result of this
            // cast.
            DialogControlConfig dialogControlConfig = config as DialogControlConfig;

            // Always call the base.
            base.LoadFromConfig(dialogControlConfig);


            // Load the default selection.
            this.DefaultSelection = dialogControlConfig.DefaultSelection;

            // Load the ItemPadding
            this.ItemPadding = dialogControlConfig.ItemPadding;

            // Load the Back Action index
            this.BackActionIndex = dialogControlConfig.BackActionIndex;
        }
    }
}
