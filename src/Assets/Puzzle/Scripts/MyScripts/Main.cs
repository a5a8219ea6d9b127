/*
 * Drives the puzzle scene. It picks a Pref store for the signed-in account and kid, and switches
 * between the level grid, the game and the end menu. It opens levels with a piece grid sized by
 * level index and pay-locks levels from index 9 up. It also logs level analytics. Awake subscribes
 * to account changes and applies the current account at once. Escape is handled through a BEvents
 * handler rather than Update.
 */
using UnityEngine;
using Assets.ZenraNo.UI;
using Assets.ZenraNo;
using Assets.Common.IKP.Scripts;
using System.Collections;

namespace Assets.Puzzle.Scripts.MyScripts
{
    public class Main : MonoBehaviour
    {
        public EndGameMenu endGameMenu;
        public Texture2D[] textures;
        private int currentLevel;

        public CreateScene createScene;
        public StartMenu startMenu;
        public Sounds sounds;
        private bool payLocked;
        public PayPanel payPanel;
        private Pref prefs;

        void Awake()
        {
            BEvents.AddHandler(this, UpdateHandler, false);
            IKP.Instance.ChangeAccount += UpdateAccount;
            UpdateAccount();
        }

        private void UpdateAccount()
        {
            if (IKP.Instance.UserIsValid())
            {
                var ikp = IKP.Instance;
                // Login plus active kid id names the store, so each kid on an account keeps
                // separate progress.
                string prefName = ikp.Login + "_" + ikp.GetActiveKidId();
                prefs = Prefs.GetPref(prefName);
            }
            else
            {
                prefs = Prefs.Default;
            }
            // Re-run on every account change so the completed-level set is reloaded from the new
            // store.
            IKPHandler.Instance.Init(prefs);
        }

        public void SetBought(bool bought)
        {
            SetPayLock(!bought);
        }

        public void SetPayLock(bool value)
        {
            payLocked = value;
            // The lock is applied after the current frame finishes, not at once; each call starts
            // its own coroutine.
            StartCoroutine(UpdatePayLockCoroutine());
        }

        private IEnumerator UpdatePayLockCoroutine()
        {
            yield return new WaitForEndOfFrame();
            UpdatePayLock();
        }

        private void UpdatePayLock()
        {
            // Levels 0–8 are never locked; only index 9 up to levelCount - 1 follow payLocked.
            for (int i = 9; i < startMenu.levelCount; i++)
            {
                startMenu.SetPayLock(i, payLocked);
            }
        }

        public void NextLevel()
        {
            int level = currentLevel + 1;
            if (NextLevelAvailable())
            {
                // A locked next level returns to the grid and shows the pay panel instead of
                // opening.
                if (startMenu.IsLevelPayLocked(level))
                {
                    ShowGrid();
                    PayToUnlock();
                }
                else
                {
                    OpenLevel(level);
                }
			}
        }

        private bool NextLevelAvailable()
        {
            // With 10 textures, levels are 0–9, so from level 9 there is no next level.
            return currentLevel < textures.Length - 1;
        }

        public void RestartLevel()
        {
            OpenLevel(currentLevel);
        }

        public void FinishGame()
        {
            endGameMenu.Show(NextLevelAvailable());
            // Reports a 1-based number: finishing index 0 records level 1.
            IKPHandler.Instance.LevelComplete(currentLevel + 1);
            // The event name, with its trailing space, must match the one passed to LogTimedEvent
            // in OpenLevel, or the timed event is not ended.
            FlurryAnalytics.Instance().LogEvent(string.Format("Level {0} ", currentLevel), new string[] { "level:finished" }, false);
            FlurryAnalytics.Instance().EndTimedEvent(string.Format("Level {0} ", currentLevel));
            FlurryAnalytics.Instance().LogEvent("Level completed");
        }

        public void Exit()
        {
            sounds.PlaySound(Sounds.SoundEnam.quite_);
            SceneLoader.Back();
        }

        public void OpenLevel(int index)
        {
            currentLevel = index;
            int rows, columns;

            // Index 0–8 gives a 4×3 grid (12 pieces), 9–17 gives 5×4 (20), and 18 or more gives
            // 7×5 (35).
            if (index < 9)
            {
                rows = 4;
                columns = 3;
            }
            else if (index < 18)
            {
                rows = 5;
                columns = 4;
            }
            else
            {
                rows = 7;
                columns = 5;
            }

            ShowGame();
            // Float division, so for a 1920×1080 portrait screen 1.78 × 1.07 ≈ 1.90 is capped to
            // 0.8; for landscape, 0.5625 × 1.07 ≈ 0.60 is used.
            var s = Mathf.Min(0.8f, (float)Screen.height / Screen.width * 1.07f);
            createScene.CreateImage(textures[currentLevel], s, rows, columns);
            FlurryAnalytics.Instance().LogEvent(string.Format("Level {0} ", currentLevel), new string[] { "level:start" }, false);
            FlurryAnalytics.Instance().LogTimedEvent(string.Format("Level {0} ", currentLevel));
        }

        private void ShowGame()
        {
            createScene.Show();
            startMenu.Hide();
            endGameMenu.Hide();
        }

        public void ShowGrid()
        {
            createScene.Hide();
            startMenu.Show();
            endGameMenu.Hide();
        }

        public void PayToUnlock()
        {
            // Unity's bool test on an object is false when it is unassigned or destroyed, so a
            // missing panel is skipped.
            if (payPanel)
            {
                payPanel.Show();
            }
        }

        private bool UpdateHandler()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (createScene.gameObject.activeSelf)
                {
                    ShowGrid();
                }
                else
                {
                    SceneLoader.Back();
                }
            }
            // Returns true on every call, whether or not Escape was handled.
            return true;
        }

        void Update()
        {
            // The U and L shortcuts unlock and lock paid levels only when running in the editor.
            if (!Application.isEditor)
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.U))
            {
                SetPayLock(false);
            }
            if (Input.GetKeyDown(KeyCode.L))
            {
                SetPayLock(true);
            }
        }
    }
}
