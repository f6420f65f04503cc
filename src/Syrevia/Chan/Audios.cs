/*
 * Names the Chắn table's sound clips as static string fields that other code passes on to play:
 * plain effects and calls are single names, card voices are one-element arrays. The fields are not
 * readonly, so any code can reassign a clip name at run time.
 */
namespace Syrevia.Chan
{
    /// <summary>
    /// Sound clip names of the Chắn table. The table's own voices are under "chan/", where the
    /// server's result voices are too. A card's voice is a list of clips played one after another,
    /// so a saying can follow the card's name.
    /// </summary>
    public class Audios
    {
        /// <summary>
        /// These effect names carry no folder prefix, so they are looked up apart from the "chan/"
        /// voices below.
        /// </summary>
        public static string AUDIO_AN_BAI = "an_bai";
        public static string AUDIO_BOC_BAI = "boc_bai";
        public static string AUDIO_CHIA_BAI = "chia_bai";
        public static string AUDIO_DANH_BAI = "danh_bai";
        public static string AUDIO_LOSE = "lose";
        public static string AUDIO_WINNER = "winer";
        public static string AUDIO_XEP_BAI = "xep_bai";

        /// <summary>
        /// Spoken calls of the round, one clip each; AUDIO_TAY_DO is an array like the card voices,
        /// so it can be passed wherever a card voice is taken.
        /// </summary>
        public static string AUDIO_AN_GI_DANH_NAY = "chan/an_gi_danh_nay";
        public static string AUDIO_CHIU = "chan/chiu";
        public static string AUDIO_DUOI = "chan/duoi";
        public static string AUDIO_NHO_XA = "chan/nho_xa";
        public static string AUDIO_U_ROI = "chan/u_roi";
        public static string AUDIO_BO_TOM_OM_LEO = "chan/bo_tom_om_leo";
        public static string[] AUDIO_TAY_DO = { "chan/tay_do" };

        /// <summary>
        /// Card voices: chi chi, then each numeral from nhị to cửu in three suit variants (vawn,
        /// vajn, sach), 1 + 8 × 3 = 25 kinds, the count that Card's ids give at four copies a kind
        /// (100 / 4). Each array holds one clip; a saying is added by appending a clip to the
        /// array.
        /// </summary>
        public static string[] AUDIO_CHI_CHI = { "chan/chi_chi" };
        public static string[] AUDIO_NHI_VAWN = { "chan/nhi_vawn" };
        public static string[] AUDIO_NHI_VAJN = { "chan/nhi_vajn" };
        public static string[] AUDIO_NHI_SACH = { "chan/nhi_sach" };
        public static string[] AUDIO_TAM_VAWN = { "chan/tam_vawn" };
        public static string[] AUDIO_TAM_VAJN = { "chan/tam_vajn" };
        public static string[] AUDIO_TAM_SACH = { "chan/tam_sach" };
        public static string[] AUDIO_TU_VAWN = { "chan/tu_vawn" };
        public static string[] AUDIO_TU_VAJN = { "chan/tu_vajn" };
        public static string[] AUDIO_TU_SACH = { "chan/tu_sach" };
        public static string[] AUDIO_NGU_VAWN = { "chan/ngu_vawn" };
        public static string[] AUDIO_NGU_VAJN = { "chan/ngu_vajn" };
        public static string[] AUDIO_NGU_SACH = { "chan/ngu_sach" };
        public static string[] AUDIO_LUC_VAWN = { "chan/luc_vawn" };
        public static string[] AUDIO_LUC_VAJN = { "chan/luc_vajn" };
        public static string[] AUDIO_LUC_SACH = { "chan/luc_sach" };
        public static string[] AUDIO_THAT_VAWN = { "chan/that_vawn" };
        public static string[] AUDIO_THAT_VAJN = { "chan/that_vajn" };
        public static string[] AUDIO_THAT_SACH = { "chan/that_sach" };
        public static string[] AUDIO_BAT_VAWN = { "chan/bat_vawn" };
        public static string[] AUDIO_BAT_VAJN = { "chan/bat_vajn" };
        public static string[] AUDIO_BAT_SACH = { "chan/bat_sach" };
        public static string[] AUDIO_CUU_VAWN = { "chan/cuu_vawn" };
        public static string[] AUDIO_CUU_VAJN = { "chan/cuu_vajn" };
        public static string[] AUDIO_CUU_SACH = { "chan/cuu_sach" };
    }
}
