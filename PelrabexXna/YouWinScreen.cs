/*
 * Shows a win logo after fading up from black, plays menu music and an end sound, and waits for
 * any of three menu inputs to fade back down. Where it goes next depends on the activation
 * arguments: a new-highscore activation leads to the top scores screen with the same score data,
 * and any other leads to the title screen. Input and logo animation are ignored while a fade runs,
 * and the black fade sprite is updated and drawn only then.
 */
using System;
using SelbeVan.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SelbeVan.Xna.Input;
using SelbeVan.Xna.Particles;

using Microsoft.Xna.Framework.GamerServices;

namespace PelrabexXna
{
  public class YouWinScreen : GameScreenBase
  {
    public override string ScreenName
    {
      get { return "YouWinScreen"; }
    }

    private SpriteBatch spriteBatch;
    private SpriteFont spriteFont;
    private ISprite m_Background;

    private NewHighscoreEventArgs m_CurrentArgs = null;

    protected override void OnLoad()
    {
      spriteBatch = new SpriteBatch(m_GraphicsDevice);
      spriteFont = m_ContentManager.Load<SpriteFont>("MenuFont");
      m_Background = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("YouWinLogo"));
      m_Background.LoadContent(m_ContentManager);

      // Places the logo half its scaled size in from 1920 by 1080, so an 800 by 400 logo sits at
      // (1520, 880).
      m_Background.Position = new Vector2(1920f - m_Background.ScaledWidth / 2f,
        1080f - m_Background.ScaledHeight / 2f);

      base.OnLoad();
    }

    protected override void OnActivated(SwitchScreenEventArgs args)
    {
      if (args is NewHighscoreEventArgs)
      {
        m_CurrentArgs = args as NewHighscoreEventArgs;
      }
      else
      {
        m_CurrentArgs = null;
      }
      PelrabexGame.Audio.PlayMenuMusic();
      PelrabexGame.Root.SetPresenceInfo(GamerPresenceMode.AtMenu);
      StartFadeUp();
    }

    public override void OnUpdate(GameTime gameTime)
    {
      InputMapping map = InputManager.MenuMapping;

      if (!IsFading)
      {
        // All three inputs do the same thing, and a press during a fade is ignored because this
        // block is skipped.
        if (map.IsSwitchInputActive(InputActions.Menu1))
        {
          StartFadeDown();
        }
        if (map.IsSwitchInputActive(InputActions.Menu2))
        {
          StartFadeDown();
        }
        if (map.IsSwitchInputActive(InputActions.Menu3))
        {
          StartFadeDown();
        }

        m_Background.UpdateSprite(gameTime);
      }

      if (IsFading)
      {
        m_BlackSprite.UpdateSprite(gameTime);
      }

    }

    protected override void OnFadeUpAnimationDone(object sender, EventArgs e)
    {
      base.OnFadeUpAnimationDone(sender, e);
      PelrabexGame.Audio.PlaySound("ChompoEndSound");
    }

    protected override void OnFadeDownAnimationDone(object sender, EventArgs e)
    {
      if (m_CurrentArgs != null)
      {
        SwitchToScreen(new NewHighscoreEventArgs("TopScoresScreen", m_CurrentArgs.ScoreInfo));
      }
      else
      {
        SwitchToScreen("TitleScreen");
      }

      base.OnFadeDownAnimationDone(sender, e);
    }

    public override void OnDraw()
    {
      base.OnDraw();

      // The whole screen is drawn through a scale matrix of m_ScaleFactor, and the black sprite is
      // drawn last so it covers the logo during fades.
      spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, Matrix.CreateScale(m_ScaleFactor));

      m_Background.DrawSpriteDuringSpriteBatch(spriteBatch);

      if (IsFading)
      {
        m_BlackSprite.DrawSpriteDuringSpriteBatch(spriteBatch);
      }

      spriteBatch.End();
    }
  }
}
