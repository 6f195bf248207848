using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using SelbeVan.Common;

namespace SelbeVan.Xna.Input
{
    public enum MouseAxis { XAxis = 0, YAxis = 1 };

    /// <summary>
    /// The explicit values 0 to 3 let these index a four-element axis array.
    /// </summary>
    public enum GamePadThumbstickVectors
    {
        LeftThumbstickXAxis = 0,
        LeftThumbstickYAxis = 1,
        RightThumbstickXAxis = 2,
        RightThumbstickYAxis = 3
    }

    /// <summary>
    /// The values follow declaration order from 0. NumActions equals the action count (24) only
    /// while it stays last and no explicit values are added.
    /// </summary>
    public enum InputActions //this needs to be representative to script file
    {
        MoveSelectorX,  //for xbox/pc analog control (aka MoveHorizontalValue)
        MoveSelectorY,  //for xbox/pc analog control (aka MoveVerticalValue)
        PrimaryAction,
        SecondaryAction,
        ShowOptions,
        UseBomb,
        UseAirstrike,
        UseTimeStop,
        DelaySolves,
        MoveSelectorUp, //for digitized input (aka MoveVerticalPressed)
        MoveSelectorDown, //for digitized input (aka MoveVerticalPressed)
        MoveSelectorLeft, //for digitized input (aka MoveHorizontalPressed)
        MoveSelectorRight, //for digitized input (aka MoveHorizontalPressed)
        SetMarker,
        EndRecording,
        Test, //for debugging
        Test2, //for debugging
        Test3, //for debugging
        Test4, //for debugging
        Menu_Close,
        Menu1,
        Menu2,
        Menu3,
        ResetGame,
        NumActions //helps us know when we go too far with larger number
    }
}
