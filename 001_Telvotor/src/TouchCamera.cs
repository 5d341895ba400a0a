/*
 * Touch controls for an orthographic camera: one finger pans, and two fingers pan, rotate around
 * the view axis and pinch-zoom at once. The previous frame's touch positions sit in two nullable
 * slots, and which slots are filled records the gesture tracked last frame. A change in finger
 * count therefore only re-seeds the slots for one frame instead of producing a jump.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
    Vector2 oldTouchVector;
    float oldTouchDistance;
    Vector2?[] oldTouchPositions = {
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
            // A one-finger gesture starts fresh when nothing was tracked or last frame tracked two
            // fingers; that frame only records the position.
            if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
            {
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = null;
            }
            else
            {
                Vector2 newTouchPosition = Input.GetTouch(0).position;

                // orthographicSize is half the view height in world units, so 2 * size /
                // pixelHeight is world units per pixel. With size 5 on a 1000 px screen, a 100 px
                // drag moves 1 unit. Old minus new makes the scene follow the finger.
                transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight * 2f));

                oldTouchPositions[0] = newTouchPosition;
            }
        }
        else
        {
            // Entering a two-finger gesture, including from one finger, only seeds positions,
            // vector and distance; movement begins next frame.
            if (oldTouchPositions[1] == null)
            {
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = Input.GetTouch(1).position;
                oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
                oldTouchDistance = oldTouchVector.magnitude;
            }
            else
            {
                // With more than two touches only the first two are used.
                Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight);

                Vector2[] newTouchPositions = {
                    Input.GetTouch(0).position,
                    Input.GetTouch(1).position
                };
                Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
                float newTouchDistance = newTouchVector.magnitude;

                // Sum minus screen is twice the old midpoint's offset from screen centre, and size
                // / height converts it to world units. The camera first shifts onto the old
                // midpoint, then rotates and zooms, then shifts back by the new midpoint. This
                // keeps the point under the fingers fixed, so both steps must stay in this order
                // around the rotation and zoom.
                transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] + oldTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));
                // Cross product over both lengths is the sine of the angle between old and new
                // finger vectors; clamped since rounding can exceed 1 and Asin would return NaN.
                // Dividing by Mathf.Deg2Rad converts radians to degrees.
                transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1f, 1f)) / Mathf.Deg2Rad));
                // Spreading the fingers from 200 to 400 px halves the size, zooming in twofold.
                GetComponent<Camera>().orthographicSize *= oldTouchDistance / newTouchDistance;
                // Uses the already updated size and rotation, so the back-shift matches the new
                // scale and orientation.
                transform.position -= transform.TransformDirection((Vector3)((newTouchPositions[0] + newTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));


                // Stored for the next frame's deltas; slot 1 being non-null marks the two-finger
                // gesture as active.
                oldTouchPositions[0] = newTouchPositions[0];
                oldTouchPositions[1] = newTouchPositions[1];
                oldTouchVector = newTouchVector;
                oldTouchDistance = newTouchDistance;
            }
        }
    }

}
