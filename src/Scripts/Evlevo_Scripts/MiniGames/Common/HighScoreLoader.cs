/*
 * Builds a highscore list from a fixed set of sample entries. Start sorts them by rank, marks one
 * at random as the current user and starts LoadScores. LoadScores adds a HighscoreButtonUI row for
 * each top entry plus one extra row, then lays out the grid one fixed step later so the new rows
 * are placed. ScoreDummy holds one entry's name, rank, score and current-user flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evlevo.MiniGames {
    public class HighScoreLoader : MonoBehaviour {
        private GameObject _highscoreButton;

        private readonly List<ScoreDummy> scoreList = new List<ScoreDummy> {
            new ScoreDummy("Alpha", 1, 456456),
            new ScoreDummy("Bravo", 2, 4564),
            new ScoreDummy("Charlie", 3, 1237),
            new ScoreDummy("Delta", 4, 789),
            new ScoreDummy("Echo", 5, 3543),
            new ScoreDummy("Foxtrot", 6,  10),
            new ScoreDummy("Golf", 7, 0),
            new ScoreDummy("Hotel", 42, 0)
        };

        /// <summary>
        /// Compares by position, not score, with b before a, so higher rank numbers sort first.
        /// </summary>
        public static int SortByScore(Transform a, Transform b) {
            return b.gameObject.GetComponent<HighscoreButtonUI>().position.CompareTo(a.gameObject.GetComponent<HighscoreButtonUI>().position);
        }

        #region Private Methods

        private void AddHighScoreItem(ScoreDummy scoreData) {
            // The fields are set before the row's Start runs, which is where it fills its labels.
            GameObject buttonGo = NGUITools.AddChild(gameObject, _highscoreButton);
            var highScoreUi     = buttonGo.GetComponent<HighscoreButtonUI>();

            highScoreUi.evlevoName   = scoreData.name;
            highScoreUi.score        = scoreData.score;
            highScoreUi.position     = scoreData.position;
        }

        private IEnumerator LoadScores(List<ScoreDummy> highscoresList, int count = 3) {
            // Example with 8 entries and count 3: three rows are added first.
            int menuSize = Mathf.Min(highscoresList.Count, count);
            bool isUserShown = false;

            for (int i = 0; i < menuSize; i++) {
                var scoreData = highscoresList[i];

                AddHighScoreItem(scoreData);

                if (scoreData.isCurrentUser) {
                    Debug.Log("Current user: " + scoreData.name);
                    isUserShown = true;
                }
            }

            // If the current user was not among the top rows, their row is appended, e.g. Foxtrot
            // at rank 6 after Alpha, Bravo and Charlie. Otherwise the next entry, Delta, is added,
            // so four rows appear either way when the list is longer than count.
            if (!isUserShown) {
                var scoreData = highscoresList.Find(s => s.isCurrentUser == true);
                if (scoreData != null) {
                    AddHighScoreItem(scoreData);
                    Debug.Log("Current user: " + scoreData.name);
                }
            }
            else if (highscoresList.Count > count)
            {
                AddHighScoreItem(highscoresList[count]);
            }

            // Waits a fixed step so the new children are in place before the grid is repositioned.
            yield return new WaitForFixedUpdate();
            var grid = gameObject.GetComponentInChildren<UIGrid>();
            grid.Reposition();
        }

        private void Start() {
            _highscoreButton = Resources.Load<GameObject>("Prefabs/MiniGames/Common/HighscoreItem");
            // Sorted by rank ascending, so the first entries are the top ones.
            scoreList.Sort((s1, s2) => s1.position.CompareTo(s2.position));
            // Any index, including ranks below the top three, can become the current user.
            int rnd = UnityEngine.Random.Range(0, scoreList.Count);
            scoreList[rnd].isCurrentUser = true;

            StartCoroutine(LoadScores(scoreList));
        }

        #endregion
    }

    public class ScoreDummy {
        public bool isCurrentUser;
        public string name;
        public int position;
        public int score;

        public ScoreDummy(string name, int position, int score, bool isCurrentUser = false) {
            this.name           = name;
            this.position       = position;
            this.score          = score;
            this.isCurrentUser  = isCurrentUser;
        }
    }
}
