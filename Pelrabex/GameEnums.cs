/*
 * Declares the enumerations shared across the game: event kinds, game modes, piece colours,
 * top-level states, activation kinds, move kinds, player kinds, power-ups and statistic data keys.
 */
namespace Pelrabex
{
	public enum GameEventType
	{
		SessionBegin,
		SessionEnd,
		GamePaused,
		GameUnpaused,
		LevelUp,
		PowerUpAdded,
		PowerUpUsed,
		PowerUpRemoved,
		PowerUpCapacityChanged,
		CheatUsed,
		CommandPieceRotated,
		PieceDestroyed,
		PieceAdded,
		GroupSolved
	}

	public enum GameMode
	{
		SinglePlayer,
		LocalTwoPlayer,
		VersusComputer
	}

	public enum GamePieceEnum
	{
		Stone,
		Blue,
		Green,
		Purple,
		Red,
		Yellow
	}

	public enum GameState
	{
		Paused,
		InGame,
		MainMenu
	}

	public enum PieceActivationType
	{
		Primary,
		Secondary
	}

	public enum PieceMoveType
	{
		Normal,
		Randomize
	}

	public enum PlayerType
	{
		LocalPlayer,
		RemotePlayer,
		ComputerPlayer
	}

	public enum PowerUpEnum
	{
		/// <summary>
		/// None is the first member, so a default-initialised PowerUpEnum means no power-up.
		/// </summary>
		None,
		Bomb,
		Airstrike,
		TimeStop,
		Chompo,
		Randomize,
		LightningBolt
	}

	public enum StatData
	{
		PieceType,
		NumPiecesDestroyed,
		GeometryType
	}
}
