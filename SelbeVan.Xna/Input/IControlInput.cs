using System;
using Microsoft.Xna.Framework;

namespace SelbeVan.Xna.Input
{
    public interface IControlInput
    {
        TimeSpan SamplingPeriod { get; set; }

        /// <summary>
        /// Base checking method for each input device that determines whether
        /// the input meets the control requirements 
        /// </summary>
        bool CheckInput( GameTime gameTime, params PlayerIndex[] indices  );
        bool IsReady { get; }
        PlayerIndex LastPlayerIndexInput { get; }
        void ResetInput();
        IControlInput CloneInput();
    }
}
