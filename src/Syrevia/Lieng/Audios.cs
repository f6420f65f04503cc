/*
 * Sound names for losing and winning, held as plain strings.
 */
namespace Syrevia.Lieng
{
	public class Audios
	{
		public static string AUDIO_LOSE = "lose";
		public static string AUDIO_WINNER = "winer";
	}
}
