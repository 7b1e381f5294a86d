/*
 * Lists each network interface's physical address as upper-case hex bytes joined by hyphens, e.g.
 * bytes 0A, 1B, 2C give 0A-1B-2C, in the order the interfaces are returned.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;

public class DeviceHelper
{
    public DeviceHelper()
    {
    }

    public static string[] GetNetworkInterfaces()
    {
        var interfaces = NetworkInterface.GetAllNetworkInterfaces();

        var macString = new string[interfaces.Count()];

        int i = 0;
        foreach (var intf in interfaces)
        {
            var address = intf.GetPhysicalAddress();

            var bytes = address.GetAddressBytes();
            // Starts null. Concatenating onto null yields the string, but an interface with no
            // address bytes keeps a null entry.
            string macAddress = null;
            for (int j = 0; j < bytes.Length; j++)
            {
                macAddress += string.Format("{0}", bytes[j].ToString("X2"));
                if (j != bytes.Length - 1)
                {
                    macAddress += "-";
                }
            }

            macString[i] = macAddress;

            i++;
        }

        return macString;
    }
}
