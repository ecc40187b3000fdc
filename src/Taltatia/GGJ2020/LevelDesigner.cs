/*
 * Builds one InteractableSpawner and one EnvironmentGenerator from level, section, enemy and
 * enemy-group data in Init, then advances both on each Step, the spawner first. The starting enemy
 * group is the first name in the first level's Enemies list, and Init must run before Step.
 */
using UnityEngine;

namespace Taltatia.GGJ2020
{
    public class LevelDesigner : Steppable
    {
        private InteractableSpawner interactableSpawner;
        private EnvironmentGenerator environmentGenerator;
        private ActionsManager actionsManager;
        private Levels levels;
        private Sections sections;
        private Enemies enemies;
        private EnemyGroups enemygroups;

        public void Init(Levels leveldata, Sections sectiondata, Enemies enemydata, ActionsManager actionsManager, EnemyGroups enemygroups)
        {
            this.actionsManager = actionsManager;
            enemies = enemydata;
            levels = leveldata;
            sections = sectiondata;
            this.enemygroups = enemygroups;

            interactableSpawner = new  InteractableSpawner();
            interactableSpawner.Init(enemies, actionsManager, enemygroups);
            // SetEnemyGroup searches the groups handed to the spawner's Init just above, so it
            // must come after that call; an unmatched name leaves group index 0.
            interactableSpawner.SetEnemyGroup(leveldata.dataArray[0].Enemies[0]);

            environmentGenerator = new EnvironmentGenerator();
            environmentGenerator.Init(levels, sections);
        }

        public override void Step()
        {
            interactableSpawner.Step();
            environmentGenerator.Step();
        }

        private LevelsData GetDataFromLevelIndex(int index)
        {
            for (int i = 0; i < levels.dataArray.Length; i++)
            {
                // Levels are matched as text, so index 3 matches only a Level of exactly "3"; no
                // match throws.
                if (levels.dataArray[i].Level == index.ToString())
                {
                    return levels.dataArray[i];
                }
            }
            throw new System.Exception("Unable to find level with index :" + index);
        }

        private void StartLevel(int index)
        {
        }
       
    }
}
