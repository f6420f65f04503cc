using System;

namespace Syrevia
{
    /// <summary>
    /// The cannon: along a file or a row over empty cells to an empty one, or over exactly one piece
    /// (the screen) to take a piece of the other side.
    /// </summary>
    public class Phao : QuanCo
    {
        public override bool IsCanMove(int cot, int hang)
        {
            if ((cot == Cot) == (hang == Hang) || !CanLandOn(cot, hang))
            {
                return false;
            }
            int between = 0;
            if (cot == Cot)
            {
                for (int i = Math.Min(hang, Hang) + 1; i < Math.Max(hang, Hang); i++)
                {
                    between += IsEmpty(cot, i) ? 0 : 1;
                }
            }
            else
            {
                for (int i = Math.Min(cot, Cot) + 1; i < Math.Max(cot, Cot); i++)
                {
                    between += IsEmpty(i, hang) ? 0 : 1;
                }
            }
            return between == (IsEmpty(cot, hang) ? 0 : 1) && !LeavesGeneralsFacing(cot, hang);
        }
    }
}
