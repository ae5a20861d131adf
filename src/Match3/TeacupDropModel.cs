/*
 * Drop model that never matches: both IsMatch overloads return false for any drop type or drop
 * model.
 */
using UnityEngine;

namespace Match3
{
    public class TeacupDropModel : DropModel
    {
        public TeacupDropModel(DropType type) : base(type)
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
