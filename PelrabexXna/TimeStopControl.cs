/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SelbeVan.Xna;
using Pelrabex;

namespace PelrabexXna
{
    public class TimeStopControl
    {
        public TimeStopControl()
        {
        }       
    }
}
