/*
 * Drop model that never matches: both IsMatch overloads return false, whatever type or model is
 * passed.
 */
using UnityEngine;

namespace Match3
{
    public class PowerUpDropModel : DropModel
    {
        public PowerUpDropModel(DropType type) : base(type)
        {

        }

        public override bool IsMatch(DropType dropType)
        {
            return false;
        }

        public override bool IsMatch(DropModel dropModel)
        {
            return false;
        }
    }
}
