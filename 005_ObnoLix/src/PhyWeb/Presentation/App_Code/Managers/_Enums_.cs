/*
 * Internal three-stage send state, visible only within this assembly.
 */
namespace ObnoLix.Managers
{
    internal enum SendStatus { New, Pending, Recieved }
}
