/*
 * Holds a single integer alarm identifier in a settable property.
 */
namespace ObnoLix
{
    public class AlarmId
    {
        public int Id { get; set; }
    }
}
