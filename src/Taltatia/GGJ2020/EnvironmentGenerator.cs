using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Taltatia.GGJ2020
{
    /// <summary>
    /// Lays the loaded level's sections end to end along z and scrolls them towards the player; a
    /// section left wholly behind z = 0 goes to the far end, so the road never ends.
    /// </summary>
    public class EnvironmentGenerator : Steppable
    {
        private const string SectionPrefabLocation = "Prefabs/Sections/";

        private float speed = 10f;
        private List<EnvironmentTile> tiles = new List<EnvironmentTile>();

        /// <summary>
        /// Takes the level chosen in the level selector, or the first level when none matches.
        /// </summary>
        public void Init(Levels levels, Sections sections)
        {
            var level = levels.dataArray.FirstOrDefault(l => l.Level == LoadedLevel.id.ToString()) ?? levels.dataArray[0];
            float z = 0;

            foreach (var sectionName in level.Sections)
            {
                var section = sections.dataArray.First(s => s.Name == sectionName);
                var prefab = Resources.Load<GameObject>(SectionPrefabLocation + section.Prefab);
                var tile = Object.Instantiate(prefab, new Vector3(0, 0, z), Quaternion.identity).GetComponent<EnvironmentTile>();
                tile.length = section.Length;
                tiles.Add(tile);
                z += section.Length;
            }
        }

        public override void Step()
        {
            foreach (var tile in tiles)
            {
                tile.transform.position += new Vector3(0, 0, -speed * Time.deltaTime);
            }

            foreach (var tile in tiles)
            {
                if (tile.transform.position.z + tile.length < 0)
                {
                    float end = tiles.Max(t => t.transform.position.z + t.length);
                    tile.transform.position = new Vector3(tile.transform.position.x, tile.transform.position.y, end);
                }
            }
        }
    }
}
