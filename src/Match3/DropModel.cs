namespace Match3
{
    /// <summary>
    /// A piece on the board: its kind, whether it takes part in matches now, whether power-ups hit it,
    /// and whether it is a power-up. Two pieces match when they are of the same kind.
    /// </summary>
    public class DropModel
    {
        public DropType type;
        public bool isMatchable = true;
        public bool affectedByPowerUp = true;
        public bool allowRainbowSelection = true;

        public DropModel(DropType type)
        {
            this.type = type;
        }

        public bool isPowerUp
        {
            get
            {
                return type == DropType.Bomb || type == DropType.FireworkHorizontal || type == DropType.FireworkVertical
                       || type == DropType.Rainbow || type == DropType.Plane;
            }
        }

        public virtual bool IsMatch(DropType dropType)
        {
            return type == dropType;
        }

        public virtual bool IsMatch(DropModel dropModel)
        {
            return dropModel != null && IsMatch(dropModel.type);
        }

        public override string ToString()
        {
            return type.ToString();
        }
    }
}
