using System;
using UnityEngine;

namespace Syrevia
{
    /// <summary>The general: one step along a file or a row inside its palace, never facing the other general.</summary>
    public class Tuong : QuanCo
    {
        private bool isEatThreaten;

        /// <summary>In check: the face is tinted red while it is.</summary>
        public bool IsEatThreaten
        {
            get { return isEatThreaten; }
            set
            {
                isEatThreaten = value;
                imgQuanCo.color = value ? new Color(1f, 0.4f, 0.4f) : Color.white;
            }
        }

        public override bool IsCanMove(int cot, int hang)
        {
            return Math.Abs(cot - Cot) + Math.Abs(hang - Hang) == 1 && IsInPalace(cot, hang) && CanLandOn(cot, hang) && !LeavesGeneralsFacing(cot, hang);
        }
    }
}
