/*
 * Keeps the main camera inside a box around this object's position: each LateUpdate moves the
 * camera only as far as needed on x and y to bring it back inside.
 */
using UnityEngine;

namespace Script.Kit.Utils
{
    public class CameraFollow : MonoBehaviour
    {
        public float Left;
        public float Top;

        public float Right;
        public float Bottom;
        private Camera mainCamera;


        // Use this for initialization
        void Start()
        {
            mainCamera = Camera.main;
        }

        // Update is called once per frame
        void LateUpdate()
        {
            var offset = Vector3.zero;
            var cp = this.transform.position;
            var left = cp.x - Left;
            var right = cp.x + Right;
            var bottom = cp.y - Bottom;
            var top = cp.y + Top;
            var mp = mainCamera.transform.position;
            // Example: object x 10, Left 2, Right 3 gives a range of 8 to 13; camera x 6 moves by
            // +2 to 8, and camera x 11 does not move.
            if (mp.x < left)
            {
                offset.x = left - mp.x;
            }
            else if (mp.x > right)
            {
                offset.x = right - mp.x;
            }

            if (mp.y < bottom)
            {
                offset.y = bottom - mp.y;
            }
            else if (mp.y > top)
            {
                offset.y = top - mp.y;
            }

            mainCamera.transform.position += offset;
        }
    }
}
