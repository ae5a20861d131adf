/*
 * Pans and pinch-zooms an orthographic camera directly from raw touches, keeping the previous
 * frame's finger positions in oldTouchPositions. The array's contents mark the gesture: both null
 * means no touch, only the first set means a one-finger drag, and both set means a two-finger
 * pinch. Each change in finger count first re-anchors the stored positions without moving the
 * camera, so switching gestures causes no jump.
 */
using UnityEngine;

namespace com.calnero.puzzlecafe
{
    public class TouchCamera : MonoBehaviour
    {
        private Vector2 oldTouchVector;
        private float oldTouchDistance;
        private Vector2?[] oldTouchPositions = {
            null,
            null
        };
        void Update()
        {
            if (Input.touchCount == 0)
            {
                oldTouchPositions[0] = null;
                oldTouchPositions[1] = null;
            }
            else if (Input.touchCount == 1)
            {
                // Coming from zero fingers or from two, this frame only re-anchors.
                if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
                {
                    oldTouchPositions[0] = Input.GetTouch(0).position;
                    oldTouchPositions[1] = null;
                }
                else
                {
                    Vector2 newTouchPosition = Input.GetTouch(0).position;
                    Vector2 oldTouch = (Vector2)oldTouchPositions[0];

                    // Pixels are scaled to world units because the view is 2 × orthographicSize
                    // tall across pixelHeight pixels. Example: at size 5 on a 1000-pixel screen, a
                    // 100-pixel drag moves the camera 1 unit against the finger.
                    transform.position += transform.TransformDirection(
                        (Vector3)((oldTouch - newTouchPosition) *
                        GetComponent<Camera>().orthographicSize /
                        GetComponent<Camera>().pixelHeight * 2f)
                    );

                    oldTouchPositions[0] = newTouchPosition;
                }
            }
            else
            {
                if (oldTouchPositions[1] == null)
                {
                    oldTouchPositions[0] = Input.GetTouch(0).position;
                    oldTouchPositions[1] = Input.GetTouch(1).position;
                    oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
                    oldTouchDistance = oldTouchVector.magnitude;
                }
                else
                {
                    Vector2 oldTouch0 = (Vector2)oldTouchPositions[0];
                    Vector2 oldTouch1 = (Vector2)oldTouchPositions[1];
                    
                    Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight);

                    Vector2[] newTouchPositions = {
                        Input.GetTouch(0).position,
                        Input.GetTouch(1).position
                    };
                    Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
                    float newTouchDistance = newTouchVector.magnitude;

                    // Shifts the camera by the old finger midpoint's world offset from the screen
                    // centre. The sum of both touches minus the screen size is already twice that
                    // offset, so no factor of 2 is needed here.
                    transform.position += transform.TransformDirection(
                        (Vector3)((oldTouch0 + oldTouch1 - screen) *
                        GetComponent<Camera>().orthographicSize / screen.y)
                    );

                    // Example: fingers spreading from 200 to 400 pixels apart halve the size,
                    // which zooms in.
                    GetComponent<Camera>().orthographicSize *=
                        oldTouchDistance / newTouchDistance;

                    // Shifting back by the new midpoint's offset at the new size keeps the content
                    // under the fingers in place while zooming.
                    transform.position -= transform.TransformDirection(
                        (Vector3)((newTouchPositions[0] + newTouchPositions[1] - screen) *
                        GetComponent<Camera>().orthographicSize / screen.y)
                    );

                    oldTouchPositions[0] = newTouchPositions[0];
                    oldTouchPositions[1] = newTouchPositions[1];
                    oldTouchVector = newTouchVector;
                    oldTouchDistance = newTouchDistance;
                }
            }
        }
    }
}
