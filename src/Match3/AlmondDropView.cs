/*
 * Drop view that adds nothing to DropView; all of its behaviour is inherited.
 */
using UnityEngine;

namespace Match3
{
    public class AlmondDropView : DropView
    {

    }
}
