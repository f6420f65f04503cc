/*
 * Loads the JSON text asset StaticConfig from Resources. Each recognised key's value goes to a
 * GameUserData setter picked from a fixed table, and LoadConfigFinish is raised afterwards. Values
 * arrive as text with their surrounding quotes removed. Switches become true only for "1", maxRoom
 * is parsed as a whole number, and videoHelpUrl holds nested JSON that is split out per game zone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syrevia.Utility.UI
{
	/// <summary>
	/// The client's static settings (Resources/StaticConfig): texts, numbers and feature switches,
	/// stored through GameUserData for the screens to read.
	/// </summary>
	public class StaticConfig : MonoBehaviour
	{
		/// <summary>
		/// Becomes true only after GetStaticConfig has gone through every key without throwing;
		/// nothing here sets it back to false.
		/// </summary>
		public static bool LoadConfigFinish;

		private static StaticConfig instance;

		/// <summary>
		/// Keys missing from the asset leave their GameUserData values untouched. A switch written
		/// as "0", "true" or "yes" stores false; only "1" stores true.
		/// </summary>
		private static readonly Dictionary<string, Action<string>> settings = new Dictionary<string, Action<string>>
		{
			{ "appReviewFinished", v => GameUserData.SetAppInReviewStatus(v == "1") },
			{ "hotlineAndVersion", GameUserData.SetHotlineAndVersion },
			{ "ageIconText", GameUserData.SetAgeIconText },
			{ "cskhNumber", GameUserData.SetCSKHNumber },
			{ "fanPage", GameUserData.SetFanPage },
			{ "webSite", GameUserData.SetWebSite },
			{ "smsForgotPasswordNumber", GameUserData.SetSmsForgotPasswordNumber },
			{ "smsForgotPasswordContent", GameUserData.SetSmsForgotPasswordContent },
			{ "quickSmsActive", v => GameUserData.SetQuickSmsActive(v == "1") },
			{ "fbInviteEnable", v => GameUserData.SetFBInviteEnable(v == "1") },
			{ "fbLikeEnable", v => GameUserData.SetFBLikeEnable(v == "1") },
			{ "fbShareEnable", v => GameUserData.SetFBShareEnable(v == "1") },
			{ "gameMiniEnable", v => GameUserData.SetGameMiniEnable(v == "1") },
			{ "gameMiniTaiXiuEnable", v => GameUserData.SetGameMiniTaiXiuEnable(v == "1") },
			{ "chatPopupEnable", v => GameUserData.SetChatPopupEnable(v == "1") },
			{ "onlineGiftEnable", v => GameUserData.SetOnlineGiftEnable(v == "1") },
			{ "menuFreeGiftEnable", v => GameUserData.SetMenuFreeGiftEnable(v == "1") },
			{ "webDoiThuong", GameUserData.SetWebDoiThuongUrl },
			{ "videoHelpUrl", SetVideoHelpUrls },
			{ "maxRoom", v => GameUserData.SetMaxRoom(int.Parse(v)) },
			{ "quickSmsVT", GameUserData.SetQuickSmsVT },
			{ "quickSmsVN", GameUserData.SetQuickSmsVN },
			{ "quickSmsMB", GameUserData.SetQuickSmsMB },
			{ "quickSmsNumber", GameUserData.SetQuickSmsNumber },
			{ "forgotPasswordGuide", GameUserData.SetForgotPasswordGuide },
			{ "registerLimitMessage", GameUserData.SetRegisterLimitMessage },
			{ "notificationScreenGameList", GameUserData.SetNotificationScreenGameList },
			{ "activeNapTienSms", v => GameUserData.SetActiveNapTienSms(v == "1") },
			{ "activeNapTienCard", v => GameUserData.SetActiveNapTienCard(v == "1") },
			{ "activeNapTienInApp", v => GameUserData.SetActiveNapTienInApp(v == "1") },
			// Empty while Siling top-up is open; otherwise the message shown while it is closed.
			{ "activeNapSiling", GameUserData.SetActiveNapSiling },
			{ "fbShareLink", GameUserData.SetFBShareLink },
			{ "fbIcon", GameUserData.SetFBIcon },
			{ "fbInviteTitle", GameUserData.SetFBInviteTitle },
			{ "fbInviteMessage", GameUserData.SetFBInviteMessage }
		};

		/// <summary>The rules-video link of each game, by zone name.</summary>
		private static void SetVideoHelpUrls(string urls)
		{
			// The value is the text of a JSON object keyed by zone name. Zones it lacks keep their
			// current link, and keys that are not game zones are ignored.
			JSONObject byZone = new JSONObject(urls);
			foreach (string zone in Util.gameZones)
			{
				if (byZone.HasField(zone))
				{
					GameUserData.SetVideoHelpUrl(zone, byZone[zone].ToString().Trim('"'));
				}
			}
		}

		public static StaticConfig Instance
		{
			get
			{
				if (instance == null)
				{
					// Unity treats a destroyed component as null here, so a new host object is
					// made once the old one is gone.
					instance = new GameObject("StaticConfig").AddComponent<StaticConfig>();
				}
				return instance;
			}
		}

		/// <summary>Reads the settings and stores each one it holds, then marks them loaded.</summary>
		public static void GetStaticConfig()
		{
			JSONObject config = new JSONObject(Resources.Load<TextAsset>("StaticConfig").text);
			foreach (KeyValuePair<string, Action<string>> setting in settings)
			{
				if (config.HasField(setting.Key))
				{
					// ToString gives the value's JSON text, and trimming the quotes lets "1" match
					// the comparisons in the table. A maxRoom that is not a whole number makes
					// int.Parse throw, which ends the loop before LoadConfigFinish is set.
					setting.Value(config[setting.Key].ToString().Trim('"'));
				}
			}
			LoadConfigFinish = true;
		}
	}
}
