/*
 * Loads the data tables and prefabs from Resources, then builds the objects that run a match: the
 * shared ActionsManager, four PlayerStats, the InputManager, the HUD, the player vehicle and the
 * LevelDesigner. Update steps every registered Steppable until the static GameOver action fires.
 * After that, only the level designer keeps stepping, and a ten-second timer reloads the active
 * scene. The static actions act as game-wide events: kills add points to the matching PlayerStats,
 * and game over fades in the results screen with a leaderboard sorted by points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Linq;
using TMPro;
using Rewired;
using Sirenix.OdinInspector;

namespace Taltatia.GGJ2020
{
    public class GameManager : MonoBehaviour
    {
        const string SettingsTableResource = "Settings Table";
        const string LevelsTableResource = "Levels Table";
        const string SectionsTableResource = "Sections Table";
        const string EnemiesTableResource = "Enemies Table";
        const string EnemyGroupsTableResource = "EnemyGroups Table";

        const string PlayerResource = "Prefabs/Player";
        const string MainHudResource = "Prefabs/MainHud";
        const string GameOverResource = "Prefabs/GameOver";

        /// <summary>
        /// Static events shared across scenes; OnEnemyKilled carries the player index and the
        /// points to add.
        /// </summary>
        public static Action<int, int> OnEnemyKilled;
        public static Action<int> OnVehicleReceiveHit;
        public static Action<int> OnVehicleRepaired;
        public static Action<int> OnVehicleHpChanged;
        public static Action<int> OnEnemyHasBeenSpawned;

        public static Action GameOver;

        private Settings settings;
        private Levels levels;
        private Sections sections;
        private Enemies enemies;
        private EnemyGroups enemyGroups;

        private GameObject player;
        private ActionsManager actionsManager;
        private InputManager inputManager;
        private PlayersVehicle playersVehicle;
        private LevelDesigner levelDesigner;

        private PlayerStats[] playerStats;

        private MainHud mainHud;
        private GameObject gameOverScreen;

        private List<Steppable> steppables = new List<Steppable>();

        private bool gameover;
        /// <summary>
        /// Seconds left after game over before the scene reloads.
        /// </summary>
        private float restarttimer = 10f;

        private void Start()
        {
            InitGameManager();
            // Subscribed after InitGameManager, so playerStats exists before any kill reaches
            // AddKillPoints.
            GameOver += OnGameOver;
            OnEnemyKilled += AddKillPoints;
        }
        private void OnDestroy()
        {
            // These are static actions that outlive this object, so they must be removed here or a
            // reloaded scene would still call into the destroyed manager.
            GameOver -= OnGameOver;
            OnEnemyKilled -= AddKillPoints;
        }

        private void AddKillPoints(int playerId, int points)
        {
            // playerId indexes the four-slot array; ids outside 0–3 throw.
            playerStats[playerId].AddPoints(points);
        }

        private void Update()
        {
            if (!gameover)
            {
                // Steppables run in the order they were added: input first, then the level
                // designer.
                foreach (var steppable in steppables)
                {
                    steppable.Step();
                }
            }
            else
            {
                // After game over, input is no longer read, but the level keeps advancing until
                // the reload.
                levelDesigner.Step();
                restarttimer -= Time.deltaTime;

                if (restarttimer < 0)
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                }
            }
        }

        private void InitGameManager()
        {
            settings = Resources.Load<Settings>(SettingsTableResource);
            levels = Resources.Load<Levels>(LevelsTableResource);
            sections = Resources.Load<Sections>(SectionsTableResource);
            enemies = Resources.Load<Enemies>(EnemiesTableResource);
            enemyGroups = Resources.Load<EnemyGroups>(EnemyGroupsTableResource);
            mainHud = Resources.Load<MainHud>(MainHudResource);
            gameOverScreen = Resources.Load<GameObject>(GameOverResource);

            var playerResource = Resources.Load<GameObject>(PlayerResource);

            // A missing table is only logged; loading continues.
            if (settings == null) Debug.LogWarning("Settings Table has not been loaded");
            if (levels == null) Debug.LogWarning("Levels Table has not been loaded");
            if (sections == null) Debug.LogWarning("Sections Table has not been loaded");
            if (enemies == null) Debug.LogWarning("Enemies Table has not been loaded");

            // ActionsManager and InputManager get the same MaxSequenceLength from the settings
            // table.
            actionsManager = new ActionsManager(settings.GetIntValue("MaxSequenceLength"));

            // Four player slots are created whatever the number of controllers, matching the four
            // slots given to the HUD.
            playerStats = new PlayerStats[4];
            for(int i = 0; i < playerStats.Length; i++)
            {
                playerStats[i] = new PlayerStats(i);
            }

            inputManager = new InputManager(actionsManager, settings.GetIntValue("MaxSequenceLength"));
            steppables.Add(inputManager);

            // Replaces the loaded prefab reference with the scene instance.
            mainHud = Instantiate(mainHud);
            mainHud.Init(4, inputManager, playerStats);

            player = Instantiate(playerResource);
            playersVehicle = player.GetComponent<PlayersVehicle>();
            playersVehicle.Init(actionsManager, 10, mainHud.VehicleSequenceLabel);

            levelDesigner = new LevelDesigner();
            levelDesigner.Init(levels, sections, enemies, actionsManager, enemyGroups);
            steppables.Add(levelDesigner);

            gameOverScreen = Instantiate(gameOverScreen);
            // The results screen is created hidden here so that OnGameOver only has to reveal it.
            gameOverScreen.SetActive(false);

            AudioController.Play("OST"); 
        }

        private void OnGameOver()
        {
            AudioController.FadeOutCategory("OST", 5f, 0f);
            gameover = true;
            mainHud.gameObject.SetActive(false);

            // Timeline: a 2 s wait, then the "End" sound, then a 2 s fade of the canvas group from
            // 0 to 1; alpha is set to 0 first so the screen is invisible until the fade.
            var sequence = DOTween.Sequence();
            var canvasGroup = gameOverScreen.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
            gameOverScreen.SetActive(true);

            sequence.AppendInterval(2f);
            sequence.AppendCallback(() => { AudioController.Play("End"); });
            sequence.Append(canvasGroup.DOFade(1f, 2f));

            // The first TMP_Text found under the results screen receives the whole leaderboard.
            var scoreText = gameOverScreen.GetComponentsInChildren<TMP_Text>()[0];
            var leaderboard = GetLeaderboard();
            scoreText.text = "";
            for(int i = 0; i < leaderboard.Length; i++)
            {
                Debug.Log(string.Format("Player{0} - {1}\n", leaderboard[i].Id, leaderboard[i].Points));
                // Ids are zero-based, so they are shown shifted by one; for example, id 2 with 300
                // points prints "Player 3 - 300".
                scoreText.text += string.Format("Player {0} - {1}\n", leaderboard[i].Id + 1, leaderboard[i].Points);
            }
        }

        private PlayerStats[] GetLeaderboard()
        {
            // OrderByDescending is stable, so tied players keep their index order.
            return playerStats.OrderByDescending((ps) => ps.Points).ToArray();
        }

       
    }
}
