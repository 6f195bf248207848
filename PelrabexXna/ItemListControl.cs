/*
 * Draws a vertical list of three power-up entries, each made of an item icon, a controller button
 * icon and a count label, all read live from a shared ItemsList. Initialize must be given the list
 * before LoadContent, which builds the entries, starts a looping scale animation and subscribes to
 * ItemAdded. Update needs LoadContent to have run, because it advances that animation. Buttons of
 * entries holding at least one item pulse with the shared scale value, and a newly added item
 * makes its count label animate. Everything is drawn relative to ScreenPos.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Xna;
using Pelrabex;

namespace PelrabexXna
{
    public class ItemListControl
    {
        /// <summary>
        /// One list entry; Count reads the shared ItemsList on every access, so the entry never
        /// caches the number.
        /// </summary>
        private class ItemListItem
        {
            /// <summary>
            /// TextOffset places the count label relative to the entry's position; ButtonOffset
            /// shifts the button only when drawing.
            /// </summary>
            private static Vector2 TextOffset = new Vector2(15, 10);
            private static Vector2 ButtonOffset = new Vector2(64, -18);
            public PowerUpEnum PowerUpType;
            public ISprite ButtonSprite;
            public ISprite ItemSprite;
            public Label NumItemsLabel;
            public bool ShouldAnimateHasItems;

            private ItemsList m_Items;


            /// <summary>
            /// The button and item icon share itemPosition, while the count label sits at
            /// itemPosition plus TextOffset, for example (15, 85) for an entry at (0, 75).
            /// </summary>
            public ItemListItem(ContentManager content, SpriteFont font, string itemResourceName, string buttonResourceName, ItemsList items, PowerUpEnum type, Vector2 itemPosition)
            {
                m_Items = items;
                PowerUpType = type;

                ButtonSprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>(buttonResourceName));
                ButtonSprite.Position = itemPosition;
                ButtonSprite.LoadContent(content);


                ItemSprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>(itemResourceName));
                ItemSprite.LoadContent(content);

                ItemSprite.Position = itemPosition;

                NumItemsLabel = new Label();
                NumItemsLabel.Font = font;
                NumItemsLabel.Text = m_Items[PowerUpType].ToString();
                NumItemsLabel.Color = GetItemNumberColor(PowerUpType);
                NumItemsLabel.Position = itemPosition + TextOffset;

            }

            /// <summary>
            /// Tint, text and color are refreshed every frame from the list, so changes in
            /// ItemsList show up without any event.
            /// </summary>
            public void Update(GameTime gameTime)
            {
                ButtonSprite.UpdateSprite(gameTime);
                ItemSprite.UpdateSprite(gameTime);

                if(Count > 0)
                    ItemSprite.Color = Color.White;
                else
                    ItemSprite.Color = Color.Red;

                NumItemsLabel.Text = Count.ToString();
                NumItemsLabel.Color = GetItemNumberColor(PowerUpType);
                NumItemsLabel.Update(gameTime);
            }

            /// <summary>
            /// screenPos is passed as an offset to all three parts, so the stored positions are
            /// relative to the control's ScreenPos.
            /// </summary>
            public void DrawItem(SpriteBatch batch, Vector2 screenPos)
            {
                ItemSprite.DrawSpriteDuringSpriteBatch(batch, screenPos);
                ButtonSprite.DrawSpriteDuringSpriteBatch(batch, screenPos + ButtonOffset);
                NumItemsLabel.DrawDuringSpriteBatch(batch, screenPos);
            }

            public void NewItemAdded()
            {
                this.NumItemsLabel.EnqueueAnimation(AnimationLoader.CreateIAnimation("ItemAddedPositionAnim"));
                this.NumItemsLabel.EnqueueAnimation(AnimationLoader.CreateIAnimation("ItemAddedScaleAnim"));
            }

            /// <summary>
            /// Red when the player has none, light green when CanHoldItem reports no room for more,
            /// yellow otherwise; the zero check wins when both apply.
            /// </summary>
            public Color GetItemNumberColor(PowerUpEnum type)
            {
                if (m_Items[type] == 0)
                {
                    return Color.Red;
                }

                if (!m_Items.CanHoldItem(type))
                {
                    return Color.LightGreen;
                }

                return Color.Yellow;
            }

            public int Count { get {return m_Items[this.PowerUpType];}}
        }

        Vector2Animation m_ScaleAnim;

        /// <summary>
        /// Stays false until the first Update, so items added while the list is being set up do not
        /// trigger the added animation.
        /// </summary>
        bool hasHadFirstUpdate = false;
        private ContentManager ContentMgr;
        private ItemsList m_Items;
        private List<ItemListItem> m_ItemVisuals;
        private SpriteFont m_SpriteFont;

        public ItemListControl()
        {
            m_ItemVisuals = new List<ItemListItem>();
        }

        public void Initialize(ItemsList items)
        {
            
            m_Items = items;
        }

        public void LoadContent(ContentManager content)
        {
            ContentMgr = content;

            m_SpriteFont = ContentMgr.Load<SpriteFont>("MenuFont");

            // Entries are stacked at vertical offsets 0, 75 and 155 from ScreenPos.
            Vector2 bombItemPos = new Vector2(0, 0);
            Vector2 timestopItemPos = new Vector2(0, 75);
            Vector2 airstrikeItemPos = new Vector2(0, 155);

            ItemListItem bombListItem = new ItemListItem(content, m_SpriteFont, "BombItem", "BButton", m_Items, PowerUpEnum.Bomb, bombItemPos);

            ItemListItem timestopListItem = new ItemListItem(content, m_SpriteFont, "TimestopItem", "XButton", m_Items, PowerUpEnum.TimeStop, timestopItemPos);

            ItemListItem airstrikeListItem = new ItemListItem(content, m_SpriteFont, "AirstrikeItem", "YButton", m_Items, PowerUpEnum.Airstrike, airstrikeItemPos);

            m_ItemVisuals.Add(bombListItem);
            m_ItemVisuals.Add(timestopListItem);
            m_ItemVisuals.Add(airstrikeListItem);

            this.StartScaleAnimation();
            // Subscribing last means the entries exist before any ItemAdded notification reaches
            // OnItemAdded.
            m_Items.ItemAdded += OnItemAdded;
            
        }

        /// <summary>
        /// Each cycle creates a fresh animation whose finish handler calls this method again, so
        /// the pulse loops. Which entries pulse is decided only here, at the start of each cycle,
        /// so a change in counts takes effect at the next cycle.
        /// </summary>
        private void StartScaleAnimation()
        {
            m_ScaleAnim = (Vector2Animation)AnimationLoader.CreateIAnimation("ItemListItemScaleAnim");

            m_ScaleAnim.AnimationFinished += (o, s) =>
                {
                    this.StartScaleAnimation();
                };

            for (int i = 0; i < m_ItemVisuals.Count; i++)
            {
                if (m_Items[m_ItemVisuals[i].PowerUpType] > 0)
                {
                    m_ItemVisuals[i].ShouldAnimateHasItems = true;
                }
                else
                {
                    m_ItemVisuals[i].ShouldAnimateHasItems = false;
                }
            }
        }

        

        /// <summary>
        /// Only entries whose PowerUpType matches the added item animate; an item type with no
        /// entry is ignored.
        /// </summary>
        private void OnItemAdded(object sender, PowerUpEventArgs powerArgs)
        {
            if (this.hasHadFirstUpdate)
            {
                for (int i = 0; i < m_ItemVisuals.Count;i++)
                {
                    if (m_ItemVisuals[i].PowerUpType == powerArgs.PowerUpType)
                    {
                        m_ItemVisuals[i].NewItemAdded();
                    }
                }
            }
        }

        public Vector2 ScreenPos { get; set; }

        public void Update(GameTime gameTime)
        {
            this.hasHadFirstUpdate = true;
            // Elapsed time is truncated to whole milliseconds before advancing the shared
            // animation.
            m_ScaleAnim.UpdateValue((int)gameTime.ElapsedGameTime.TotalMilliseconds);

            for (int i = 0; i < this.m_ItemVisuals.Count; i++)
            {
                this.m_ItemVisuals[i].Update(gameTime);

                // All pulsing buttons take the same scale value, so they move in step.
                if (m_ItemVisuals[i].ShouldAnimateHasItems)
                {
                    m_ItemVisuals[i].ButtonSprite.Scale = m_ScaleAnim.CurrentValue;
                }
            }
        }

        public void DrawQueueDuringSpriteBatch(SpriteBatch batch)
        {
            for (int i = 0; i < this.m_ItemVisuals.Count; i++)
            {
                m_ItemVisuals[i].DrawItem(batch, this.ScreenPos);
            }
        }
    }
}
