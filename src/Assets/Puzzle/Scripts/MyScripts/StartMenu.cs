using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Puzzle.Scripts.MyScripts
{

    /// <summary>
    /// Implementation of start menu of the game.
    /// </summary>
    /// <remarks>
    /// The tricky part about this class is that we can't create levelbuttons in the inspector because there can be
    /// any number of levels. Alternative solution is to define all pages as scene objects. So, we have a scene
    /// page object, and each scene page object contains levelbutton objects inside. All the code remains the same,
    /// generating level buttons in run-time.
    /// </remarks>
    public class StartMenu : MonoBehaviour
    {

        /// <summary>
        /// Layout is three columns by three rows, so one page holds BUTTONS_ON_PAGE = LINE_WIDTH *
        /// 3 buttons.
        /// </summary>
        private const int LINE_WIDTH = 3; // line width in items count
        private const float DISTANCE_BETWEEN_BUTTONS_X = 250; // lines margin. level buttons has the same size, and this is a distance between pivot points of level buttons
        private const float DISTANCE_BETWEEN_BUTTONS_Y = 210; // lines margin. level buttons has the same size, and this is a distance between pivot points of level buttons
        private const int BUTTONS_ON_PAGE = 9; // number of levels on the one page

        /// <summary>
        /// Prefab of the button to choose a level.
        /// </summary>
        public LevelButton levelButtonPrefab;


        /// <summary>
        /// Container of all pages
        /// </summary>
        public Transform pageRoot;
        /// <summary>
        /// Pages created manually
        /// </summary>
        public Transform[] pages;

        LevelButton[] buttons;

        public Main main;

        public GameObject buttonRightPage;
        public GameObject buttonLeftPage;

        int currentPageIndex;

        Vector3 pressedPosition;
        bool animationIsActive;

        public Assets.ZenraNo.UI.FlexibleCamera flexibleCamera;

        public Swipe swipe;

        void Awake()
        {
            FillButtons();
        }

        void Start()
        {
            SortPages();
            ShowPage(0);
        }

        public int levelCount
        {
            get { return buttons.Length; }
        }

        /// <summary>
        /// Fill buttons array with predefined scene objects. Can be used in editor to adjust their view/order.
        /// </summary>
        private void FillButtons()
        {
            // Buttons are collected page by page, and by name within a page; that order decides
            // which level index each button stands for.
            var tmp = new List<LevelButton>();
            foreach (var page in pages)
            {
                var children = page.Cast<Transform>().ToArray();
                // Names are compared as strings, not as numbers.
                Array.Sort<Transform>(children, delegate(Transform t0, Transform t1) { return t0.name.CompareTo(t1.name); });
                foreach (var child in children)
                {
                    var btn = child.GetComponent<LevelButton>();
                    if (btn)
                        tmp.Add(btn);
                }
            }
            buttons = tmp.ToArray();
        }

        /// <summary>
        /// Make close arrangement between all items on the page;
        /// </summary>
        private void SortPages()
        {
            for (var p = 0; p < pages.Length; p++)
            {
                var page = pages[p];
                // Page p sits p camera widths to the right, so moving pageRoot by -p widths brings
                // it into view.
                page.localPosition = new Vector3(p * flexibleCamera.width, 0);
                SortItems(page);
            }
        }

        /// <summary>
        /// Make close arrangement between all items on the page;
        /// </summary>
        /// <param name="page">Page where items are held for sorting</param>
        private void SortItems(Transform page)
        {
            var children = page.Cast<Transform>().ToArray();
            Array.Sort<Transform>(children, delegate(Transform t0, Transform t1) { return t0.name.CompareTo(t1.name); });
            // sorting children inside the page
            for (var c = 0; c < children.Length; c++)
            {
                // Columns are centred on the page. For example, c = 0 gives (-250, 210), c = 4
                // gives (0, 0) and c = 8 gives (250, -210).
                var xItem = (c % LINE_WIDTH) * (DISTANCE_BETWEEN_BUTTONS_X) - DISTANCE_BETWEEN_BUTTONS_X;
                var yItem = DISTANCE_BETWEEN_BUTTONS_Y - (c / LINE_WIDTH) * DISTANCE_BETWEEN_BUTTONS_Y;
                children[c].localPosition = new Vector3(xItem, yItem);
            }
        }

        public void GenerateButtons(int levelCount)
        {
            buttons = new LevelButton[levelCount];

            // pages
            int pageCount = Mathf.CeilToInt(levelCount / (float)BUTTONS_ON_PAGE);
            pages = new Transform[pageCount];
            for (var i = 0; i < pageCount; i++)
            {
                var go = new GameObject("page" + i);
                go.transform.parent = pageRoot;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(i * flexibleCamera.width, 0);
                pages[i] = go.transform;
            }

            // buttons
            for (var i = 0; i < levelCount; i++)
            {
                var button = Instantiate(levelButtonPrefab) as LevelButton;
                button.startMenu = this;
                button.index = i;
                // Button names are one-based level numbers, while indexes into buttons stay
                // zero-based.
                var levelNumber = (i + 1) + string.Empty;
                button.name = levelNumber;
                var t = button.transform;
                var pageIndex = i / BUTTONS_ON_PAGE;
                var localButtonIndex = i % BUTTONS_ON_PAGE;
                var page = pages[pageIndex];
                // Assigning parent keeps the world transform, so the local scale is set again
                // afterwards.
                t.parent = page;
                t.localScale = levelButtonPrefab.transform.localScale;
                var x = (localButtonIndex % LINE_WIDTH) * (DISTANCE_BETWEEN_BUTTONS_X) - DISTANCE_BETWEEN_BUTTONS_X;
                var y = DISTANCE_BETWEEN_BUTTONS_Y - (localButtonIndex / LINE_WIDTH) * DISTANCE_BETWEEN_BUTTONS_Y;
                t.localPosition = new Vector3(x, y);

                buttons[i] = button;
            }
        }


        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            // Disabling the object stops its coroutines, so the swipe would never clear this flag
            // itself.
            animationIsActive = false;
        }

        #region Menu actions

        public void SelectLevel(int index)
        {
            // Clicks are ignored while pages slide, so a button passing under the pointer cannot
            // open a level.
            if (!animationIsActive)
            {
                main.OpenLevel(index);
            }
        }

        // page button click actions

        public void RightPage()
        {
            TryShowPage(currentPageIndex + 1);
        }

        public void LeftPage()
        {
            TryShowPage(currentPageIndex - 1);
        }

        /// <summary>
        /// No bounds check here; callers other than TryShowPage must pass an index inside pages.
        /// </summary>
        public void ShowPage(int index)
        {
            currentPageIndex = index;
            buttonLeftPage.SetActive(index != 0);
            buttonRightPage.SetActive(index < pages.Length - 1);

            var finishWorldPosition = new Vector3(-index * flexibleCamera.width, pageRoot.localPosition.y, pageRoot.localPosition.z);
            if (pageRoot.localPosition != finishWorldPosition)
            {
                // Coroutines cannot start on an inactive object, so the position is set at once
                // instead.
                if (gameObject.activeInHierarchy)
                    StartCoroutine(SwipeToPage(finishWorldPosition));
                else
                    pageRoot.localPosition = finishWorldPosition;
            }
        }

        public void Exit()
        {
            main.Exit();
        }

        private IEnumerator SwipeToPage(Vector3 pageRootPosition)
        {
            animationIsActive = true;
            // smoothly swipe to the target position
            Vector3 startPosition = pageRoot.localPosition;
            Vector3 finishPosition = pageRootPosition;
            var delta = finishPosition - startPosition;

            float timeLeft = 0f;
            // Moves linearly over half a second whatever the frame rate.
            const float timeAll = 0.5f;
            while (timeLeft < timeAll)
            {
                timeLeft += Time.deltaTime;
                // Clamping makes the last frame land exactly on the target.
                if (timeLeft > timeAll)
                {
                    timeLeft = timeAll;
                }
                pageRoot.localPosition = startPosition + delta * (timeLeft / timeAll);
                yield return null;
            }

            animationIsActive = false;
        }

        void TryShowPage(int pageIndex)
        {
            // Presses during a swipe are dropped, not queued, so the page index and pageRoot
            // position never disagree.
            if (animationIsActive) return;
            if (pageIndex >= 0 && pageIndex < pages.Length)
                ShowPage(pageIndex);
        }

        #endregion

        #region Actions from hooks

        public void SetPayLock(int levelIndex, bool locked)
        {
            // levelIndex is zero-based and indexes buttons in their collected order.
            buttons[levelIndex].SetPayLock(locked);
        }

        public bool IsLevelPayLocked(int levelIndex)
        {
            return buttons[levelIndex].isPayLocked();
        }

        public void PayToUnlock()
        {
            main.PayToUnlock();
        }

        #endregion

        #region Swipe actions

        public void OnPress(bool pressed)
        {
            swipe.OnPress(pressed);
        }

        public void OnDrag(Vector2 delta)
        {
            swipe.OnDrag(delta);
        }

        #endregion
    }
}
