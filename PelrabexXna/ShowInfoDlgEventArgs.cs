/*
 * Event data that carries one InfoDialog, set by the constructor, to handlers.
 */
using System;
using SelbeVan.Xna;

namespace PelrabexXna
{
    public class ShowInfoDlgEventArgs : EventArgs
    {
        public InfoDialog InfoDlg;

        public ShowInfoDlgEventArgs(InfoDialog dlg)
        {
            this.InfoDlg = dlg;
        }
    }
}
