/*
 * Turns UI configs into loaded controls and keeps a program-wide registry of them by UID.
 * CanLoadUIControlConfig and LoadUIControlConfig turn XML elements into config objects, and
 * LoadUIControl turns a config into a control. GetControl looks a control up by UID and, when
 * asked, first loads and registers it from the game resources. AddControl also registers a
 * container's named children, so they can be found by their own UIDs.
 */
using System;
using SelbeVan.Common;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace SelbeVan.Xna
{
    public class UIControlLoader
    {
        /// <summary>
        /// Static, so every caller shares one registry. Entries stay until RemoveControl removes
        /// them.
        /// </summary>
        static Dictionary<string, UIControl> m_LoadedControls = new Dictionary<string, UIControl>();

        public static UIControl GetControl(string uid, SpriteFont spriteFont, bool loadIfNeeded)
        {
            UIControl retVal = null;
            // A newly loaded control is registered, along with its named children, before it is
            // returned. With loadIfNeeded false, nothing is loaded and an unknown UID returns
            // null.
            if (loadIfNeeded && !UIControlLoader.Contains(uid))
            {
                retVal = LoadUIControl(GameContext.Resources.GetResource<UIControlConfig>(uid), spriteFont);
                UIControlLoader.AddControl(retVal);
            }
            else
            {
                retVal = UIControlLoader.GetControl(uid);
            }

            return retVal;
        }

        public static UIControl GetControl(string uid)
        {
            if (m_LoadedControls.ContainsKey(uid))
            {
                return m_LoadedControls[uid];
            }
            else
            {
                return null;
            }
        }

        public static bool RemoveControl(UIControl control)
        {
            // A null control returns false. Only the control's own entry is removed; its
            // children's entries remain.
            return control != null && UIControlLoader.RemoveControl(control.UID);
        }

        public static bool RemoveControl(string uid)
        {
            if (m_LoadedControls.ContainsKey(uid))
            {
                m_LoadedControls.Remove(uid);
                return true;
            }

            return false;
        }

        public static bool Contains(string uid)
        {
            return m_LoadedControls.ContainsKey(uid);
        }

        public static void AddControl(UIControl control)
        {
            // A UID that is already present is ignored, so the first control registered under it
            // wins. A null UID makes ContainsKey throw ArgumentNullException. An empty UID is
            // rejected only when it is not already a key.
            if (!m_LoadedControls.ContainsKey(control.UID))
            {
                if (control.UID == string.Empty)
                {
                    throw new ArgumentException("Need a uid!");
                }

                UIContainer container = control as UIContainer;
                // Children that have a UID are registered recursively, before the container
                // itself. Children without a UID are skipped.
                if (container != null)
                {
                    // Add my children too
                    foreach (UIControl child in container.Children)
                    {
                        if (!string.IsNullOrEmpty(child.UID))
                        {
                            UIControlLoader.AddControl(child);
                        }
                    }
                }

                m_LoadedControls.Add(control.UID, control);
            }
        }

        public static SpriteFont DefaultFont
        {
            get;
            set;
        }

        public static UIControl LoadUIControl(UIControlConfig config, SpriteFont font)
        {
            // Animated menu items componsed of a sprite and a text control
            if (config is ScrollBarMenuItemConfig)
            {
                // Checks run from top to bottom, and a type test also matches derived types, so
                // the first matching branch wins. Each branch sets the font, loads from the
                // config, then calls OnLoad with the game's content manager.
                ScrollBarMenuItem scroll = new ScrollBarMenuItem();
                scroll.Font = font;
                scroll.LoadFromConfig(config);
                scroll.OnLoad(GameContext.Content);
                return scroll;
            }

            // Animated menu items componsed of a sprite and a text control
            if (config is MenuItemControlConfig)
            {
                MenuItem m = new MenuItem();
                m.Font = font;
                m.LoadFromConfig(config);
                m.OnLoad(GameContext.Content);
                return m;
            }

            // Menu title ect
            if (config is LabelControlConfig)
            {
                Label label = new Label();
                label.Font = font;
                label.LoadFromConfig(config);
                label.OnLoad(GameContext.Content);
                return label;
            }

            if (config is InfoDialogControlConfig)
            {
                InfoDialog infoDialog = new InfoDialog();
                infoDialog.Font = font;
                infoDialog.LoadFromConfig(config);
                infoDialog.OnLoad(GameContext.Content);
                return infoDialog;
            }

            if (config is DialogControlConfig)
            {
                DialogControl menu = new DialogControl();
                menu.Font = font;
                menu.LoadFromConfig(config);
                menu.OnLoad(GameContext.Content);
                return menu;
            }

            if (config is TextInputControlConfig)
            {
                TextInputControl input = new TextInputControl();
                input.Font = font;
                input.LoadFromConfig(config);
                input.OnLoad(GameContext.Content);
                return input;
            }

            if (config is ScrollBarControlConfig)
            {
                // The scroll bar is the only control here created without a font.
                ScrollBarControl scb = new ScrollBarControl();
                scb.LoadFromConfig(config);
                scb.OnLoad(GameContext.Content);
                return scb;
            }
            // Any other config type throws ArgumentException.
            throw new ArgumentException(string.Format("Can't load UIControl of type: {0}", config.GetType().ToString()));
        }

        public static bool CanLoadUIControlConfig(XElement node)
        {
            // Tag names are compared case-sensitively. These are exactly the six tags
            // LoadUIControlConfig maps to configs.
            string tag = node.Name.LocalName;
            if (tag.Equals("Menu") ||
                tag.Equals("ScrollBarMenuItem") ||
                tag.Equals("MenuItem") ||
                tag.Equals("Label") ||
                tag.Equals("ScrollBar") ||
                tag.Equals("InfoDialog")
                )
            {
                return true;
            }

            return false;
        }

        public static UIControlConfig LoadUIControlConfig(XElement node)
        {
            string tag = node.Name.LocalName;
            if (tag.Equals("Menu"))
            {
                // A Menu element becomes a DialogControlConfig.
                return new DialogControlConfig(node);
            }

            if (tag.Equals("ScrollBarMenuItem"))
            {
                return new ScrollBarMenuItemConfig(node);
            }

            if (tag.Equals("MenuItem"))
            {
                return new MenuItemControlConfig(node);
            }

            if (tag.Equals("Label"))
            {
                return new LabelControlConfig(node);
            }

            if (tag.Equals("ScrollBar"))
            {
                return new ScrollBarControlConfig(node);
            }

            if (tag.Equals("InfoDialog"))
            {
                return new InfoDialogControlConfig(node);
            }

            // Unknown tags throw, so a caller can check with CanLoadUIControlConfig first.
            throw new ArgumentException(string.Format("Can't load UIControl of type: {0}", node.ToString()));
        }
    }
}
