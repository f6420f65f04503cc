using System;

namespace Syrevia
{
    /// <summary>The soldier: one step forward, or, once across the river, one step sideways; never back.</summary>
    public class Tot : QuanCo
    {
        public override bool IsCanMove(int cot, int hang)
        {
            int forward = IsAtBottom ? 1 : -1;
            bool step = cot == Cot && hang == Hang + forward || hang == Hang && Math.Abs(cot - Cot) == 1 && !IsOnOwnSide(Hang);
            return step && CanLandOn(cot, hang) && !LeavesGeneralsFacing(cot, hang);
        }
    }
}
