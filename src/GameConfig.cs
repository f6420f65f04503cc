/// <summary>
/// Build constants of the client.
/// </summary>
public static class GameConfig
{
	public static int CLIENT_VERSION = 1;

	/// <summary>App token sent with Facebook logins; none is built into this client.</summary>
	public static string FACEBOOK_ACCESS_TOKEN = string.Empty;

	/// <summary>Games to play, in all zones or in one, before the review-gated features show.</summary>
	public static int TOTAL_ALL_GAME_PLAYED_FOR_ACTIVE = 10;
	public static int TOTAL_ONE_GAME_PLAYED_FOR_ACTIVE = 5;

	public static string ANDROID_URL = "http://cardgame.example/android";
}
