/*
 * Keeps a grid of enemy parking points built from this object's children and hands out free points
 * by lane and side. When a point is freed, it slides a parked enemy from a farther point in the
 * same lane into it. Each point records its type, distance and lane, and which object occupies it.
 * Freeing can cascade: the moved enemy's old point is freed in turn until distance MaxDistance is
 * reached.
 */
using DG.Tweening;

using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Taltatia.GGJ2020
{
    public class SpawnGridManager : MonoBehaviour
    {
        /// <summary>
        /// Farthest parking distance. It also bounds the search in GetClosestPoint and is where
        /// RearrangeVehicles stops.
        /// </summary>
        private const int MaxDistance = 2;

        private List<SpawnGridPoint> spawnGridPoints = new List<SpawnGridPoint>();

        private void Awake()
        {
            InitPoints();
        }

        private void InitPoints()
        {
            // Runs in Awake, so only children present then become points. Every child's name must
            // fit the pattern that the SpawnGridPoint constructor parses.
            foreach (Transform child in transform)
            {
                spawnGridPoints.Add(new SpawnGridPoint(child.gameObject));
            }
        }

        /// <summary>
        /// Tries the lane's Middle point at distance 1 first, then distances 1 and 2 on the Rear
        /// side for Left spawns or the Front side for Right spawns. Returns null when all of these
        /// are taken or missing.
        /// </summary>
        public SpawnGridPoint GetClosestPoint(SpawningSide spawningSide, int lane)
        {
            var preferedSpawnPoint = GetPoint(1, lane, SpawnPointType.Middle);
            if (preferedSpawnPoint != null && preferedSpawnPoint.IsAvailable)
            {
                return preferedSpawnPoint;
            }

            for (int i = 1; i <= MaxDistance; i++)
            {
                var point = GetPoint(i, lane, spawningSide == SpawningSide.Left ? SpawnPointType.Rear : SpawnPointType.Front);

                if (point != null && point.IsAvailable)
                {
                    return point;
                }
            }
            return null;
        }

        public SpawnGridPoint GetClosestPoint(SpawningSide spawningSide)
        {
            // Lanes are tried in the order 3, 4, 2, 1, 5, and the first lane with a free point
            // wins.
            var freeLanes = new int[] { 3, 4, 2, 1, 5 };

            for (int i = 0; i < freeLanes.Length; i++)
            {
                var point = GetClosestPoint(spawningSide, freeLanes[i]);
                if (point != null)
                {
                    return point;
                }
            }

            return null;


        }

        /// <summary>
        /// Returns the first matching point in child order, or null; any further points with the
        /// same type, distance and lane are ignored.
        /// </summary>
        public SpawnGridPoint GetPoint(int distance, int lane, SpawnPointType type)
        {
            var filteredPoints = spawnGridPoints.Where(p => p.Distance == distance && p.Lane == lane && p.SpawnPointType == type).ToArray();

            if (filteredPoints.Length >= 1)
            {
                return filteredPoints[0];
            }

            return null;


        }
        public void FreePoint(GameObject go)
        {
            // Only the first point holding the object is freed; an object on no point leaves the
            // grid unchanged.
            var points = spawnGridPoints.Where(p => p.gameObjectOnThisPoint == go).ToArray();

            if (points != null && points.Length >= 1)
            {
                points[0].IsAvailable = true;
                points[0].gameObjectOnThisPoint = null;

                Debug.Log($"{points[0].SpawnPointType} point at lane {points[0].Lane} and distance {points[0].Distance} became available.");

                RearrangeVehicles(points[0]);
            }
        }

        public void FreePoint(SpawnGridPoint p)
        {
            p.IsAvailable = true;
            p.gameObjectOnThisPoint = null;

            RearrangeVehicles(p);
        }

        /// <summary>
        /// Spawn positions are points named with distance 99. Enemies are instantiated there and
        /// then tweened to their parking point.
        /// </summary>
        public SpawnGridPoint GetSpawningPointForPoint(int lane, SpawningSide side)
        {
            return GetPoint(99, lane, side == SpawningSide.Left ? SpawnPointType.Rear : SpawnPointType.Front);
        }


        /// <summary>
        /// We check the point nearby and see if they have a vehicle on it. If they have one, we move it closer.
        /// </summary>
        /// <param name="pointAvailable"></param>
        private void RearrangeVehicles(SpawnGridPoint pointAvailable)
        {
            // In lane 3, freeing Middle 1 pulls the enemy from Rear 1, or from Front 1 if Rear 1
            // is empty. Freeing that Rear 1 then pulls from Front 2, and freeing Front 2 ends the
            // chain here.
            if (pointAvailable.Distance == MaxDistance)
            {
                return;
            }

            if (pointAvailable.SpawnPointType == SpawnPointType.Middle)
            {
                //If a middle point ois free, check for the rear point at distance 1, if rear is busy, check the front point at distance1

                if (!CheckAndMoveFromPoint(pointAvailable, 1, pointAvailable.Lane, SpawnPointType.Rear))
                {
                    Debug.Log($"The nearby Rear Point at lane {pointAvailable.Lane} disance 1 has no car");

                    if (!CheckAndMoveFromPoint(pointAvailable, 1, pointAvailable.Lane, SpawnPointType.Front))
                    {
                        Debug.Log($"The nearby Front Point at lane {pointAvailable.Lane} disance 1 has no car");
                    }
                    else
                    {
                        Debug.Log($"The nearby Front Point at lane {pointAvailable.Lane} disance 1 has a car");
                    }


                }
                else
                {
                    Debug.Log($"The nearby Rear Point at lane {pointAvailable.Lane} disance 1 has a car");
                }
            }
            else
            {
                //if a front/rear point is available, check for the rear/front point at distance 2

                if (pointAvailable.SpawnPointType == SpawnPointType.Rear)
                {
                    if (!CheckAndMoveFromPoint(pointAvailable, MaxDistance, pointAvailable.Lane, SpawnPointType.Front))
                    {
                        Debug.Log($"The nearby Front Point at lane {pointAvailable.Lane} disance 2 has no car");
                    }
                }
                else
                {
                    if (!CheckAndMoveFromPoint(pointAvailable, MaxDistance, pointAvailable.Lane, SpawnPointType.Rear))
                    {
                        Debug.Log($"The nearby Rear Point at lane {pointAvailable.Lane} disance 2 has no car");
                    }
                }
            }
        }

        private bool CheckAndMoveFromPoint(SpawnGridPoint pointAvailable, int distance, int lane, SpawnPointType type)
        {
            SpawnGridPoint pointToCheck = GetPoint(distance, lane, type);

            // An occupied neighbour is moved. DOKill stops its current tween, so an unfinished
            // arrival tween never sets Idle, and the new 3 second move sets Idle on arrival
            // instead.
            if (!pointToCheck.IsAvailable)
            {
                var movingObject = pointToCheck.gameObjectOnThisPoint;
                movingObject.transform.DOKill();
                movingObject.transform.DOMove(pointAvailable.NearbyPosition, 3).SetEase(Ease.InOutSine).OnComplete((() =>
                { 
                    movingObject.GetComponent<Behaviours.EnemyBehaviour>().SetState(Behaviours.EnemyBehaviour.State.Idle);

                }));
                pointAvailable.OccupyPoint(movingObject);
                // Freeing the old point recurses through RearrangeVehicles, pulling the next enemy
                // in the lane forward into it.
                FreePoint(pointToCheck);

                return true;
            }
            return false;
        }
    }


    public class SpawnGridPoint
    {
        public GameObject gameObjectOnThisPoint;

        public Transform PointTransform { get; private set; }

        public bool IsAvailable { get; set; }


        public SpawnPointType SpawnPointType { get; private set; }

        public int Lane { get; set; }

        public int Distance { get; set; }

        public Vector3 NearbyPosition
        {
            get
            {
                // A fresh random offset of up to 0.5 on x and z is added on every read, so two
                // reads of the same point differ.
                return new Vector3(PointTransform.position.x + Random.Range(-0.5f, 0.5f),
                    PointTransform.position.y,
                    PointTransform.position.z + Random.Range(-0.5f, 0.5f));
            }
        }

        public SpawnGridPoint(GameObject go)
        {
            PointTransform = go.transform;
            IsAvailable = true;
            // A name like "Rear_1_3" gives type Rear, distance 1 and lane 3. A name with fewer
            // than three parts, or with non-numeric parts, throws.
            string[] names = go.name.Split('_');
            SpawnPointType = SpawnPointTypeFromName(names[0]);
            Lane = int.Parse(names[2]);
            Distance = int.Parse(names[1]);
        }

        private SpawnPointType SpawnPointTypeFromName(string name)
        {
            switch (name)
            {
                case "Front":
                    return SpawnPointType.Front;

                case "Middle":
                    return SpawnPointType.Middle;

                case "Rear":
                    return SpawnPointType.Rear;

                // Unknown type names fall back to Middle.
                default:
                    return SpawnPointType.Middle;
            }
        }

        public void OccupyPoint(GameObject go)
        {
            IsAvailable = false;
            gameObjectOnThisPoint = go;
        }
    }
}
