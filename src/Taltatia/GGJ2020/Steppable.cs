/*
 * Base type for objects advanced by an owner calling Step, as LevelDesigner does for its spawner.
 */
namespace Taltatia.GGJ2020
{
    public abstract class Steppable
    {
        public abstract void Step();
    }
}
