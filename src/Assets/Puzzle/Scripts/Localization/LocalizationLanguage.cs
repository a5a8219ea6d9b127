/*
 * Swaps a scene's caption sprite and end-game messages for those of a language prefab. That prefab
 * must hold children named CaptionPrefab, MessagesPrefab and OurAppsPrefab. Execute(string) picks
 * the prefab from localizations by name, Execute() reuses the last one chosen, and both pass into
 * Execute(GameObject). That method finds the three children, copies the caption sprite onto
 * _caption, and rebuilds the messages under _messages from fresh clones.
 */
namespace Assets.Puzzle.Scripts.Localization
{
    using System;
    using System.Linq;
    using Assets.Puzzle.Scripts.MyScripts;
    using UnityEngine;

    [ExecuteInEditMode]
    public class LocalizationLanguage : MonoBehaviour
    {
        public GameObject _localizationPrefab;
        public GameObject[] localizations;
        public Transform _caption;
        public Transform _messages;

        private Transform _ourAppsPlanetPrefab;
        private Transform _messagePrefab;
        private Transform _captionPrefab;
        private float _scale = 0.5f;

        private void FindAndSet<T>(ref T link) where T : MonoBehaviour
        {
            if (!link)
            {
                link = FindObjectOfType(typeof (T)) as T;
            }
        }

        public void Execute(string language)
        {
            GameObject preFab = null;
            if (localizations != null)
            {
                // Matching ignores case, so "English" finds a prefab named "english"; the result
                // is stored so the parameterless Execute can reuse it.
                preFab = localizations.FirstOrDefault(go => go.name.Equals(language, StringComparison.OrdinalIgnoreCase));
                _localizationPrefab = preFab;
            }
            // Null here both when nothing matches and when localizations is unset, so either case
            // throws.
            if (!preFab)
            {
                throw new Exception(string.Format("Language '{0}' not found", language));
            }
            Execute(preFab);
        }

        public void Execute()
        {
            Execute(_localizationPrefab);
        }

        public void Execute(GameObject localization)
        {


            // These checks and the null-localization check throw to the caller; failures after the
            // try below are caught and only logged.
            if (_messages == null)
            {
                throw new Exception("---_messages not found---");
            }
            if (_caption == null)
            {
                throw new Exception("---_caption not found---");
            }
            if (localization != null)
            {
                // Children are looked up by exact name, and each call overwrites the fields from
                // the previous language; a missing child leaves its field null.
                _messagePrefab = localization.transform.FindChild("MessagesPrefab");
                _ourAppsPlanetPrefab = localization.transform.FindChild("OurAppsPrefab");
                _captionPrefab = localization.transform.FindChild("CaptionPrefab");
            }
            else
            {
                throw new Exception("---localization not found---");
            }

            try
            {
                if (_ourAppsPlanetPrefab == null)
                {
                    throw new Exception("---_ourAppsPlanetPrefab not found---");
                }
                // The caption is changed first, and both steps share one try block, so if it
                // throws the messages are left as they were.
                ChangeLogoText();
                ChangeMessages();

                var pressMe = _ourAppsPlanetPrefab.FindChild("PressMe");
                var toParents = _ourAppsPlanetPrefab.FindChild("ToParents");
                var ourAppsScript = _ourAppsPlanetPrefab.GetComponent<OurAppPlanet>();

                // These three are only checked for presence; a missing one is logged after the
                // caption and messages have already changed.
                if (pressMe == null || toParents == null || ourAppsScript == null)
                {
                    throw new Exception("--pressMe, toParents or ourAppsScript prefab is null--");
                }

            }
            catch (Exception e)
            {
                Debug.Log(string.Format("while localizing some errors occured:{0}", e));
            }
        }

        void ChangeObject(Transform parent)
        {
            try
            {
                for (int i = 0; i < parent.childCount; i++)
                {
                    var child = parent.GetChild(i);
                    var localizedChild = _ourAppsPlanetPrefab.FindChild(child.name);
                    if (localizedChild == null || child == null)
                    {
                        continue;
                    }
                    child.localPosition = localizedChild.localPosition;

                    var renderChild = child.GetComponent<SpriteRenderer>();
                    var renderLocalized = localizedChild.GetComponent<SpriteRenderer>();
                    if (renderLocalized == null || renderChild == null)
                    {
                        continue;
                    }
                    renderChild.sprite = renderLocalized.sprite;
                }

            }
            catch (Exception)
            {
                Debug.Log("--Some Errors occured in ChangeObject method--");
            }
        }

        void ChangeLogoText()
        {
            if (_caption == null || _captionPrefab == null)
            {
                throw new Exception("--_caption or _captionPrefab is null--");
            }
            // Only the sprite is copied; other SpriteRenderer settings on _caption stay as they
            // are.
            var displayer = _caption.GetComponent<SpriteRenderer>();
            var localizedProperties = _captionPrefab.GetComponent<SpriteRenderer>();
            displayer.sprite = localizedProperties.sprite;
        }
        void ChangeMessages()
        {
            if (_messages == null || _messagePrefab == null)
            {
                throw new Exception("--_messages or _messagePrefab is null--");
            }

            // Always removes index 0: DestroyImmediate detaches the child at once, so childCount
            // drops each pass and the loop ends when the parent is empty.
            while (_messages.childCount > 0)
            {
                DestroyImmediate(_messages.GetChild(0).gameObject);
            }
            // Runs after the old clones are gone, so assets that only they used can be released.
            Resources.UnloadUnusedAssets();
            // The array size matches the prefab's children; for example, three message children
            // give three clones, each scaled to (0.5, 0.5, 0.5) from _scale.
            var result = new GameObject[_messagePrefab.childCount];
            for (int i = 0; i < _messagePrefab.childCount; i++)
            {
                var message = Instantiate(_messagePrefab.GetChild(i).gameObject) as GameObject;
                // Position, rotation and scale are reset after parenting, so each clone sits at
                // the origin of _messages whatever the prefab child's own transform was.
                message.transform.parent = _messages.transform;
                message.transform.localPosition = Vector3.zero;
                message.transform.localRotation = Quaternion.identity;
                message.transform.localScale = new Vector3(_scale, _scale, _scale);
                result[i] = message;

            }
            // Expects the parent of _messages to carry an EndGameMenu, whose winMessages is
            // replaced by the new clones.
            var endGameMenuObject = _messages.parent;
            var endGameMenu = endGameMenuObject.GetComponent<EndGameMenu>();
            endGameMenu.winMessages = result;
        }
    }
}
