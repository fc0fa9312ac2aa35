/*
 * Tests whether two IP addresses share a network by comparing them byte by byte under a subnet
 * mask.
 */
using System.Net;

namespace ObnoLix.HelperClasses
{
    public static class IPAddressExtensions
    {
        /// <summary>
        /// true when both addresses give the same network address under the subnet mask
        /// </summary>
        public static bool IsInSameSubnet(this IPAddress address, IPAddress other, IPAddress subnetMask)
        {
            byte[] a = address.GetAddressBytes();
            byte[] b = other.GetAddressBytes();
            byte[] mask = subnetMask.GetAddressBytes();
            // Mixed lengths, such as an IPv4 address against an IPv6 mask, give false before any
            // byte is compared.
            if (a.Length != b.Length || a.Length != mask.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if ((a[i] & mask[i]) != (b[i] & mask[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
