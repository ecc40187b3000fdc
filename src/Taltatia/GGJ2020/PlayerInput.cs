/*
 * Declares PlayerInput as an empty type with only a parameterless constructor.
 */
namespace Taltatia.GGJ2020
{
    public class PlayerInput
    {
        public PlayerInput()
        {
        }
    }
}
