/*
 * Drives a player from a prepared action script instead of live input: each update refreshes the
 * default input mapping, advances the script, and, when the script reports progress, drains every
 * pending action in that same frame, mapping each to the matching base-class operation.
 * InitializePlayerControl must be called with the script before updates begin, since the script is
 * used without a null check. Errors are logged rather than thrown, so a bad step does not stop the
 * game loop.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using SelbeVan.Xna.Input;
using Pelrabex;
using SelbeVan.Common;
using SelbeVan.Xna;

namespace PelrabexXna
{
  //This class is very similar to XnaPlayerControl, but it plays back
  //scripted actions
  public class ScriptedPlayerControl : PlayerControlBase
  {
    SpriteFont m_Font;
    private GameActionScript m_GameActionScript;

    public void InitializePlayerControl(GraphicsDevice gfxDevice, 
      ContentManager contentManager, SpriteBatch batch, SpriteFont font, 
      Player player, IGameEngine gameEngine, GameActionScript actionScript)
    {
      base.InitializePlayerControl(gfxDevice, contentManager, batch, font,
        player, gameEngine);

      m_GameActionScript = actionScript;
      m_Font = contentManager.Load<SpriteFont>("BigFont");
    }

    protected override void OnUpdatePlayerActions(PlayerIndex index, GameTime gameTime)
    {
      try
      {
        InputManager.DefaultMapping.UpdateMapping(gameTime, index);

        if (m_GameActionScript.UpdateGameActionScript(gameTime))
        {
          while (m_GameActionScript.HasPendingAction)
          {
            GameAction action = m_GameActionScript.DequeueNextPendingAction();
            Logs.GameView.Verbose("Have pending {0} action!", action.ToString());
            switch (action.Action)
            {
              case ActionType.MoveSelector:
                // The parsed vector's components are truncated toward zero by the int casts, so
                // 1.7 becomes 1 and -0.5 becomes 0.
                Vector2 selectorDiff = XnaHelpers.GetVector2FromString(action.Param);
                MoveSelector((int)selectorDiff.X, (int)selectorDiff.Y);
                break;
              case ActionType.PrimaryAction:
                DoPrimaryActivate();
                break;
              case ActionType.SecondaryAction:
                DoSecondaryActivate();
                break;
              case ActionType.ToggleDelaySolving:
                ToggleDelaySolving();
                break;
              case ActionType.UseAirstrike:
                UseAirstrike();
                break;
              case ActionType.UseBomb:
                UseBomb();
                break;
              case ActionType.UseTimeStop:
                UseTimeStop();
                break;
              case ActionType.ShowInfoDialog:
                try
                {
                  UIControl dialog = UIControlLoader.GetControl(action.Param, m_Font, true);
                  if (dialog != null)
                  {
                    // The dialog gets one zero-length update before being shown, and a failed load
                    // or a control that is not an InfoDialog is caught here so the remaining
                    // actions still run.
                    dialog.Update(new GameTime(TimeSpan.Zero, TimeSpan.Zero));
                    DoShowInfoDialog((InfoDialog)dialog);
                  }
                }
                catch (Exception ex)
                {
                  Logs.GameView.Exception(ex, "Couldn't show the info dialog: {0}", action.Param);
                }
                break;
              case ActionType.EndScript:
                //Do nothing
                break;
            }
          }
        }
      }
      catch (Exception e)
      {
        // An exception here ends processing for this frame, leaving any actions not yet dequeued
        // in the script.
        Logs.GameView.Exception(e, "Error handling input");
      }
    }
  }

}
