/*
 * Stores the player's login details, client settings and server-supplied feature switches in Unity
 * PlayerPrefs, as one static accessor pair per key. Each getter reads its key and falls back to a
 * built-in default when the key is absent or holds 0. Each setter writes the key and calls
 * PlayerPrefs.Save so the value is flushed at once. Many feature getters first call
 * IsAppReviewFinished and report off until it returns true. The register-limit and hidden-news
 * helpers also read the local date, so their results change when the day changes.
 */
using UnityEngine;

public static class GameUserData
{
	/// <summary>
	/// Key names are public mutable statics, not consts, so reassigning one at runtime moves every
	/// accessor that uses it to a different key. Renaming one strands values already saved on
	/// devices under the old name.
	/// </summary>
	public static string PlayerPrefsLoginTypeKey = "syrevia_logintype";
	public static string PlayerPrefsSocialIDKey = "syrevia_socialid";
	public static string PlayerPrefsSocialNameKey = "syrevia_socialname";
	public static string PlayerPrefsUserIDKey = "syrevia_userid";
	public static string PlayerPrefsUserNameKey = "syrevia_username";
	public static string PlayerPrefsUserTokenKey = "syrevia_usertoken";
	public static string PlayerPrefsPasswordKey = "syrevia_password";
	public static string PlayerPrefsPlayerNameKey = "syrevia_playername";
	public static string PlayerPrefsPlayerGoldKey = "syrevia_playergold";
	public static string PlayerPrefsIsNewPlayerKey = "syrevia_isnewplayer";
	public static string PlayerPrefsUserAvatarKey = "syrevia_useravatar";
	public static string PlayerPrefsLastJoinZone = "syrevia_lastJoinZone";
	public static string PlayerPrefsEnterGame = "syrevia_entergame";
	public static string PlayerPrefsSfsHost = "syrevia_sfshost";
	public static string PlayerPrefsSfsPort = "syrevia_sfsport";
	public static string PlayerPrefsIsRememberUsername = "syrevia_isrememberusername";
	public static string PlayerPrefsIsAutoLogin = "syrevia_isAutoLogin";
	public static string PlayerPrefsLastLoginType = "syrevia_lastLoginType";
	public static string PlayerPrefsSound = "syrevia_sound";
	public static string PlayerPrefsMusic = "syrevia_music";
	public static string PlayerPrefsVibrate = "syrevia_vibrate";
	public static string PlayerPrefsBlockInvite = "syrevia_blockinvite";
	/// <summary>
	/// These two keys differ from the rest: each key string is the field's own name, without the
	/// shared prefix.
	/// </summary>
	public static string PlayerPrefsSmsNetwork = "PlayerPrefsSmsNetwork";
	public static string PlayerPrefsSelectedCurrency = "PlayerPrefsSelectedCurrency";
	public static string PlayerPrefsIsNewMember = "syrevia_isNewMember";
	public static string PlayerPrefsGameServerId = "syrevia_gameserverid";
	public static string PlayerPrefsFanPage = "syrevia_fanpage";
	public static string PlayerPrefsWebSite = "syrevia_website";
	public static string PlayerPrefsMaxRoom = "syrevia_maxroom";
	public static string PlayerPrefsSmsForgotPasswordContent = "syrevia_smsForgotPasswordContent";
	public static string PlayerPrefsSmsForgotPasswordNumber = "syrevia_smsForgotPasswordNumber";
	public static string PlayerPrefsCSKHNumber = "syrevia_cskhNumber";

	//	QUICK SMS SETTING
	public static string PlayerPrefsQuickSmsNumber = "syrevia_quicksmsnumber";
	public static string PlayerPrefsQuickSmsDefault = "syrevia_quicksmsdefault";
	public static string PlayerPrefsQuickSmsVT = "syrevia_quicksmsvt";
	public static string PlayerPrefsQuickSmsVN = "syrevia_quicksmsvn";
	public static string PlayerPrefsQuickSmsMB = "syrevia_quicksmsmb";
	public static string PlayerPrefsQuickSmsActive = "syrevia_quicksmsactive";

	public static string PlayerPrefsIOSUUID = "syrevia_ios_uuid";

	public static string PlayerPrefsAppReviewFinished = "syrevia_appreviewfinished";
	public static string PlayerPrefsHotlineAndVersion = "syrevia_hotline_version";
	public static string PlayerPrefsConfirmGetUUIDMessage = "syrevia_confirmgetuuidmessage";
	public static string PlayerPrefsForgotPasswordGuide = "syrevia_forgotpasswordguide";
	
	public static string PlayerPrefsDateRegister = "syrevia_dateregister";
	public static string PlayerPrefsMaxRegisterAccountPerDay = "syrevia_maxregiseteraccountperday";
	public static string PlayerPrefsCreatedAccount = "syrevia_createdaccount";
	public static string PlayerPrefsRegisterLimitMessage = "syrevia_registerlimitmessage";


	public static string PlayerPrefsVideoHelpUrl = "syrevia_videohelpurl";
	public static string PlayerPrefsKing7NotificationScreenGameList = "syrevia_notificationscreengamelist";
	public static string PlayerPrefsKing7WebDoiThuong = "syrevia_webdoithuong";
	public static string PlayerPrefsFreeSilingCash = "syrevia_freesilingcash";
	public static string PlayerPrefsActiveNapTienSms = "syrevia_activenaptiensms";
	public static string PlayerPrefsActiveNapTienCard = "syrevia_activenaptiencard";
	public static string PlayerPrefsActiveNapTienInApp = "syrevia_activenaptieninapp";
	public static string PlayerPrefsActiveNapTienSiling = "syrevia_activenaptien_siling";
	public static string PlayerPrefsServerPing = "syrevia_serverping";
	public static string PlayerPrefsHideNews = "syrevia_hidenews";
	public static string PlayerPrefsLoadNotification = "syrevia_loadnotification";

