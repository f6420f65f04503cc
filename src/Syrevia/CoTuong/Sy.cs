using System;

namespace Syrevia
{
    /// <summary>The advisor: one diagonal step, inside its palace while confined.</summary>
    public class Sy : QuanCo
    {
        public override bool IsCanMove(int cot, int hang)
        {
            return Math.Abs(cot - Cot) == 1 && Math.Abs(hang - Hang) == 1 && (!IsConfined || IsInPalace(cot, hang))
                && CanLandOn(cot, hang) && !LeavesGeneralsFacing(cot, hang);
        }
    }
}
