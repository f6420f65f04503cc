namespace Syrevia.Lieng
{
	/// <summary>
	/// The table's phase. The server's gameState number is cast to it, so the order is the server's:
	/// waiting for more people, waiting to start, playing, finished.
	/// </summary>
	public enum GameState
	{
		CHO_THEM_NGUOI,
		CHO_CHOI,
		DANG_CHOI,
		KET_THUC
	}

	/// <summary>
	/// A seat's move in the round, as the server numbers it (actionType, lastAction): none yet, raise,
	/// call, fold, all-in. The value indexes Constants.TEN_ACTION.
	/// </summary>
	public enum ActionType
	{
		CHUA_LAM_GI,
		TO,
		THEO,
		UP_BO,
		CHOI_TOI_BEN
	}

	/// <summary>
	/// The rank of a three-card hand, weakest first: points, three face cards, a straight, a suited
	/// straight, three of a kind. The value indexes Constants.TEN_PAIR.
	/// </summary>
	public enum PairType
	{
		DIEM,
		ANH,
		LIENG,
		LIENG_DONG_CHAT,
		SAP
	}
}
