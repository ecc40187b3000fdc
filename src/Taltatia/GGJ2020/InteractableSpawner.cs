/*
 * Spawns enemies over time. Each Step counts down a timer and adds a wave to a pending pool when
 * the timer runs out, then spawns at most one pooled enemy. Each enemy is loaded from the current
 * enemy group's model list, parked on a free SpawnGridManager point, and tweened there from that
 * lane's spawn position. A DOTween sequence started in Init raises difficulty and advances the
 * enemy group, and GameManager.GameOver stops both stepping and that sequence. Init must run
 * before Step, and Step before RemoveEnemy, which uses the grid manager that Step looks up.
 */
using DG.Tweening;
using Taltatia.GGJ2020.Behaviours;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Taltatia.GGJ2020
{
    public class InteractableSpawner : Steppable
    {
        private const string EnemyPrefabLocation = "Prefabs/Enemies/";

        /// <summary>
        /// One of these ease curves is picked at random for each enemy's approach tween.
        /// </summary>
        private Ease[] eases = new Ease[]
        {
            Ease.OutCirc,
            Ease.OutCubic,
            Ease.OutQuart,
            Ease.OutExpo
        };

        private Enemies enemyData;
        private EnemyGroups enemyGroups;
        private int currentEnemyGroupIndex;
        private List<GameObject> enemyList = new List<GameObject>();
        private List<GameObject> spawnpoints = new List<GameObject>();

        private ActionsManager actionsManager;

        private int currentDifficulty;

        /// <summary>
        /// Seconds until the next wave. With minimum and maximum both 2, Random.Range returns 2, so
        /// a wave comes every 2 seconds.
        /// </summary>
        private float timer = 2;
        private float minimumTimer = 2, maximumTimer = 2;
        private bool firstwave = true;
        private int FirstWaveSize = 1;
        private int minwaveSize = 1, maxwaveSize = 1;
        private int spawnpool = 0;
        private bool active = true;
        private SpawnGridManager spawnGridManager;
        private Sequence seq;

        /// <summary>
        /// Every 60 seconds the looping sequence raises difficulty. SetLoops(-1) loops until game
        /// over kills it.
        /// </summary>
        public void Init(Enemies enemyDataContainer, ActionsManager actionsManager, EnemyGroups enemygroups)
        {
            enemyData = enemyDataContainer;
            enemyGroups = enemygroups;
            this.actionsManager = actionsManager;
            GameManager.GameOver += OnGameOver;

            seq = DOTween.Sequence();
            seq.AppendInterval(60);
            seq.AppendCallback(()=> 
            {
                IncrementDifficulty();
            });
            seq.SetLoops(-1);

        }
        public void SetEnemyGroup(string enemyGroupName) {
            for (int i = 0; i < enemyGroups.dataArray.Length; i++) {
                // Names are compared exactly; when no group matches, the current index is kept.
                if (enemyGroups.dataArray[i].Enemygroupname==enemyGroupName) {
                    currentEnemyGroupIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Both values are capped: difficulty stops at 2 and the group index at 3, so from index 0
        /// the group reaches 3 after three 60 second loops.
        /// </summary>
        private void IncrementDifficulty() {
            if (currentDifficulty<2) {
                currentDifficulty+=1;
            }

            if (currentEnemyGroupIndex<3) {
                currentEnemyGroupIndex+=1;
            }
        }

        public override void Step()
        {
            if (!active)
            {
                return;
            }

            if (spawnpoints.Count < 1)
            {
                spawnpoints.AddRange(Object.FindObjectOfType<SpawnPointManager>().spawnpoints);
            }

            // Looked up on every Step, so SpawnEnemy and RemoveEnemy use the instance found most
            // recently.
            spawnGridManager = Object.FindObjectOfType<SpawnGridManager>();

            // The timer is topped up rather than reset, so overshoot carries over: at -0.02 it
            // becomes 1.98 before this Step subtracts deltaTime. The integer Random.Range excludes
            // its maximum, so sizes 1 to 1 give exactly 1 enemy.
            if (timer <= 0)
            {
                if (firstwave)
                {
                    spawnpool += (FirstWaveSize);
                    firstwave = false;
                }
                else
                {
                    spawnpool += (Random.Range(minwaveSize, maxwaveSize + 1));

                }
                timer += Random.Range(minimumTimer, maximumTimer);
            }

            timer -= Time.deltaTime;

            // Only one enemy leaves the pool per Step, so a larger wave is spread across several
            // Steps.
            if (spawnpool > 0)
            {
                SpawnEnemy();
                spawnpool--;
            }
        }
        private void OnGameOver()
        {
            active = false;
            seq.Kill();
            GameManager.GameOver -= OnGameOver;
        }

        

        private void SpawnEnemy()
        {
            //Enemyspawn
            //Prefab,position
            var enemy = Resources.Load<GameObject>(EnemyPrefabLocation + enemyGroups.dataArray[currentEnemyGroupIndex].Enemymodels[Random.Range(0, enemyGroups.dataArray[currentEnemyGroupIndex].Enemymodels.Length)]);

            // A roll above 0.5 spawns on the left; anything else spawns on the right.
            SpawningSide spawningSide = Random.Range(0f, 1f) > 0.5f ? SpawningSide.Left : SpawningSide.Right;
            // The integer Range excludes its maximum, so lanes run from 1 to 5.
            int randomLane = Random.Range(1, 6);

            SpawnGridPoint spawnGridPoint = spawnGridManager.GetClosestPoint(spawningSide, randomLane);

            // If the random lane is full, the lanes are tried in the fallback order. With no free
            // point anywhere no enemy spawns, but Step still decrements the pool.
            if (spawnGridPoint == null)
            {
                spawnGridPoint = spawnGridManager.GetClosestPoint(spawningSide);

                if (spawnGridPoint == null)
                {
                    return;
                }
            }

            //Select the spawning point here
            SpawnGridPoint spawningGridPoint = spawnGridManager.GetSpawningPointForPoint(spawnGridPoint.Lane, spawningSide);

            var newenemy = GameObject.Instantiate(enemy, spawningGridPoint.PointTransform.position, Quaternion.identity);
            AudioController.Play("Spawn");

            EnemyBehaviour enemyBehaviour = newenemy.AddComponent<EnemyBehaviour>();
            // Left spawns take 6 to 10 seconds to arrive and right spawns 4 to 7.
            float duration = spawningSide == SpawningSide.Left ? Random.Range(6f, 10f) : Random.Range(4f, 7f);
            newenemy.transform.DOMove(spawnGridPoint.NearbyPosition, duration).SetEase(eases[Random.Range(0, eases.Length)]).OnComplete(() => 
            {
                enemyBehaviour.SetState(EnemyBehaviour.State.Idle);
            });


            // The point is occupied at once, before the enemy arrives, so later spawns skip it.
            spawnGridPoint.OccupyPoint(newenemy);

            enemyList.Add(newenemy);

            newenemy.GetComponent<Interactable>().Init(actionsManager, this, currentDifficulty, 2);
        }

        public void AddSpawnPoint(GameObject spawnpoint)
        {
            spawnpoints.Add(spawnpoint);
        }

        public void RemoveEnemy(Interactable enemy)
        {
            Debug.Log("interactable:" + enemy.gameObject.name);
            enemyList.Remove(enemy.gameObject);
            actionsManager.RemoveInteraction(enemy);

            // Freeing the grid point lets SpawnGridManager slide a farther enemy in the same lane
            // into it.
            spawnGridManager.FreePoint(enemy.gameObject);
        }
    }
}
