/*
 * Keeps a current background set and, during a transition, the previous one, fading the old one
 * out by applying one shared fade-out animation to its background and foreground. Update and each
 * draw pass handle both sets while the old one exists; when the fade finishes, the old set's
 * particles are destroyed and it is dropped. SetCurrentBackground must run before any Update or
 * draw call, since the current set is used without a null check.
 */
using System;
using SelbeVan.Xna;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using SelbeVan.Xna.Particles;

namespace PelrabexXna
{
  public class LevelBackgroundSection
  {
    private BackgroundSet m_CurrentBackground;
    private BackgroundSet m_OldBackground;

    private IAnimation m_FadeOutAnim;

    public void Update(GameTime gameTime)
    {
      if (m_OldBackground != null)
      {
        m_OldBackground.UpdateBackgroundSection(gameTime);
      }

      m_CurrentBackground.UpdateBackgroundSection(gameTime);
    }

    public void DrawBackgroundImages(SpriteBatch batch)
    {
      // The current set is drawn first so the fading old set lies on top of it until it
      // disappears.
      m_CurrentBackground.DrawBackgroundImage(batch);
      if (m_OldBackground != null)
      {
        m_OldBackground.DrawBackgroundImage(batch);
      }
    }

    public void DrawForegroundImages(SpriteBatch batch)
    {
      m_CurrentBackground.DrawForegroundImage(batch);
      if (m_OldBackground != null)
      {
        m_OldBackground.DrawForegroundImage(batch);
      }
    }

    public void DrawBackgroundParticles(SpriteBatch batch)
    {
      if (m_OldBackground != null)
      {
        if (m_FadeOutAnim != null)
          m_OldBackground.BackgroundSystem.DrawParticles(batch, ((ByteAnimation)m_FadeOutAnim).CurrentValue);
        else
          m_OldBackground.BackgroundSystem.DrawParticles(batch);
      }

      m_CurrentBackground.BackgroundSystem.DrawParticles(batch);
    }
    
    public void SetCurrentBackground(BackgroundSet newBackground)
    {
      m_CurrentBackground = newBackground;
    }

    /// <summary>
    /// Call this before SetCurrentBackground; if it is called after, the newly set background is
    /// the one that gets faded out.
    /// </summary>
    public void FadeOldBackground()
    {
      m_OldBackground = m_CurrentBackground;
      if (m_OldBackground != null)
      {
        m_FadeOutAnim = AnimationLoader.CreateIAnimation(GameContext.Resources.GetResource<AnimationConfig>("LevelFadeOutAnim"));
        m_FadeOutAnim.AnimationFinished += LevelFadeOutAnimFinished;
        m_OldBackground.Background.EnqueueAnimation(m_FadeOutAnim);
        if (m_OldBackground.Foreground != null)
        {
          m_OldBackground.Foreground.EnqueueAnimation(m_FadeOutAnim);
        }
      }
    }

    private void LevelFadeOutAnimFinished(object sender, EventArgs e)
    {
      m_OldBackground.BackgroundSystem.DestroyParticleSystem();
      m_OldBackground = null;
    }
  }
}
