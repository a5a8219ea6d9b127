using UnityEngine;

namespace Assets.Puzzle.Scripts.MyScripts
{
    public class Sounds : MonoBehaviour
    {
        private AudioSource _audioSourse;

        public AudioClip selection;
        public AudioClip done;
        public AudioClip quite;
        public AudioClip rotate;
        public AudioClip tap;

        public enum SoundEnam
        {
            selection_,
            done_,
            quite_,
            rotate_,
            tap_
        }

        /// <summary>
        /// Needs an AudioSource on the same object, or PlaySound fails.
        /// </summary>
        void Start()
        {
            _audioSourse = GetComponent<AudioSource>();
        }

        void Update()
        {

        }

        /// <summary>
        /// Each call replaces the clip on the single AudioSource, so a new sound cuts off any sound
        /// still playing.
        /// </summary>
        public void PlaySound(SoundEnam enam)
        {
            switch (enam)
            {
                case SoundEnam.selection_:
                    _audioSourse.clip = selection;
                    break;
                case SoundEnam.done_:
                    _audioSourse.clip = done;
                    break;
                case SoundEnam.quite_:
                    _audioSourse.clip = quite;
                    break;
                case SoundEnam.rotate_:
                    _audioSourse.clip = rotate;
                    break;
                case SoundEnam.tap_:
                    _audioSourse.clip = tap;
                    break;
                default:
                    break;
            }

            _audioSourse.Play();
        }
    }
}
