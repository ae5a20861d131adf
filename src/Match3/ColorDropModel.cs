/*
 * Drop model that only passes its type to the DropModel constructor.
 */
using UnityEngine;

namespace Match3
{
    public class ColorDropModel : DropModel
    {
        public ColorDropModel(DropType type) : base(type)
        {

        }
    }
}
