/*
 * Shows one gnome sprite at a time, chosen by type, and moves all six sprites between the board
 * and UI sorting layers. SetGnomeType stores the type, puts every sprite back on the board layer
 * and hides every child, then activates the sprite for that type and records it. GnomeController
 * reads activeSprite and IsHorizontal from this view.
 */
using UnityEngine;

namespace Match3
{
    public class GnomeView : MonoBehaviour
    {
        public SpriteRenderer gnome2x1H;
        public SpriteRenderer gnome2x1V;
        public SpriteRenderer gnome3x1H;
        public SpriteRenderer gnome3x1V;
        public SpriteRenderer gnome5x2H;
        public SpriteRenderer gnome5x2V;

        /// <summary>
        /// Set at runtime by SetGnomeType and kept out of serialization. For None or an unlisted
        /// type it keeps its previous value.
        /// </summary>
        [System.NonSerialized]
        public SpriteRenderer activeSprite;

        [System.NonSerialized]
        public GnomeType type;

        public void SetGnomeType(GnomeType type)
        {
            this.type = type;

            // Putting every sprite back on the board layer undoes any earlier BringToUI before the
            // new sprite is shown.
            BringToWorld();

            // Hides every direct child, including any child that is not among the six sprite
            // fields.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }

            switch (type)
            {
                case GnomeType.None: break;
                case GnomeType.Gnome2x1H: gnome2x1H.gameObject.SetActive(true); activeSprite = gnome2x1H; break;
                case GnomeType.Gnome2x1V: gnome2x1V.gameObject.SetActive(true); activeSprite = gnome2x1V; break;
                case GnomeType.Gnome3x1H: gnome3x1H.gameObject.SetActive(true); activeSprite = gnome3x1H; break;
                case GnomeType.Gnome3x1V: gnome3x1V.gameObject.SetActive(true); activeSprite = gnome3x1V; break;
                case GnomeType.Gnome5x2H: gnome5x2H.gameObject.SetActive(true); activeSprite = gnome5x2H; break;
                case GnomeType.Gnome5x2V: gnome5x2V.gameObject.SetActive(true); activeSprite = gnome5x2V; break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the three H types count as horizontal; None and the V types return false.
        /// </summary>
        public bool IsHorizontal()
        {
            return type == GnomeType.Gnome2x1H || type == GnomeType.Gnome3x1H || type == GnomeType.Gnome5x2H;
        }

        public void BringToWorld()
        {
            gnome2x1H.sortingLayerName = "Match3.Board";
            gnome2x1V.sortingLayerName = "Match3.Board";
            gnome3x1H.sortingLayerName = "Match3.Board";
            gnome3x1V.sortingLayerName = "Match3.Board";
            gnome5x2H.sortingLayerName = "Match3.Board";
            gnome5x2V.sortingLayerName = "Match3.Board";

            // A higher sortingOrder draws later within a layer, so these sprites draw above board
            // sprites that have a lower order.
            gnome2x1H.sortingOrder = 20;
            gnome2x1V.sortingOrder = 20;
            gnome3x1H.sortingOrder = 20;
            gnome3x1V.sortingOrder = 20;
            gnome5x2H.sortingOrder = 20;
            gnome5x2V.sortingOrder = 20;
        }

        /// <summary>
        /// Moves all six sprites onto the UI layer, not only the active one. SetGnomeType moves
        /// them all back.
        /// </summary>
        public void BringToUI()
        {
            gnome2x1H.sortingLayerName = "Match3.UI";
            gnome2x1V.sortingLayerName = "Match3.UI";
            gnome3x1H.sortingLayerName = "Match3.UI";
            gnome3x1V.sortingLayerName = "Match3.UI";
            gnome5x2H.sortingLayerName = "Match3.UI";
            gnome5x2V.sortingLayerName = "Match3.UI";

            gnome2x1H.sortingOrder = 10001;
            gnome2x1V.sortingOrder = 10001;
            gnome3x1H.sortingOrder = 10001;
            gnome3x1V.sortingOrder = 10001;
            gnome5x2H.sortingOrder = 10001;
            gnome5x2V.sortingOrder = 10001;
        }
    }
}
