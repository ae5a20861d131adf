using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// One end of a portal: the entry under its square, the exit over its square. A piece going in
    /// and coming out plays a short pulse at each end.
    /// </summary>
    public class PortalController : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;

        public void SetModel(PortalModel portal, SquarePosition position)
        {
            bool isIn = position == portal.inPosition;
            name = (isIn ? "PortalIn " : "PortalOut ") + position;
            spriteRenderer.sprite = Resources.Load<Sprite>(isIn ? "Match3/PortalIn" : "Match3/PortalOut");
            // The entry sits at the bottom edge of its square, the exit at the top edge of its own.
            transform.position += new Vector3(0, isIn ? -0.5f : 0.5f);
        }

        public void PlayInAction()
        {
            transform.DOPunchScale(Vector3.one * 0.2f, 0.2f);
        }

        public void PlayOutAction()
        {
            transform.DOPunchScale(Vector3.one * 0.2f, 0.2f);
        }
    }
}