	public static string PlayerPrefsFBShareLink = "syrevia_fbsharelink";
	public static string PlayerPrefsFBIcon = "syrevia_fbicon";
	public static string PlayerPrefsFBInviteMessage = "syrevia_fb_invite_message";
	public static string PlayerPrefsFBInviteTitle = "syrevia_fb_invite_title";
	public static string PlayerPrefsLoginDailyCount = "syrevia_logindailycount";
	public static string PlayerPrefsFBInviteEnable = "syrevia_fb_invite_enable";
	public static string PlayerPrefsFBLikeEnable = "syrevia_fb_like_enable";
	public static string PlayerPrefsFBShareEnable = "syrevia_fb_share_enable";
	public static string PlayerPrefsMenuFreeGiftEnable = "syrevia_menu_free_giftcode_enable";
	public static string PlayerPrefsGameMiniEnable = "syrevia_game_mini_enable";
	public static string PlayerPrefsGameMiniTaiXiuEnable = "syrevia_game_mini_taixiu_enable";
	public static string PlayerPrefsGameMiniQuaySoEnable = "syrevia_game_mini_quayso_enable";
	public static string PlayerPrefsGameMiniTheCaoEnable = "syrevia_game_mini_thecao_enable";
	public static string PlayerPrefsChatPopupEnable = "syrevia_chatpopup_enable";
	public static string PlayerPrefsOnlineGiftEnable = "syrevia_online_gift_enable";
	public static string PlayerPrefsAgeIconText = "syrevia_age_icon_text";
	public static string PlayerPrefsGoogleProjectCode = "syrevia_google_project_code";

    /// <summary>
    /// Login type codes are 1, 2 and 0; LOGIN_ACCOUNT has no initializer, so it is 0. That is also
    /// what lastLoginType returns when nothing was stored.
    /// </summary>
    public static int LOGIN_SOCIAL = 1;
    public static int LOGIN_CHOI_NGAY = 2;
    public static int LOGIN_ACCOUNT;
    
    /// <summary>
    /// Any stored login type other than exactly "login" counts as social, including the empty
    /// string returned when the key was never set.
    /// </summary>
    public static bool isLoginSocial()
    {
        return getLoginType() != "login";
    }

	/// <summary>
	/// Generic string read for callers that pass their own key; a missing key yields string.Empty.
	/// </summary>
	public static string  GetString(string key)
	{
		if( PlayerPrefs.HasKey(key) ) 
		{
			return PlayerPrefs.GetString(key);
		}
		
		return string.Empty;
	}
	
	public static void SetString(string key, string val)
	{
		PlayerPrefs.SetString(key, val);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Unlike PlayerPrefs.GetInt without a default, this lets callers tell an absent key apart from
	/// a stored 0 by choosing defaultVal.
	/// </summary>
	public static int GetInt(string key, int defaultVal)
	{
		if( PlayerPrefs.HasKey(key) ) 
		{
			return PlayerPrefs.GetInt(key);
		}
		
		return defaultVal;	
	}
	
	public static void SetInt(string key, int val)
	{
		PlayerPrefs.SetInt(key, val);
		PlayerPrefs.Save();
	}
	
	public static string getLoginType() 
	{
		return PlayerPrefs.GetString(PlayerPrefsLoginTypeKey);
	}
	
	public static void setLoginType(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsLoginTypeKey, val);
		PlayerPrefs.Save();
	}
	
	public static string getSocialID() 
	{
		return PlayerPrefs.GetString(PlayerPrefsSocialIDKey);
	}
	
