using System;
using UnityEngine;

namespace Syrevia.Utility
{
	/// <summary>
	/// Server address of the first connection and the zone of each game on the SmartFox server.
	/// The host is a setting (SYREVIA_SFS_HOST) that defaults to this machine.
	/// </summary>
	public static class Config
	{
		public static string SFS_DEFAULT_HOST = Environment.GetEnvironmentVariable("SYREVIA_SFS_HOST") ?? "localhost";
		public static int SFS_DEFAULT_TCP_PORT = 9933;
		public static string SFS_DEFAULT_ZONE = "Syrevia";

		public static string SFS_ZONE_TLMN = "TLMN";
		public static string SFS_ZONE_SAM_LOC = "SamLoc";
		public static string SFS_ZONE_CHAN = "Chan";
		public static string SFS_ZONE_LIENG = "Lieng";
		public static string SFS_ZONE_XI_TO = "XiTo";
		public static string SFS_ZONE_XOC_DIA = "XocDia";
		public static string SFS_ZONE_XOC_DIA_NEW = "XocDiaNew";
		public static string SFS_ZONE_CO_TUONG = "CoTuong";
		public static string SFS_ZONE_CO_UP = "CoUp";
		public static string SFS_ZONE_TAI_XIU = "TaiXiu";

		// The colour that marks what a result table stresses (the note on each hand).
		public static Color HIGHLIGHT_COLOR = new Color(1f, 0.84f, 0f);
	}
}
