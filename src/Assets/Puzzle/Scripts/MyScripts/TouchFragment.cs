/*
 * Animates one puzzle piece turning 90° clockwise. A tap goes to CreateScene, which may call
 * Rotate. Rotate chains three coroutines: Zoom lifts the piece 4 units toward negative z and grows
 * it to 1.1×. RotationFunc then spins it, and UnZoom shrinks it back, lowers it and asks
 * CreateScene to check for a win. IsRotating stays true from Rotate until UnZoom finishes, and all
 * scaling is relative to the scale captured in Start.
 */
using UnityEngine;

namespace Assets.Puzzle.Scripts.MyScripts
{
    public class TouchFragment : MonoBehaviour
    {

        private bool _isRotate;
        private const float rotationHeight = 4;
        public CreateScene createScene;
        private Vector3 startScale;

        void Start()
        {
            startScale = transform.localScale;
        }

        void OnTap()
        {
            createScene.OnTap(this);
        }

        public bool IsRotating()
        {
            return _isRotate;
        }
        public void Rotate()
        {
            _isRotate = true;
            StartCoroutine(Zoom(1.1f));
        }

        System.Collections.IEnumerator UnZoom()
        {

            Vector3 endScale = startScale;
            Vector3 currentScale = transform.localScale;
            float time = 0.4f; // seconds
            float timeLeft = 0;

            while (timeLeft < time)
            {
                timeLeft += Time.deltaTime;
                transform.localScale = (currentScale + (endScale - currentScale) * (timeLeft / time));
                // Snaps to the starting scale if interpolation undershoots it on every axis.
                if (transform.localScale.x < startScale.x && transform.localScale.y < startScale.y && transform.localScale.z < startScale.z){
                    transform.localScale = startScale;
                }
                yield return null;
            }
            // Undoes the z shift from Zoom, so the piece returns to its resting depth.
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + rotationHeight);
            _isRotate = false;
            createScene.CheckToWin();


            yield break;
        }


        System.Collections.IEnumerator Zoom(float scaleFactor)
        {
            Vector3 endScale = startScale;
            endScale = new Vector3(scaleFactor * endScale.x, scaleFactor * endScale.y, scaleFactor * endScale.z);
            float time = 0.4f; // seconds
            float timeLeft = 0;

            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - rotationHeight);
            while (timeLeft < time)
            {
                timeLeft += Time.deltaTime;
                // Linear over 0.4 s: at 0.2 s the scale is 1.05 times the start.
                transform.localScale = startScale + (endScale - startScale) * (timeLeft / time);
                yield return null;
            }
            StartCoroutine(RotationFunc());

            yield break;
        }

        System.Collections.IEnumerator RotationFunc()
        {
            Vector3 startAngles = transform.rotation.eulerAngles;
            Quaternion endRotation = Quaternion.Euler(new Vector3(startAngles.x, startAngles.y, startAngles.z - 90));
            // Starts above the initial 90° gap, so the first frame never stops the loop.
            float old = 100;
            while (true)
            {
               
                transform.Rotate(new Vector3(0, 0, -1), Time.deltaTime * 200);
                // At 200°/s the gap shrinks every frame until the piece passes the target, about
                // 0.45 s; the first frame where it stops shrinking ends the spin.
                if (old <= Quaternion.Angle(transform.rotation, endRotation))
                {
                    break;
                }
                old = Quaternion.Angle(transform.rotation, endRotation);
                yield return null;
            }
            // Snaps to the exact target, removing any overshoot from the last frame.
            transform.localRotation = endRotation;

            StartCoroutine(UnZoom());

            yield break;
        }
    }
}