	public static void setSocialID(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsSocialIDKey, val);
		PlayerPrefs.Save();
	}
	
	public static string getSocialName() 
	{
		return PlayerPrefs.GetString(PlayerPrefsSocialNameKey);
	}
	
	public static void setSocialName(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsSocialNameKey, val);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Social logins return the social ID instead of the stored user name, so when no login type is
	/// set this returns getSocialID().
	/// </summary>
	public static string getUserName() 
	{
        if (isLoginSocial())
        {
            return getSocialID();
        }
		
		return PlayerPrefs.GetString(PlayerPrefsUserNameKey);
	}
	
	public static void setUserName(string val)
	{
        PlayerPrefs.SetString(PlayerPrefsUserNameKey, val);
		PlayerPrefs.Save();
	}
	
	public static string getUserID() 
	{
		return PlayerPrefs.GetString(PlayerPrefsUserIDKey);
	}
	
	public static void setUserID(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsUserIDKey, val);
		PlayerPrefs.Save();
	}
	
	public static string getUserToken() 
	{
		return PlayerPrefs.GetString(PlayerPrefsUserTokenKey);
	}
	
	public static void setUserToken(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsUserTokenKey, val);
		PlayerPrefs.Save();
	}
	
	public static string getUserAvatar() 
	{
		return PlayerPrefs.GetString(PlayerPrefsUserAvatarKey);
	}
	
	public static void setUserAvatar(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsUserAvatarKey, val);
		PlayerPrefs.Save();
	}
	
	public static string getPassword() 
	{
		return PlayerPrefs.GetString(PlayerPrefsPasswordKey);
	}
	
	public static void setPassword(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsPasswordKey, val);
		PlayerPrefs.Save();
	}
	
	public static string getPlayerName() 
	{
		return PlayerPrefs.GetString(PlayerPrefsPlayerNameKey);
	}
	
	public static void setPlayerName(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsPlayerNameKey, val);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// A stored 0, or no key at all, since GetInt then returns 0, means new; any other value means
	/// not new.
	/// </summary>
	public static bool isNewPlayer() 
	{
		return PlayerPrefs.GetInt(PlayerPrefsIsNewPlayerKey) == 0;
	}
	
	/// <summary>
	/// Marks the player as no longer new by writing 1, the value isNewPlayer treats as not new.
	/// </summary>
	public static void UpdateNewPlayer()
	{
		PlayerPrefs.SetInt(PlayerPrefsIsNewPlayerKey, 1);
	}
	
	/// <summary>
	/// Clears the new-player flag, then stores the gold amount; only setPlayerGold calls Save.
	/// </summary>
	public static void newPlayerAddGold(float gold)
	{
		PlayerPrefs.SetInt(PlayerPrefsIsNewPlayerKey, 1);
		setPlayerGold(gold);
	}
	
	/// <summary>
	/// Gold is stored as a float and cast to int, which truncates toward zero: a stored 1234.9
	/// reads as 1234.
	/// </summary>
	public static int getPlayerGold() 
	{
		return (int)PlayerPrefs.GetFloat(PlayerPrefsPlayerGoldKey);
	}
	
	/// <summary>
	/// Formats with the "n0" pattern and the current culture, so 1234567 becomes "1,234,567" under
	/// en-US. Other cultures use their own group separator.
	/// </summary>
	public static string getPlayerGoldAsString() 
	{
		return string.Format ("{0:n0}", getPlayerGold());
	}
	
	public static void setPlayerGold(float val)
	{
		PlayerPrefs.SetFloat(PlayerPrefsPlayerGoldKey, val);
		PlayerPrefs.Save();
	}

    /// <summary>
    /// True only for a stored 1; an unset key reads as 0 and so as false.
    /// </summary>
    public static bool isRememberUsername()
    {
        return PlayerPrefs.GetInt(PlayerPrefsIsRememberUsername) == 1;
    }

    public static void setIsRememberUsername(bool val)
    {
        PlayerPrefs.SetInt(PlayerPrefsIsRememberUsername, val ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool isAutoLogin()
    {
        return PlayerPrefs.GetInt(PlayerPrefsIsAutoLogin) == 1;
    }

    public static void setIsAutoLogin(bool val)
    {
        PlayerPrefs.SetInt(PlayerPrefsIsAutoLogin, val ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static int lastLoginType()
    {
        return PlayerPrefs.GetInt(PlayerPrefsLastLoginType);
    }

    public static void setLastLoginType(int val)
    {
        PlayerPrefs.SetInt(PlayerPrefsLastLoginType, val);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Toggles the setting: it reads the current state, writes the opposite as 0 or 1, and returns
    /// the new state. With no stored key and IsAppReviewFinished false, the current state is off,
    /// so the first call writes 1 and returns true.
    /// </summary>
    public static bool SetSound()
    {
        PlayerPrefs.SetInt(PlayerPrefsSound, IsSoundOn() ? 0 : 1);
        PlayerPrefs.Save();
        return IsSoundOn();
    }

    /// <summary>
    /// An explicit stored value wins. Only before the first toggle does the default follow
    /// IsAppReviewFinished.
    /// </summary>
    public static bool IsSoundOn()
    {
        if (PlayerPrefs.HasKey(PlayerPrefsSound))
        {
            return (PlayerPrefs.GetInt(PlayerPrefsSound) == 1);
        }

		return IsAppReviewFinished();
    }

    /// <summary>
    /// Same toggle pattern as SetSound, applied to the music key.
    /// </summary>
    public static bool SetMusic()
    {
        PlayerPrefs.SetInt(PlayerPrefsMusic, IsMusicOn() ? 0 : 1);
        PlayerPrefs.Save();
        return IsMusicOn();
    }

    public static bool IsMusicOn()
    {
        if (PlayerPrefs.HasKey(PlayerPrefsMusic))
        {
            return (PlayerPrefs.GetInt(PlayerPrefsMusic) == 1);
        }

		return IsAppReviewFinished();
    }

    /// <summary>
    /// Same toggle pattern as SetSound, applied to the vibrate key.
    /// </summary>
    public static bool SetVibrate()
    {
        PlayerPrefs.SetInt(PlayerPrefsVibrate, IsVibrateOn() ? 0 : 1);
        PlayerPrefs.Save();
        return IsVibrateOn();
    }

    public static bool IsVibrateOn()
    {
        if (PlayerPrefs.HasKey(PlayerPrefsVibrate))
        {
            return (PlayerPrefs.GetInt(PlayerPrefsVibrate) == 1);
        }

		return IsAppReviewFinished();
    }

	/// <summary>
	/// Loads from a Resources folder path built from the id, so id 3 loads "Avata/avata_3".
	/// Resources.Load returns null when no such sprite exists.
	/// </summary>
	public static Sprite getAvata(int avataid)
	{
		return Resources.Load<Sprite>( string.Format("Avata/avata_{0}", avataid) );
	}

	public static string getLastJoinZone() 
	{
		return PlayerPrefs.GetString(PlayerPrefsLastJoinZone);
	}
	
	public static void setLastJoinZone(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsLastJoinZone, val);
		PlayerPrefs.Save();
	}

	public static string getEnterGame() 
	{
		return PlayerPrefs.GetString(PlayerPrefsEnterGame);
	}
	
	public static void setEnterGame(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsEnterGame, val);
		PlayerPrefs.Save();
	}

	public static string getSfsHost() 
	{
		return PlayerPrefs.GetString(PlayerPrefsSfsHost);
	}
	
	public static void setSfsHost(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsSfsHost, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns 0 when no port has been stored.
	/// </summary>
	public static int getSfsPort() 
	{
		return PlayerPrefs.GetInt(PlayerPrefsSfsPort);
	}
	
	public static void setSfsPort(int val)
	{
		PlayerPrefs.SetInt(PlayerPrefsSfsPort, val);
		PlayerPrefs.Save();
	}

	public static string getGameServerId() 
	{
		return PlayerPrefs.GetString(PlayerPrefsGameServerId);
	}

	public static void setGameServerId(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsGameServerId, val);
		PlayerPrefs.Save();
	}

	public static int getSmsNetwork() 
	{
		return PlayerPrefs.GetInt(PlayerPrefsSmsNetwork);
	}

	public static void setSmsNetwork(int val)
	{
		PlayerPrefs.SetInt(PlayerPrefsSmsNetwork, val);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The unset default is the inverse of the other toggles: invites count as blocked while
	/// IsAppReviewFinished is false.
	/// </summary>
	public static bool IsBlockInvite()
	{
		if( PlayerPrefs.HasKey(PlayerPrefsBlockInvite) ) 
		{
			return PlayerPrefs.GetInt(PlayerPrefsBlockInvite) == 1;
		}
		return !IsAppReviewFinished();
	}
	
	/// <summary>
	/// Toggles IsBlockInvite, including its review-based default, and returns the state after the
	/// write.
	/// </summary>
	public static bool SetBlockInvite()
	{
        PlayerPrefs.SetInt(PlayerPrefsBlockInvite, IsBlockInvite() ? 0 : 1);
		PlayerPrefs.Save();
		
		return IsBlockInvite();
	}

	/// <summary>
	/// Returns a fixed value and does not read the key that setSelectedCurrency writes.
	/// </summary>
	public static string getSelectedCurrency()
	{
		return "KMK";
	}
	
	public static void setSelectedCurrency(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsSelectedCurrency, val);
		PlayerPrefs.Save();
	}

	// IS NEW MEMBER
	public static bool IsNewMember()
	{
		return PlayerPrefs.GetInt(PlayerPrefsIsNewMember) == 0;
	}
	
	public static void SetIsNewMember(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsIsNewMember, val ? 0 : 1);
		PlayerPrefs.Save();
	}

	public static string GetFanPage() 
	{
		return PlayerPrefs.GetString(PlayerPrefsFanPage);
	}
	
	public static void SetFanPage(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsFanPage, val);
		PlayerPrefs.Save();
	}

	public static string GetWebSite() 
	{
		return PlayerPrefs.GetString(PlayerPrefsWebSite);
	}
	
	public static void SetWebSite(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsWebSite, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A stored 0 is treated as unset and replaced by 48, so a stored 10 returns 10 and an unset
	/// key returns 48.
	/// </summary>
	public static int GetMaxRoom() 
	{
		return (PlayerPrefs.GetInt(PlayerPrefsMaxRoom) !=0 ) ? PlayerPrefs.GetInt(PlayerPrefsMaxRoom) : 48;
	}
	
	/// <summary>
	/// Maps 0 to 48 before storing, matching the getter's fallback; negative values are stored as
	/// given.
	/// </summary>
	public static void SetMaxRoom(int val)
	{
		if( val ==0 ) val = 48;
		PlayerPrefs.SetInt(PlayerPrefsMaxRoom, val);
		PlayerPrefs.Save();
	}

	public static string GetSmsForgotPasswordContent()
	{
		return PlayerPrefs.GetString(PlayerPrefsSmsForgotPasswordContent);
	}
	
	public static void SetSmsForgotPasswordContent(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsSmsForgotPasswordContent, val);
		PlayerPrefs.Save();
	}

	public static string GetSmsForgotPasswordNumber()
	{
		return PlayerPrefs.GetString(PlayerPrefsSmsForgotPasswordNumber);
	}
	
	public static void SetSmsForgotPasswordNumber(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsSmsForgotPasswordNumber, val);
		PlayerPrefs.Save();
	}

	public static string GetCSKHNumber()
	{
		return PlayerPrefs.GetString(PlayerPrefsCSKHNumber);
	}
	
	public static void SetCSKHNumber(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsCSKHNumber, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Falls back to the built-in template only when the key is absent. An explicitly stored empty
	/// string is returned as is. The bracketed placeholders in the template are not filled in here.
	/// </summary>
	public static string GetQuickSmsVT()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsQuickSmsVT)) ? PlayerPrefs.GetString(PlayerPrefsQuickSmsVT) : "MW 10000 TP6 NAP [userId]/[currency]";
	}
	
	public static void SetQuickSmsVT(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsQuickSmsVT, val);
		PlayerPrefs.Save();
	}

	public static string GetQuickSmsVN()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsQuickSmsVN)) ? PlayerPrefs.GetString(PlayerPrefsQuickSmsVN) : "MW TP6 NAP10 [userId]/[currency]";
	}
	
	public static void SetQuickSmsVN(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsQuickSmsVN, val);
		PlayerPrefs.Save();
	}

	public static string GetQuickSmsMB()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsQuickSmsMB)) ? PlayerPrefs.GetString(PlayerPrefsQuickSmsMB) : "MW TP6 NAP10 [userId]/[currency]";
	}
	
	public static void SetQuickSmsMB(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsQuickSmsMB, val);
		PlayerPrefs.Save();
	}

	public static string GetQuickSmsDefault()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsQuickSmsDefault)) ? PlayerPrefs.GetString(PlayerPrefsQuickSmsDefault) : "MW 10000 TP6 NAP [userId]/[currency]";
	}
	
	public static void SetQuickSmsDefault(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsQuickSmsDefault, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Unlike the template getters, this also falls back when the stored value is an empty string,
	/// because it tests IsNullOrEmpty rather than HasKey.
	/// </summary>
	public static string GetQuickSmsNumber()
	{
		return (!string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsQuickSmsNumber))) ? PlayerPrefs.GetString(PlayerPrefsQuickSmsNumber) : "9029";
	}
	
	public static void SetQuickSmsNumber(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsQuickSmsNumber, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Both conditions must hold: IsAppReviewFinished must be true, and a 1 must be stored. An
	/// unset key means inactive.
	/// </summary>
	public static bool IsQuickSmsActive()
	{
		if (!IsAppReviewFinished())
		{
			return false;
		}
		
		return (PlayerPrefs.HasKey(PlayerPrefsQuickSmsActive)) ? PlayerPrefs.GetInt(PlayerPrefsQuickSmsActive) == 1 : false;
	}
	
	public static void SetQuickSmsActive(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsQuickSmsActive, val ? 1 : 0);
		PlayerPrefs.Save();
	}

	// FOR IOS
	public static bool HasIOSUUID()
	{
		return !string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsIOSUUID));
	}

	/// <summary>
	/// Lazily creates the identifier. On the first call, or whenever the stored value is empty, a
	/// new GUID string is generated and saved through SetIOSUUID. Later calls return that same
	/// saved value.
	/// </summary>
	public static string GetIOSUUID()
	{
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsIOSUUID)))
		{
			SetIOSUUID(System.Guid.NewGuid().ToString());
		}

		return PlayerPrefs.GetString(PlayerPrefsIOSUUID);
	}

	public static void SetIOSUUID(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsIOSUUID, val);
		PlayerPrefs.Save();	
	}

	/// <summary>
	/// Falls back to the built-in text only when the key is absent.
	/// </summary>
	public static string GetHotlineAndVersion() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsHotlineAndVersion)) ? PlayerPrefs.GetString(PlayerPrefsHotlineAndVersion) : "v1.0 Hotline: 0900 000 000";
	}
	
	public static void SetHotlineAndVersion(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsHotlineAndVersion, val);
		PlayerPrefs.Save();
	}

	public static string GetConfirmUUIDMessage() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsConfirmGetUUIDMessage)) ? PlayerPrefs.GetString(PlayerPrefsConfirmGetUUIDMessage) : "Ứng dụng sẽ sử dụng thông tin thiết bị của bạn làm thông tin đăng nhập ?";
	}
	
	public static void SetConfirmUUIDMessage(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsConfirmGetUUIDMessage, val);
		PlayerPrefs.Save();
	}

	public static string GetForgotPasswordGuide() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsForgotPasswordGuide)) ? PlayerPrefs.GetString(PlayerPrefsForgotPasswordGuide) : "Vui lòng nhập tên đăng nhập của bạn. Mật khẩu sẽ được gửi về số điện thoại bạn đã đăng ký. (Phí dịch vụ 1000vnđ)";
	}
	
	public static void SetForgotPasswordGuide(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsForgotPasswordGuide, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns true only when a 1 is stored and the play-count gate is passed. The gate applies
	/// only when both GameConfig thresholds are above 0. It then returns false while the total from
	/// Util.CountTotalGamePlayed is below the all-game threshold and the count from
	/// Util.CountMaxGamePlayed is also below the one-game threshold. With thresholds 20 and 5,
	/// counts 12 and 3 give false, while counts 12 and 6 give true.
	/// </summary>
	public static bool IsAppReviewFinished()
	{
		bool isReviewFinished = false;

		if (PlayerPrefs.HasKey(PlayerPrefsAppReviewFinished))
		{
			 isReviewFinished = (PlayerPrefs.GetInt(PlayerPrefsAppReviewFinished) == 1);
		}

		if (!isReviewFinished)
		{
			return false;
		}
		else
		{
			// Either threshold at 0 or below disables the play-count gate, so the stored flag
			// alone decides.
			if (GameConfig.TOTAL_ALL_GAME_PLAYED_FOR_ACTIVE > 0 && GameConfig.TOTAL_ONE_GAME_PLAYED_FOR_ACTIVE > 0)
			{
				// Both counts must fall short to block; reaching either threshold is enough to
				// pass.
				if (GameConfig.TOTAL_ALL_GAME_PLAYED_FOR_ACTIVE > Syrevia.Utility.Util.CountTotalGamePlayed() && GameConfig.TOTAL_ONE_GAME_PLAYED_FOR_ACTIVE > Syrevia.Utility.Util.CountMaxGamePlayed())
				{
					return false;
				}
			}
		}

		return isReviewFinished;
	}

	/// <summary>
	/// Passing true writes 1, which IsAppReviewFinished reads as finished.
	/// </summary>
	public static void SetAppInReviewStatus(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsAppReviewFinished, val ? 1 : 0);
		PlayerPrefs.Save();	
	}

	public static string GetRegisterLimitMessage()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsRegisterLimitMessage)) ? PlayerPrefs.GetString(PlayerPrefsRegisterLimitMessage) : "Bạn đã tạo quá 2 account cho phép trong 1 ngày";
	}
	
	public static void SetRegisterLimitMessage(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsRegisterLimitMessage, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Counts registrations per local day. If the stored date is missing or differs from today, the
	/// count restarts at 1. Otherwise it is incremented. Today is stored in either case, and the
	/// date is compared as a "dd/MM/yyyy" string.
	/// </summary>
	public static void SetRegisterDate()
	{
		System.DateTime dtNow = System.DateTime.Now;
		// In .NET custom formats "/" is the culture's date separator, so the stored string depends
		// on the current culture. Comparisons stay consistent only while that culture is
		// unchanged.
		string dateNow = dtNow.ToString("dd/MM/yyyy");
		string registerDate = (PlayerPrefs.HasKey(PlayerPrefsDateRegister)) ? PlayerPrefs.GetString(PlayerPrefsDateRegister) : string.Empty;

		if (string.IsNullOrEmpty(registerDate) || registerDate != dateNow)
		{
			SetCreatedAccount(1);
		}
		else
		{
			AddCreatedAccount();
		}

		PlayerPrefs.SetString(PlayerPrefsDateRegister, dateNow);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A stored 0 counts as unset and gives 2; SetMaxRegisterAccountPerDay maps 0 to 2 the same
	/// way.
	/// </summary>
	public static int GetMaxRegisterAccountPerDay() 
	{
		return (PlayerPrefs.GetInt(PlayerPrefsMaxRegisterAccountPerDay) != 0 ) ? PlayerPrefs.GetInt(PlayerPrefsMaxRegisterAccountPerDay) : 2;
	}
	
	public static void SetMaxRegisterAccountPerDay(int val)
	{
		if( val ==0 ) val = 2;
		PlayerPrefs.SetInt(PlayerPrefsMaxRegisterAccountPerDay, val);
		PlayerPrefs.Save();
	}

	public static int GetCreatedAccount() 
	{
		return PlayerPrefs.GetInt(PlayerPrefsCreatedAccount);
	}
	
	/// <summary>
	/// Read-modify-write on the stored count; an unset count starts from 0, so the first call
	/// stores 1.
	/// </summary>
	public static void AddCreatedAccount()
	{
		int createdAccount = GetCreatedAccount();
		PlayerPrefs.SetInt(PlayerPrefsCreatedAccount, createdAccount + 1);
		PlayerPrefs.Save();
	}

	public static void SetCreatedAccount(int val)
	{
		PlayerPrefs.SetInt(PlayerPrefsCreatedAccount, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A new day, or no stored date, always allows registering. On the same day, it is allowed only
	/// while the limit exceeds the count. With the default limit of 2, two registrations today give
	/// 2 &gt; 2, which is false.
	/// </summary>
	public static bool IsRegisterActive()
	{
		System.DateTime dtNow = System.DateTime.Now;
		string dateNow = dtNow.ToString("dd/MM/yyyy");
		string registerDate = (PlayerPrefs.HasKey(PlayerPrefsDateRegister)) ? PlayerPrefs.GetString(PlayerPrefsDateRegister) : string.Empty;

		if (string.IsNullOrEmpty(registerDate) || registerDate != dateNow)
		{
			return true;
		}
		else
		{
			return GetMaxRegisterAccountPerDay() > GetCreatedAccount();
		}
	}

	/// <summary>
	/// Returns empty while IsAppReviewFinished is false. Each game has its own key: the value of
	/// PlayerPrefsVideoHelpUrl followed directly by gameName, with no separator.
	/// </summary>
	public static string GetVideoHelpUrl(string gameName)
	{
		if (!IsAppReviewFinished())
		{
			return string.Empty;
		}
		
		return (PlayerPrefs.HasKey(PlayerPrefsVideoHelpUrl + gameName)) ? PlayerPrefs.GetString(PlayerPrefsVideoHelpUrl + gameName) : string.Empty;
	}
	
	public static void SetVideoHelpUrl(string gameName, string val)
	{
		PlayerPrefs.SetString(PlayerPrefsVideoHelpUrl + gameName, val);
		PlayerPrefs.Save();
	}

	public static string GetNotificationScreenGameList() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsKing7NotificationScreenGameList)) ? PlayerPrefs.GetString(PlayerPrefsKing7NotificationScreenGameList) : "Syrevia đỉnh cao game bài, chơi nhiều thắng lớn.";
	}
	
	public static void SetNotificationScreenGameList(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsKing7NotificationScreenGameList, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns empty while IsAppReviewFinished is false, and also when nothing is stored.
	/// </summary>
	public static string GetWebDoiThuongUrl()
	{
		if (!IsAppReviewFinished())
		{
			return string.Empty;
		}
		
		return (PlayerPrefs.HasKey(PlayerPrefsKing7WebDoiThuong)) ? PlayerPrefs.GetString(PlayerPrefsKing7WebDoiThuong) : string.Empty;
	}
	
	public static void SetWebDoiThuongUrl(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsKing7WebDoiThuong, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// After the review gate, an unset key counts as active; only a stored value other than 1 turns
	/// it off.
	/// </summary>
	public static bool IsActiveNapTienSms()
	{
		if (!IsAppReviewFinished())
		{
			return false;
		}
		
		return (!PlayerPrefs.HasKey(PlayerPrefsActiveNapTienSms)) || PlayerPrefs.GetInt(PlayerPrefsActiveNapTienSms) == 1;
	}
	
	public static void SetActiveNapTienSms(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsActiveNapTienSms, val ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static bool IsActiveNapTienCard()
	{
		if (!IsAppReviewFinished())
		{
			return false;
		}
		
		return (!PlayerPrefs.HasKey(PlayerPrefsActiveNapTienCard)) || PlayerPrefs.GetInt(PlayerPrefsActiveNapTienCard) == 1;
	}
	
	public static void SetActiveNapTienCard(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsActiveNapTienCard, val ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Unlike the SMS and card variants there is no review gate: an unset key or a stored 1 means
	/// active.
	/// </summary>
	public static bool IsActiveNapTienInApp()
	{
		return (!PlayerPrefs.HasKey(PlayerPrefsActiveNapTienInApp)) || PlayerPrefs.GetInt(PlayerPrefsActiveNapTienInApp) == 1;
	}
	
	public static void SetActiveNapTienInApp(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsActiveNapTienInApp, val ? 1 : 0);
		PlayerPrefs.Save();
	}

	public static string GetServerPing() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsServerPing)) ? PlayerPrefs.GetString(PlayerPrefsServerPing) : "203.0.113.10";
	}
	
	public static void SetServerPing(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsServerPing, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Looks in today's key only, which is named by the prefix plus the "dd/MM/yyyy" date. It
	/// splits the value on ';' and needs an exact element match. For a value of
	/// "&lt;today&gt;;news_3;news_7", id 7 matches, while id 1 would not match a stored news_12.
	/// </summary>
	public static bool IsHideNew(int thongBaoId)
	{
		System.DateTime dtNow = System.DateTime.Now;
		string dateNow = dtNow.ToString("dd/MM/yyyy");
		string oldHideNews = (PlayerPrefs.HasKey(PlayerPrefsHideNews + dateNow)) ? PlayerPrefs.GetString(PlayerPrefsHideNews + dateNow) : string.Empty;
		
		return System.Array.IndexOf(oldHideNews.Split(';'), "news_" + thongBaoId.ToString()) >= 0;
	}

	/// <summary>
	/// Appends ";news_&lt;id&gt;" to today's list. When the list is empty it first seeds it with
	/// today's date string, so the first element is the date rather than an id. Calling twice with
	/// the same id appends it twice, which IsHideNew still treats as hidden.
	/// </summary>
	public static void SetHideThongBao(int thongBaoId)
	{
		System.DateTime dtNow = System.DateTime.Now;
		string dateNow = dtNow.ToString("dd/MM/yyyy");
		string oldHideNews = (PlayerPrefs.HasKey(PlayerPrefsHideNews + dateNow)) ? PlayerPrefs.GetString(PlayerPrefsHideNews + dateNow) : string.Empty;

		if (!oldHideNews.Contains(dateNow))
		{
			oldHideNews = dateNow;
		}

		oldHideNews = oldHideNews + ";news_" + thongBaoId.ToString();

		PlayerPrefs.SetString(PlayerPrefsHideNews + dateNow, oldHideNews);
		PlayerPrefs.Save();
	}

	public static void SetLoadNotification(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsLoadNotification, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Off while IsAppReviewFinished is false; otherwise only a stored 1 turns it on.
	/// </summary>
	public static bool IsLoadNotification()
	{
		if (!IsAppReviewFinished())
		{
			return false;
		}
		
		return (PlayerPrefs.HasKey(PlayerPrefsLoadNotification)) ? PlayerPrefs.GetInt(PlayerPrefsLoadNotification) == 1 : false;
	}

	/// <summary>
	/// Falls back to the built-in link only when the key is absent.
	/// </summary>
	public static string GetFBShareLink() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsFBShareLink)) ? PlayerPrefs.GetString(PlayerPrefsFBShareLink) : "http://cardgame.example/";
	}
	
	public static void SetFBShareLink(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsFBShareLink, val);
		PlayerPrefs.Save();
	}

	public static string GetFBIcon() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsFBIcon)) ? PlayerPrefs.GetString(PlayerPrefsFBIcon) : "https://my.cardgame.example/images/icon.png";
	}
	
	public static void SetFBIcon(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsFBIcon, val);
		PlayerPrefs.Save();
	}

	public static string GetFBInviteTitle() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsFBInviteTitle)) ? PlayerPrefs.GetString(PlayerPrefsFBInviteTitle) : "Syrevia đỉnh cao game bài";
	}
	
	public static void SetFBInviteTitle(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsFBInviteTitle, val);
		PlayerPrefs.Save();
	}

	public static string GetFBInviteMessage() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsFBInviteMessage)) ? PlayerPrefs.GetString(PlayerPrefsFBInviteMessage) : " mời bạn chơi game Syrevia!";
	}
	
	public static void SetFBInviteMessage(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsFBInviteMessage, val);
		PlayerPrefs.Save();
	}

	public static void SetLoginDailyCount(int val)
	{
		PlayerPrefs.SetInt(PlayerPrefsLoginDailyCount, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// True only when a count has been stored and it is above 0; GetBonusLoginCount returns 0 when
	/// unset.
	/// </summary>
	public static bool HasBonusLogin()
	{
		return PlayerPrefs.HasKey(PlayerPrefsLoginDailyCount) && PlayerPrefs.GetInt(PlayerPrefsLoginDailyCount) > 0;
	}

	public static int GetBonusLoginCount()
	{
		return PlayerPrefs.GetInt(PlayerPrefsLoginDailyCount);
	}

	public static void SetFBInviteEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsFBInviteEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Unset means disabled; only a stored 1 enables it.
	/// </summary>
	public static bool IsFBInviteEnable()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsFBInviteEnable)) ? PlayerPrefs.GetInt(PlayerPrefsFBInviteEnable) == 1 : false;
	}

	public static void SetFBLikeEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsFBLikeEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool IsFBLikeEnable()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsFBLikeEnable)) ? PlayerPrefs.GetInt(PlayerPrefsFBLikeEnable) == 1 : false;
	}

	public static void SetFBShareEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsFBShareEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool IsFBShareEnable()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsFBShareEnable)) ? PlayerPrefs.GetInt(PlayerPrefsFBShareEnable) == 1 : false;
	}

	public static void SetGameMiniEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsGameMiniEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// This switch is also gated by IsAppReviewFinished, unlike the TaiXiu and QuaySo switches
	/// below, which read their keys directly.
	/// </summary>
	public static bool IsGameMiniEnable()
	{
		if (!IsAppReviewFinished())
		{
			return false;
		}
		
		return (PlayerPrefs.HasKey(PlayerPrefsGameMiniEnable)) ? PlayerPrefs.GetInt(PlayerPrefsGameMiniEnable) == 1 : false;
	}

	public static void SetGameMiniTaiXiuEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsGameMiniTaiXiuEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool IsGameMiniTaiXiuEnable()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsGameMiniTaiXiuEnable)) ? PlayerPrefs.GetInt(PlayerPrefsGameMiniTaiXiuEnable) == 1 : false;
	}

	public static void SetGameMiniQuaySoEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsGameMiniQuaySoEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool IsGameMiniQuaySoEnable()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsGameMiniQuaySoEnable)) ? PlayerPrefs.GetInt(PlayerPrefsGameMiniQuaySoEnable) == 1 : false;
	}

	public static void SetGameMiniTheCaoEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsChatPopupEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool IsGameMiniTheCaoEnable()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsChatPopupEnable)) ? PlayerPrefs.GetInt(PlayerPrefsChatPopupEnable) == 1 : false;
	}

	public static void SetChatPopupEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsGameMiniTheCaoEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool IsChatPopupEnable()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsGameMiniTheCaoEnable)) ? PlayerPrefs.GetInt(PlayerPrefsGameMiniTheCaoEnable) == 1 : false;
	}

	public static void SetOnlineGiftEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsOnlineGiftEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Off while IsAppReviewFinished is false; an unset key also means off.
	/// </summary>
	public static bool IsOnlineGiftEnable()
	{
		if (!IsAppReviewFinished())
		{
			return false;
		}
		
		return (PlayerPrefs.HasKey(PlayerPrefsOnlineGiftEnable)) ? PlayerPrefs.GetInt(PlayerPrefsOnlineGiftEnable) == 1 : false;
	}

	public static void SetMenuFreeGiftEnable(bool val)
	{
		PlayerPrefs.SetInt(PlayerPrefsMenuFreeGiftEnable, val ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Off while IsAppReviewFinished is false; an unset key also means off.
	/// </summary>
	public static bool IsMenuFreeGiftEnable()
	{
		if (!IsAppReviewFinished())
		{
			return false;
		}
		
		return (PlayerPrefs.HasKey(PlayerPrefsMenuFreeGiftEnable)) ? PlayerPrefs.GetInt(PlayerPrefsMenuFreeGiftEnable) == 1 : false;
	}

	public static string GetAgeIconText() 
	{
		return (PlayerPrefs.HasKey(PlayerPrefsAgeIconText)) ? PlayerPrefs.GetString(PlayerPrefsAgeIconText) : string.Empty;
	}
	
	/// <summary>
	/// The icon is shown exactly when some non-empty text is stored.
	/// </summary>
	public static bool IsAgeIconVisible()
	{
		return !string.IsNullOrEmpty(GetAgeIconText());
	}
	
	public static void SetAgeIconText(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsAgeIconText, val);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The stored string is a message, not a flag: empty means active, and any non-empty text marks
	/// the feature inactive.
	/// </summary>
	public static void SetActiveNapSiling(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsActiveNapTienSiling, val);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Returns the text whose presence makes IsActiveNapSiling false, or empty when nothing is
	/// stored.
	/// </summary>
	public static string GetInActiveNapSilingMsg()
	{
		return PlayerPrefs.HasKey(PlayerPrefsActiveNapTienSiling) ? PlayerPrefs.GetString(PlayerPrefsActiveNapTienSiling) : string.Empty;
	}

	/// <summary>
	/// Active when the key is absent or holds an empty string; any stored text makes it inactive.
	/// </summary>
	public static bool IsActiveNapSiling()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsActiveNapTienSiling)) ? (string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsActiveNapTienSiling))) : true;
	}

	/// <summary>
	/// Returns empty when no code has been stored.
	/// </summary>
	public static string GetGoogleProjectCode()
	{
		return (PlayerPrefs.HasKey(PlayerPrefsGoogleProjectCode)) ? PlayerPrefs.GetString(PlayerPrefsGoogleProjectCode) : string.Empty;
	}
	
	public static void SetGoogleProjectCode(string val)
	{
		PlayerPrefs.SetString(PlayerPrefsGoogleProjectCode, val);
		PlayerPrefs.Save();
	}
}
