/*
 * Declares an empty internal class with no members or behavior.
 */
namespace SnmpProxyAPI
{
    class NbApiUsageExample
    {
    }
}
