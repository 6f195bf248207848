/*
 * Builds the command piece sprite from the "CommandPiece" resource config and animates it in
 * quarter turns. Each rotate call hands the sprite a one-shot rotation animation that lasts the
 * shared rotation duration.
 */
using SelbeVan.Common;
using SelbeVan.Xna;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pelrabex;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace PelrabexXna
{
	public class CommandPieceControl : GenericSpriteControl
	{
		static CommandPieceControl()
		{
			
		}

		public CommandPieceControl()
		{
			m_Sprite = SpriteLoader.CreateSprite(GameContext.Resources.GetResource<Animatable2DConfig>("CommandPiece"));
		}

		public void RotateClockwise()
		{
			// The rotation runs from 0 to 1.57 radians, which is about π/2, a quarter turn; the
			// counter-clockwise version uses the negative value.
			FloatAnimation rotateAnim = new FloatAnimation(0, 1.57f, Pelrabex.Constants.DurationOfRotationInMS, AnimPlayEnum.Once, AnimPropertyEnum.Rotation);
			m_Sprite.EnqueueAnimation(rotateAnim);
		}

		public void RotateCounterClockwise()
		{
			FloatAnimation rotateAnim = new FloatAnimation(0, -1.57f, Pelrabex.Constants.DurationOfRotationInMS, AnimPlayEnum.Once, AnimPropertyEnum.Rotation);
			m_Sprite.EnqueueAnimation(rotateAnim);
		}
	}
}
