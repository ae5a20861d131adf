namespace Match3
{
    /// <summary>
    /// Plays for the most out of each move: swaps two power-ups together first, else makes the best
    /// match (which makes power-ups where it can), and fires a single power-up only when no match is
    /// left or the last moves have come.
    /// </summary>
    public class ProfessionalAgent : AggressiveAgent
    {
        public int lastMoves = 3;

        protected override void MakeMove()
        {
            if (SwapCombo())
            {
                return;
            }

            if (LimitManager.Instance.GetRemainingMoves() <= lastMoves && FirePowerUp())
            {
                return;
            }

            if (!SwapMatch())
            {
                FirePowerUp();
            }
        }
    }
}
