namespace Match3
{
    /// <summary>
    /// A portal: what falls into the in square comes out of the out square.
    /// </summary>
    public class PortalModel
    {
        public SquarePosition inPosition;
        public SquarePosition outPosition;

        public PortalModel(SquarePosition inPosition, SquarePosition outPosition)
        {
            this.inPosition = inPosition;
            this.outPosition = outPosition;
        }

        public override string ToString()
        {
            return inPosition + ">" + outPosition;
        }
    }
}
