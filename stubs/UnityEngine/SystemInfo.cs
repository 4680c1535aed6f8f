// Stand-in for the Unity engine's SystemInfo.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string s_deviceId;

        /// <summary>A stable id for this machine: 40 lowercase hex digits (SHA-1 of the machine name).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_deviceId == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes("device:" + Environment.MachineName));
                    s_deviceId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return s_deviceId;
            }
        }
    }
}
