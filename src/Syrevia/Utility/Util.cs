using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Utility
{
	public static class Util
	{
		internal static readonly string[] gameZones =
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
	
		/// <summary>
		/// Puts a player's avatar into the image: a picture address is downloaded, a number is one
		/// of the built-in avatars.
		/// </summary>
		public static IEnumerator LoadAvatar(Image image, string avatar)
		{
			if (string.IsNullOrEmpty(avatar))
			{
				yield break;
			}
			if (avatar.StartsWith("http"))
			{
				WWW www = new WWW(avatar);
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					Texture2D texture = www.texture;
					image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				}
			}
			else if (int.TryParse(avatar, out int avatarId))
			{
				image.sprite = GameUserData.getAvata(avatarId);
			}
		}
	}
}
