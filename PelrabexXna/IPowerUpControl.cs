/*
 * Declares the contract for a power-up's on-screen control. LoadContent receives a content manager
 * and a random-number source, Update and DrawControl take frame timing and a sprite batch, and
 * PowerUpDoneDisplaying reports the end of its display.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using SelbeVan.Common;
using Microsoft.Xna.Framework.Media;
using SelbeVan.Xna;
using Pelrabex;

namespace PelrabexXna
{
    public interface IPowerUpControl
    {
        void LoadContent(ContentManager mgr, INumStream randomizer);
        void Update(GameTime elapsedTime);
        void DrawControl(SpriteBatch batch);

        IPowerUp PowerUp { get; }
        event EventHandler<EventArgs> PowerUpDoneDisplaying;
    }
}
