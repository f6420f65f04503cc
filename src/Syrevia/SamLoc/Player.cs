namespace Syrevia.SamLoc
{
    /// <summary>
    /// A seat at the Sâm table: a Tiến lên seat (number, hand, declaration, pass, card back and timer)
    /// that also knows whether it called its last card.
    /// </summary>
    public class Player : TLMN.Player
    {
        public bool Bao1;

        public void SetPlayerExtraInfo(int noPlayer, bool isConfirm, bool boLuot, bool bao1)
        {
            SetPlayerExtraInfo(noPlayer, isConfirm, boLuot);
            Bao1 = bao1;
        }

        /// <summary>Forgets the round, the last-card call with it.</summary>
        public override void ClearGameInfo()
        {
            base.ClearGameInfo();
            Bao1 = false;
        }
    }
}
