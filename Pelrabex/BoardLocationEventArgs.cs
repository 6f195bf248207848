/*
 * Defines a board coordinate value with field-by-field equality, plus three EventArgs types that
 * carry a location, a power-up kind or a dead player to event handlers. Each payload is set once
 * in a constructor and is read-only afterwards.
 */
using System;

namespace Pelrabex
{
	/// <summary>
	/// Simple struct to hold X and Y location
	/// </summary>
	public struct BoardLocation
	{
		#region Constructor

		public BoardLocation(int x, int y)
		{
			X = x;
			Y = y;
		}

		#endregion

		#region Properties

		public int X;
		public int Y;

		#endregion

		#region Overridden Stuff

		/// <summary>
		/// Only a boxed BoardLocation with the same X and Y matches. Null or any other type gives
		/// false.
		/// </summary>
		public override bool Equals(object ob)
		{
			if(ob is BoardLocation)
			{
				var loc = (BoardLocation)ob;
				return (loc.X == X && loc.Y == Y);
			}
			return false;
		}

		/// <summary>
		/// Both operators go through Equals, so (2,3) == (2,3) boxes b, compares both fields and
		/// gives true.
		/// </summary>
		public static bool operator ==(BoardLocation a, BoardLocation b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(BoardLocation a, BoardLocation b)
		{
			return !a.Equals(b);
		}

		#endregion
	}

	/// <summary>
	/// EventArgs for BoardLocation Events.
	/// </summary>
	public class BoardLocationEventArgs : EventArgs
	{
		public BoardLocationEventArgs(BoardLocation location)
		{
			this.BoardLocation = location;
		}
		public BoardLocationEventArgs(int x, int y)
		{
			this.BoardLocation = new BoardLocation(x, y);
		}

		public BoardLocation BoardLocation
		{
			get; private set;
		}
	}

	/// <summary>
	/// EventArgs for Opponent powerups against the local player.
	/// </summary>
	public class AttackOtherPlayerEventArgs : EventArgs
	{
		public AttackOtherPlayerEventArgs(PowerUpEnum powerup)
		{
			PowerUp = powerup;
		}

		public PowerUpEnum PowerUp
		{
			get; private set;
		}
	}

	public class PlayerDiedEventArgs : EventArgs
	{
		public PlayerDiedEventArgs(Player deadPlayer)
		{
			DeadPlayer = deadPlayer;
		}

		public Player DeadPlayer
		{
			get; private set;
		}
	}
}
