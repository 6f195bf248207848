/*
 * Supplies a fixed state name; its engine initialisation step does nothing.
 */
using SelbeVan.Common;

namespace Pelrabex
{
    public class PuzzleGameState
    {
        public void InitializeGameEngine()
        {
        }

        public string StateName
        {
            get { return "GameState"; }
        }
    }
}
