using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna.Input;
using SelbeVan.Common;

namespace SelbeVan.Xna
{
    /**
     * Summary:
     *  - This class creats a stateful UI element that is capable of pushing and
     *  popping menu states just like a real stack. It does this by allowing users
     *  to push DialogControl objects onto this UI element. MenuStack handles
     *  the initial message propogation. When it receives a message via this method
     *  or via the Service provider interface (keyboard/ controller input), it then
     *  passes these messages to the DialogControl at the top of this stack.
     */
    public class MenuStack : UIControl
    {
        #region Static Members
        /// <summary>
        /// Registered once per type. The sender must be a MenuItem whose grandparent is the
        /// MenuStack, that is, an item inside a dialog held by the stack. Any other sender is
        /// ignored.
        /// </summary>
        static MenuStack()
        {
            GameContext.CommandMgr.RegisterCommand("PushDialog", (s, e) =>
                {
                    MenuItem item = s as MenuItem;
                    if (item != null)
                    {
                        MenuStack stack = item.Parent.Parent as MenuStack;
                        if (stack != null)
                        {
                            DialogControl dialog = null;
                            // This equivelent to the Resources.GetRequiredResource, but we want
                            // a new copy.
                            if (e.Params[0].StartsWith("uid:"))
                            {
                                string nUID = e.Params[0].Substring("uid:".Length);
                                dialog = UIControlLoader.GetControl(nUID, stack.Font, true) as DialogControl;
                            }
                            
                            if (dialog != null)
                            {
                                stack.PushMenu(dialog);
                            }
                        }
                    }
                } );
            GameContext.CommandMgr.RegisterCommand("PopDialog", (s, e) =>
            {
                MenuItem item = s as MenuItem;
                if (item != null)
                {
                    MenuStack stack = item.Parent.Parent as MenuStack;
                    if (stack != null)
                    {
                        stack.PopMenu();
                    }
                }
            });
        }
        #endregion

        public MenuStack()
        {
            m_MenuStack = new List<DialogControl>();
        }

        /**
        * Summary:
        *  - This method returns the DialogControl that is currently at the TOS (Top Of Stack).
        */
        public DialogControl TopMenu
        {
            get
            {
                if (m_MenuStack.Count > 0)
                {
                    // The last list element is the top of the stack.
                    return m_MenuStack.ElementAt(m_MenuStack.Count - 1);
                }
                return null;
            }
        }

        /**
         * Summary:
         *  - This method returns the number of dialog objects currently in the 
         *  menu stack.
         */
        public int Count
        {
            get
            {
                return m_MenuStack.Count;
            }
        }

        /**
         * Summary:
         *  - This method updates the dialog currently at the TOS (Top Of Stack).
         *  It also asks the DialogControl at TOS to propogate input, unless the
         *  dialog is still appearing. This method will also update the last 
         *  active dialog if it exists (ie. it's sliding out of the screen.).
         *  
         * Params:
         *  - Time slicing information.
         */
        public override bool Update(GameTime elapsedTime)
        {
            bool requestedInput = false;
            if (TopMenu != null)
            {
                // Only the top dialog gets input. The last dialog is updated just so its slide-out
                // can finish.
                TopMenu.Update(elapsedTime);

                // Don't allow input if the menu is being pushed onto the stack.
                if (!m_MenuAppearing)
                {
                    requestedInput = HandleDialogInput(TopMenu, elapsedTime,
                        InputManager.PlayerOne, InputManager.PlayerTwo);
                }
            }

            // Easiest place to update this guy.
            if (m_LastDialog != null)
            {
                m_LastDialog.Update(elapsedTime);
            }

            return requestedInput;
        }

        /**
         * Summary:
         *  - This method draws the dialog at the TOS and the last active dialog (if it exists).
         *  
         * Params:
         *  - A Microsoft.Xna.Framework.Graphics.SpriteBatch object that is already inbetween
         *  a Begin and End. Rendering cross batches hasn't been tested with this UI back end.
         */
        public override void DrawDuringSpriteBatch(SpriteBatch spriteBatch)
        {
            if (TopMenu != null)
            {
                // The outgoing dialog is drawn after the top one, so it stays over it while
                // leaving.
                TopMenu.DrawDuringSpriteBatch(spriteBatch);
            }

            // Easiest place to render this since updating/ rendering requires the same logic
            // relative to the native UIControl.
            if (m_LastDialog != null)
            {
                m_LastDialog.DrawDuringSpriteBatch(spriteBatch);
            }
        }

