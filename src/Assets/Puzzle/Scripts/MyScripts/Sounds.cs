/*
 * Plays one of five assigned clips through the AudioSource on the same GameObject. PlaySound swaps
 * the source's clip and restarts it, so a new sound cuts off the one playing. The source is
 * fetched in Start, so PlaySound needs Start to have run first.
 */
using UnityEngine;

namespace Assets.Puzzle.Scripts.MyScripts
{
    public class Sounds : MonoBehaviour
    {
        private AudioSource _audioSource;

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

        void Start()
        {
            _audioSource = GetComponent<AudioSource>();
        }

        void Update()
        {

        }

        public void PlaySound(SoundEnam sound)
        {
            switch (sound)
            {
                case SoundEnam.selection_:
                    _audioSource.clip = selection;
                    break;
                case SoundEnam.done_:
                    _audioSource.clip = done;
                    break;
                case SoundEnam.quite_:
                    _audioSource.clip = quite;
                    break;
                case SoundEnam.rotate_:
                    _audioSource.clip = rotate;
                    break;
                case SoundEnam.tap_:
                    _audioSource.clip = tap;
                    break;
                // An unlisted value keeps the previous clip, which is then played again.
                default:
                    break;
            }

            _audioSource.Play();
        }
    }
}
