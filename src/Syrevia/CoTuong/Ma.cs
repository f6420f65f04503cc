using System;

namespace Syrevia
{
    /// <summary>The horse: one step along a file or a row, then one diagonal step outward; a piece on that first step blocks it.</summary>
    public class Ma : QuanCo
    {
        public override bool IsCanMove(int cot, int hang)
        {
            int dCot = Math.Abs(cot - Cot), dHang = Math.Abs(hang - Hang);
            if (!(dCot == 1 && dHang == 2 || dCot == 2 && dHang == 1) || !CanLandOn(cot, hang))
            {
                return false;
            }
            int legCot = dCot == 2 ? (cot + Cot) / 2 : Cot, legHang = dHang == 2 ? (hang + Hang) / 2 : Hang;
            return IsEmpty(legCot, legHang) && !LeavesGeneralsFacing(cot, hang);
        }
    }
}
