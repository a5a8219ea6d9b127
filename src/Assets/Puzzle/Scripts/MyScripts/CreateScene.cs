using System.Collections.Generic;
using UnityEngine;

namespace Assets.Puzzle.Scripts.MyScripts
{
    /// <summary>
    /// The puzzle itself: a level's picture cut into pieces, each turned a quarter by a tap, won
    /// when every piece stands upright.
    /// </summary>
    public class CreateScene : MonoBehaviour
    {
        public Main main;
        public Sounds sounds;

        private readonly List<TouchFragment> pieces = new List<TouchFragment>();
        private bool won;

        /// <summary>
        /// Cuts the texture into rows x columns pieces (rows along y), laid out as a grid centred on
        /// this object, each turned by a random multiple of 90 degrees, at least one not upright.
        /// </summary>
        public void CreateImage(Texture2D texture, float scale, int rows, int columns)
        {
            foreach (var piece in pieces)
            {
                Destroy(piece.gameObject);
            }
            pieces.Clear();
            won = false;

            float pieceWidth = (float)texture.width / columns;
            float pieceHeight = (float)texture.height / rows;
            var turns = new int[rows * columns];
            for (var i = 0; i < turns.Length; i++)
            {
                turns[i] = Random.Range(0, 4);
            }
            if (System.Array.TrueForAll(turns, turn => turn == 0))
            {
                turns[Random.Range(0, turns.Length)] = Random.Range(1, 4);
            }

            for (var r = 0; r < rows; r++)
            {
                for (var c = 0; c < columns; c++)
                {
                    var go = new GameObject("r" + r + "c" + c);
                    var rect = new Rect(c * pieceWidth, r * pieceHeight, pieceWidth, pieceHeight);
                    go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f), 1);
                    var fragment = go.AddComponent<TouchFragment>();
                    fragment.createScene = this;

                    var t = go.transform;
                    t.parent = transform;
                    t.localPosition = new Vector3((c - (columns - 1) / 2f) * pieceWidth * scale, (r - (rows - 1) / 2f) * pieceHeight * scale);
                    t.localRotation = Quaternion.Euler(0, 0, 90 * turns[r * columns + c]);
                    t.localScale = Vector3.one * scale;
                    pieces.Add(fragment);
                }
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A piece still turning and any tap after the win are ignored.
        /// </summary>
        public void OnTap(TouchFragment fragment)
        {
            if (won || fragment.IsRotating())
            {
                return;
            }
            sounds.PlaySound(Sounds.SoundEnam.rotate_);
            fragment.Rotate();
        }

        public void CheckToWin()
        {
            if (won)
            {
                return;
            }
            foreach (var piece in pieces)
            {
                if (piece.IsRotating() || Quaternion.Angle(piece.transform.localRotation, Quaternion.identity) > 1f)
                {
                    return;
                }
            }
            won = true;
            sounds.PlaySound(Sounds.SoundEnam.done_);
            main.FinishGame();
        }
    }
}