        /**
         * Summary:
         *  - This method pushes a new DialogControl onto the menu stack. It
         *  then calls SlideInDialog to animate it into the scene. This method
         *  also sets the (currently) top DialogControl object as the "last active dialog".
         *  This dialog will remain hanging out until the animation ends and the
         *  dialog is completely off the screen. The effect of this behaviour is
         *  that the pushed dialog will appear, then the first dialog will disappear.
         * 
         * Params:
         *  - The dialog to push onto the logical menu stack.
         */
        public void PushMenu(DialogControl dialog)
        {
            // The previous top stays in the list beneath the new one. It also becomes
            // m_LastDialog, replacing any dialog still sliding out, which then stops being updated
            // and drawn.
            if (TopMenu != null)
            {
                m_LastDialog = TopMenu;
                SlideOutDialog(TopMenu);
                
            }

            m_MenuStack.Add(dialog);
            dialog.Parent = this;
            // Selection is reset on every push, so a dialog pushed again starts from its default
            // item.
            dialog.ResetSelectionToDefault();
            SlideInDialog(dialog);
        }

        private void anim_AnimationFinished(object sender, EventArgs e)
        {
            // Input to the top dialog stays blocked until the slide-in opacity animation ends.
            m_MenuAppearing = false;
        }

        /**
         * Summary:
         *  - This method pops the current dialog at TOS off the menu
         *  stack and animates the new dialog at TOS onto the scene.
         *  The popped dialog will remain on the screen until it exits
         *  offscreen.
         */
        public void PopMenu()
        {
            PopMenu(true);
        }

        /// <summary>
        /// Empty stack is a no-op. Without animation the top is removed silently and m_LastDialog
        /// is left as it was.
        /// </summary>
        public void PopMenu(bool animate)
        {
            if (m_MenuStack.Count > 0)
            {
                if (animate)
                    m_LastDialog = TopMenu;

                if (m_LastDialog != null)
                {
                    if(animate)
                        SlideOutDialog(m_LastDialog);
                }

                m_MenuStack.RemoveAt(m_MenuStack.Count - 1);
                // The revealed dialog slides back in, and input is blocked until it finishes.
                if (animate && TopMenu != null)
                    SlideInDialog(TopMenu);
            }
        }

        private IAnimation SlideOutDialog(DialogControl dialog)
        {
            IAnimation anim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("DialogSlideOutAnim"));

            // Queue animations.
            dialog.EnqueueAnimation(anim);
            // The resource must be a ByteAnimation, or the next line dereferences null. Starting
            // from the current Opacity lets a half-faded dialog fade out from where it is.
            ByteAnimation opacityOutAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("DialogSlideOutOpacityAnim")) as ByteAnimation;
            opacityOutAnim.StartingValue = dialog.Opacity;

            dialog.EnqueueAnimation(opacityOutAnim);

            // Propogate updates
            dialog.Update(new GameTime());
            
            // Clears the outgoing dialog once its fade completes, which stops it from being
            // updated and drawn.
            opacityOutAnim.AnimationFinished += new EventHandler<EventArgs>(opacityOutAnim_AnimationFinished);
            
            return opacityOutAnim;
        }

        void opacityOutAnim_AnimationFinished(object sender, EventArgs e)
        {
            m_LastDialog = null;
        }

        private IAnimation SlideInDialog(DialogControl dialog)
        {
            IAnimation anim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("DialogSlideInAnim"));
            dialog.EnqueueAnimation(anim);

            // Animate opacity. This makes serverl dialogs blend in gradually.
            IAnimation opacityInAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("DialogSlideInOpacityAnim"));

            dialog.EnqueueAnimation(opacityInAnim);
            dialog.Update(new GameTime());

            opacityInAnim.AnimationFinished += new EventHandler<EventArgs>(anim_AnimationFinished);
            // Set on every slide-in, including pops and PopTillBase, so each one blocks input
            // until anim_AnimationFinished runs.
            m_MenuAppearing = true;
            return opacityInAnim;
        }

        private bool HandleDialogInput(DialogControl dialog, GameTime gameTime, 
            params PlayerIndex[] indices)
        {
            bool requestedInput = false;
            if (indices != null)
            {
                dialog.HandleDialogInput();
            }
            return requestedInput;
        }

        /// <summary>
        /// Clears the state of the menu stack.
        /// </summary>
        public void Clear()
        {
            m_MenuStack.Clear();
            m_LastDialog = null;
        }

        // Don't break animations. The helper method is no good.
        /// <summary>
        /// Pops the menu off state until the base menu is reached.
        /// </summary>
        public void PopTillBase()
        {
            // Pops without animation down to one dialog, then runs a single slide-in for the base.
            // Clearing m_LastDialog means nothing is left sliding out.
            while (m_MenuStack.Count > 1)
            {
                PopMenu(false);
            }
            m_LastDialog = null;
            if (TopMenu != null)
            {
                SlideInDialog(TopMenu);
            }
        }

        #region Member Data
        private List<DialogControl> m_MenuStack;
        /// <summary>
        /// Passed to UIControlLoader when PushDialog builds a new dialog.
        /// </summary>
        public SpriteFont Font;
        // Tracks the last dialog
        private DialogControl m_LastDialog = null;
        private bool m_MenuAppearing = false;
        #endregion
    }
}
