/*
 * Implements IRenderGameFactory with no setup or shutdown work, answering config lookups from
 * GameContext.Config by key; its timer-disposal handler always throws NotSupportedException.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using SelbeVan.Xna;
using SelbeVan.Common;

namespace PelrabexXna
{
  public class XnaRenderGameFactory : IRenderGameFactory
  {
    public XnaRenderGameFactory() {}

    public void Shutdown() { }

    private void OnDisposeTimer(object sender, EventArgs e)
    {
      throw new NotSupportedException("No longer supportig XnaTimers!");
    }

    #region IGameFactory Members
    public XElement GetConfigValue(string key)
    {
      return GameContext.Config.GetResource(key);
    }
    #endregion
  }
}
