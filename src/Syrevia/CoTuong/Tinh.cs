using System;

namespace Syrevia
{
    /// <summary>The elephant: two diagonal steps over an empty eye, on its own side of the river while confined.</summary>
    public class Tinh : QuanCo
    {
        public override bool IsCanMove(int cot, int hang)
        {
            return Math.Abs(cot - Cot) == 2 && Math.Abs(hang - Hang) == 2 && (!IsConfined || IsOnOwnSide(hang))
                && CanLandOn(cot, hang) && IsEmpty((cot + Cot) / 2, (hang + Hang) / 2) && !LeavesGeneralsFacing(cot, hang);
        }
    }
}
