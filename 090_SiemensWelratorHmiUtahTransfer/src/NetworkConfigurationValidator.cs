/*
 * Checks IPv4 text against a dotted-quad pattern and tests whether two addresses share a subnet by
 * masking each octet. AreInSameSubnet parses ip1, ip2 and subnetMask1 with IPAddress.Parse, so
 * malformed text throws before any comparison, and it applies the first mask to both addresses.
 */
using System.Net;
using System.Text.RegularExpressions;


namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public static class NetworkConfigurationValidator
    {
        public static bool IsValidIPv4Address(string ipString)
        {
            string pattern = @"^((25[0-5]|2[0-4]\d|[01]?\d?\d)\.){3}(25[0-5]|2[0-4]\d|[01]?\d?\d)$";
            return Regex.IsMatch(ipString, pattern);
        }

        public static bool AreInSameSubnet(string ip1, string subnetMask1, string ip2, string subnetMask2)
        {
            IPAddress ipAddress1 = IPAddress.Parse(ip1);
            IPAddress subnetAddress1 = IPAddress.Parse(subnetMask1);

            IPAddress ipAddress2 = IPAddress.Parse(ip2);


            if (!string.IsNullOrEmpty(subnetMask2) && NetworkConfigurationValidator.IsValidIPv4Address(subnetMask2))
            {
                IPAddress subnetAddress2 = IPAddress.Parse(subnetMask2);
            }

            // Masks are compared as exact strings, so a null or differently written subnetMask2
            // yields false.
            if (subnetMask1.Equals(subnetMask2))
            {
                byte[] ipBytes1 = ipAddress1.GetAddressBytes();
                byte[] ipBytes2 = ipAddress2.GetAddressBytes();
                byte[] maskBytes = subnetAddress1.GetAddressBytes();

                for (int i = 0; i < ipBytes1.Length; i++)
                {
                    if ((ipBytes1[i] & maskBytes[i]) != (ipBytes2[i] & maskBytes[i]))
                    {
                        return false; // IPs are not in the same subnet
                    }
                }

                return true; // IPs are in the same subnet
            }
            return false;
        }
    }
}
