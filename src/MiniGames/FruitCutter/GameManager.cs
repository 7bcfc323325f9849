/*
 * Runs one round of the fruit cutter on top of HostedGameManager. While the state is Playing,
 * Update throws a random fruit prefab every spawnInterval seconds and drops fruits that fall below
 * FallenY. On each frame the mouse button is held, it casts a ray from the mouse and cuts any
 * fruit it hits. Each cut adds the fruit's points at once and grows _combo, and letting go of the
 * button ends the combo and pays its bonus. Score, combo and bonus changes go out through the
 * events, and ResetRound clears the thrown fruits and the combo between rounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.FruitCutter
{
    /// <summary>
    /// The fruit cutter: fruits are thrown up while the clock runs, a swipe across one cuts it for its points, and
    /// cuts in one swipe beyond the combo threshold pay comboPoint each when the swipe ends.
    /// </summary>
    public class GameManager : HostedGameManager<GameManager, ICutterGateway, ISetting>
    {
        private const string CutSound = "sfx_minigame_cutter_cut";
        /// <summary>
        /// Fruits start at local y -6 and are removed once they drop below -8, that is after
        /// falling back under their launch height.
        /// </summary>
        private const float FallenY = -8f;

        public GameObject[] fruitPrefabs;
        public float spawnInterval = 0.8f;
        public float throwSpeed = 12f;

        public event Action<int, Vector3> BonusScoreEvent;
        public event Action<int, Vector3> ComboChange;
        public event Action<int> ScoreChange;

        private readonly List<Fruit> _fruits = new List<Fruit>();
        private int _combo;
        private Vector3 _lastCut;
        /// <summary>
        /// Counts down in seconds; ResetRound sets it to 0, so the first fruit is thrown on the
        /// first Playing frame.
        /// </summary>
        private float _nextSpawn;

        protected override float roundTime
        {
            get { return settings.gameTime; }
        }

        protected override void ResetRound()
        {
            foreach (Fruit fruit in _fruits)
            {
                if (fruit != null)
                {
                    Destroy(fruit.gameObject);
                }
            }
            _fruits.Clear();
            _combo = 0;
            _nextSpawn = 0f;
        }

        protected override void Update()
        {
            base.Update();
            if (gameState != MiniGameState.Playing)
            {
                return;
            }

            _nextSpawn -= Time.deltaTime;
            if (_nextSpawn <= 0f && fruitPrefabs != null && fruitPrefabs.Length > 0)
            {
                _nextSpawn = spawnInterval;
                ThrowFruit();
            }

            // Walks backwards so RemoveAt doesn't shift entries that are not yet checked.
            for (int i = _fruits.Count - 1; i >= 0; --i)
            {
                if (_fruits[i].transform.localPosition.y < FallenY)
                {
                    Destroy(_fruits[i].gameObject);
                    _fruits.RemoveAt(i);
                }
            }

            // Holding the button counts as one swipe: every fruit hit while it stays down adds to
            // the same combo.
            if (Input.GetMouseButton(0))
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    Fruit fruit = hit.collider.GetComponent<Fruit>();
                    if (fruit != null)
                    {
                        Cut(fruit, hit.point);
                    }
                }
            }
            else if (_combo > 0)
            {
                EndCombo();
            }
        }

        private void Cut(Fruit fruit, Vector3 position)
        {
            _fruits.Remove(fruit);
            Destroy(fruit.gameObject);
            gateway.PlaySound(CutSound);

            AddScore(fruit.point);
            if (fruit.isBonus && BonusScoreEvent != null)
            {
                BonusScoreEvent(fruit.point, position);
            }

            _combo++;
            _lastCut = position;
            if (ComboChange != null)
            {
                ComboChange(_combo, position);
            }
        }

        private void AddScore(int points)
        {
            score += points;
            if (ScoreChange != null)
            {
                ScoreChange(score);
            }
        }

        private void EndCombo()
        {
            // Every cut of the combo pays once the threshold is reached. For example, with
            // threshold 3 and comboPoint 2, four cuts add 4 × 2 = 8 and two cuts add nothing.
            if (_combo >= settings.comboThreshold)
            {
                AddScore(_combo * settings.comboPoint);
            }
            _combo = 0;
            if (ComboChange != null)
            {
                // Reports combo 0 at the last cut's position so listeners can close their combo
                // display there.
                ComboChange(0, _lastCut);
            }
        }

        private void ThrowFruit()
        {
            // Random.Range with ints excludes the upper bound, so the index stays within the
            // array.
            GameObject prefab = fruitPrefabs[UnityEngine.Random.Range(0, fruitPrefabs.Length)];
            GameObject obj = Instantiate(prefab, transform);
            obj.transform.localPosition = new Vector3(UnityEngine.Random.Range(-5f, 5f), -6f, 0f);
            Rigidbody body = obj.GetComponent<Rigidbody>();
            if (body != null)
            {
                body.velocity = new Vector3(UnityEngine.Random.Range(-2f, 2f), throwSpeed, 0f);
            }
            _fruits.Add(obj.GetComponent<Fruit>());
        }
    }
}
