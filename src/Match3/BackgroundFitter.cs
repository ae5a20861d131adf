/*
 * Sizes the background from the orthographic camera's view and centres it on the camera, keeping
 * its own depth.
 */
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Scales the board's background picture so that it fills what the board camera sees.
    /// </summary>
    public class BackgroundFitter : MonoBehaviour
    {
        public SpriteRenderer background;
        public Camera boardCamera;

        public void FitBackgroundImage()
        {
            // orthographicSize is half the view height; e.g. size 5 and aspect 0.5 give a 5 by 10
            // view.
            float height = boardCamera.orthographicSize * 2;
            float width = height * boardCamera.aspect;
            Vector2 size = background.sprite != null ? (Vector2)background.sprite.bounds.size : Vector2.one;
            // The larger ratio covers both axes and crops the other; e.g. a 4 by 4 sprite in a 5
            // by 10 view scales by 2.5.
            float scale = Mathf.Max(width / size.x, height / size.y);
            background.transform.localScale = new Vector3(scale, scale, 1);
            background.transform.position = new Vector3(boardCamera.transform.position.x, boardCamera.transform.position.y, background.transform.position.z);
        }
    }
}
