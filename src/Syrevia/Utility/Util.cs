using System;
using System.Security.Cryptography;
using System.Text;

namespace Syrevia.Utility
{
	public static class Util
	{
		private static readonly string[] gameZones =
		{
			Config.SFS_ZONE_TLMN, Config.SFS_ZONE_SAM_LOC, Config.SFS_ZONE_CHAN, Config.SFS_ZONE_LIENG, Config.SFS_ZONE_XI_TO,
			Config.SFS_ZONE_XOC_DIA, Config.SFS_ZONE_XOC_DIA_NEW, Config.SFS_ZONE_CO_TUONG, Config.SFS_ZONE_CO_UP, Config.SFS_ZONE_TAI_XIU
		};

		/// <summary>Lower-case hex MD5 of the UTF-8 text, as the login sends passwords.</summary>
		public static string CalculateMD5Hash(string input)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
			return Convert.ToHexString(hash).ToLowerInvariant();
		}

		/// <summary>Loads the table scene of a game zone: "Syrevia " followed by the zone name.</summary>
		public static void LoadTableGame(string zoneName)
		{
			AutoFade.LoadLevel("Syrevia " + zoneName);
		}

		/// <summary>Games played in all zones, from the counters the table scenes keep per zone.</summary>
		public static int CountTotalGamePlayed()
		{
			int total = 0;
			foreach (string zone in gameZones)
			{
				total += GameUserData.GetInt(zone, 0);
			}
			return total;
		}

		/// <summary>Games played in the zone played most.</summary>
		public static int CountMaxGamePlayed()
		{
			int max = 0;
			foreach (string zone in gameZones)
			{
				max = Math.Max(max, GameUserData.GetInt(zone, 0));
			}
			return max;
		}
	}
}
