namespace Syrevia.Lieng
{
	/// <summary>
	/// The table's labels and raise levels.
	/// </summary>
	public static class Constants
	{
		/// <summary>The label of each move, by ActionType; no move yet has none.</summary>
		public static readonly string[] TEN_ACTION = { string.Empty, "Tố", "Theo", "Úp bỏ", "Chơi tới bến" };

		/// <summary>The name of each hand rank, by PairType (a points hand shows its score instead).</summary>
		public static readonly string[] TEN_PAIR = { "Điểm", "Ảnh", "Liêng", "Liêng đồng chất", "Sáp" };

		/// <summary>The raise levels offered, as multiples of the base stake, lowest first.</summary>
		public static readonly double[] BET_BUTTON_RATE = { 1, 2, 3, 5, 10 };
	}
}
