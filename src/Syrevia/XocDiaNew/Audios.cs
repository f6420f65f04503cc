/*
 * Holds the audio clip names for this game as static string fields, so other code refers to a
 * sound by its field instead of repeating the literal name.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Syrevia.XocDiaNew
{
    public class Audios
    {
        public static string AUDIO_AN_BAI = "an_bai";
        public static string AUDIO_BOC_BAI = "boc_bai";
        public static string AUDIO_CHIA_BAI = "chia_bai";
        public static string AUDIO_DAT_TIEN = "dat_tien";
        public static string AUDIO_HA_BAI = "ha_bai";
        public static string AUDIO_LOSE = "lose";
        public static string AUDIO_MO_BAT = "mo_bat";
        public static string AUDIO_TICK_TOCK = "tick_tock_loop";
        public static string AUDIO_WINNER = "winer";
        public static string AUDIO_XEP_BAI = "xep_bai";
        public static string AUDIO_XOC_DIA = "xoc_dia";
    }
}
