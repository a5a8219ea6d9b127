/*
 * Records which puzzle levels the current account has completed and keeps them in a Pref store as
 * comma-separated numbers. Init must run before LevelComplete, since it supplies the store and
 * reloads the set from it. LevelComplete does nothing for an invalid user. Otherwise it adds a
 * level only once, saves the whole set and posts one achievement for it.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Assets.Common.IKP.Scripts;
using Assets.ZenraNo;

namespace Assets.Puzzle.Scripts.MyScripts
{
    public class IKPHandler
    {
        public static IKPHandler Instance = new IKPHandler();

        private const string PREF_LEVEL_COMPLETE = "ikp.puzzle.level_complete";
        private const string LEVEL_COMPLETE = "level_complete";

        /// <summary>
        /// A set, so a level number stored twice collapses into one entry.
        /// </summary>
        private readonly HashSet<int> completeLevels = new HashSet<int>();
        private Pref pref;

        public void Init(Pref pref)
        {
            this.pref = pref;
            LoadProgress();
        }

        public void LevelComplete(int levelNumber)
        {
            if (!IKP.Instance.UserIsValid())
            {
                return;
            }

            // Only the first completion of a level saves and posts, so replaying a finished level
            // sends nothing.
            if (!completeLevels.Contains(levelNumber))
            {
                completeLevels.Add(levelNumber);
                SaveProgress();

                IKP.PostAchievements(LEVEL_COMPLETE, levelNumber);
            }
        }

        private void LoadProgress()
        {
            completeLevels.Clear();
            // An empty stored value splits into one empty part, which TryParse rejects, leaving
            // the set empty; "1,3,x" loads as {1, 3}.
            var text = pref.GetString(PREF_LEVEL_COMPLETE, string.Empty);
            var parts = text.Split(',');
            foreach (var part in parts)
            {
                int progress;
                if (int.TryParse(part, out progress))
                {
                    completeLevels.Add(progress);
                }
            }
        }

        private void SaveProgress()
        {
            // HashSet order is not fixed, so the saved order may vary; LoadProgress does not
            // depend on order.
            var text = string.Join(",", completeLevels.Select(number => number.ToString()).ToArray());
            pref.SetString(PREF_LEVEL_COMPLETE, text);
            pref.Save();
        }
    }
}
