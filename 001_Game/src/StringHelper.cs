/*
 * Small string utilities: splitting an address into host and port, converting between bytes and
 * uppercase hex text, and measuring a name's display width. PirsAddr reports bad input by
 * returning false. ToByteArray throws on bad input.
 */
using System;
using System.Text;

namespace Game
{
    public static class StringHelper
    {
        public static bool PirsAddr(string addr, int defautPort, out string ip, out int port)
        {
            ip = string.Empty;
            port = defautPort;
            // Any "::" is taken to mean IPv6. The last colon-separated field is the port, so
            // "fe80::1:8080" gives ip "fe80::1" and port 8080. When that field fails to parse,
            // int.TryParse leaves port at 0.
            int idx = addr.LastIndexOf("::");
            if (idx != -1)
            { //ipv6
                string[] strs = addr.Split(':');
                if (!int.TryParse(strs[strs.Length - 1].Trim(), out port))
                {
                    return false;
                }
                idx = addr.LastIndexOf(':');
                string ipv6 = addr.Substring(0, idx);
                ip = ipv6;
                return true;
            }
            // Here "host" keeps the default port, "host:80" gives 80, and three or more parts
            // fail.
            string[] values = addr.Split(':');
            if (values.Length == 0) return false;
            if (values.Length > 2) return false;
            ip = values[0].Trim();
            if (values.Length == 2)
            {
                if (!int.TryParse(values[1].Trim(), out port))
                {
                    return false;
                }
            }
            return true;
        }

        public static string ToHexString(byte[] buff)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in buff)
            {
                // X2 writes two uppercase digits per byte, so {10, 255} becomes "0AFF".
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        public static byte[] ToByteArray(string str)
        {
            // Each byte needs two hex digits. Non-hex pairs make Convert.ToByte throw a
            // FormatException, so "0AFF" gives {10, 255}.
            if (str.Length % 2 != 0)
            {
                throw new Exception("ToByteArray length error!" + str.Length);
            }
            int len = str.Length / 2;
            byte[] bDest = new byte[len];
            int i = 0;
            int j = 0;
            while (i < str.Length)
            {
                bDest[j] = Convert.ToByte(str.Substring(i, 2), 16);
                i += 2;
                j++;
            }
            return bDest;
        }

        public static int ComputNameCharCount(string name)
        {
            int count = 0;
            foreach (char c in name)
            {
                // Characters with codes below 255 count as one and all others count as two, so
                // "a中" gives 3.
                if (c < 255)
                {
                    count += 1;
                }
                else
                {
                    count += 2;
                }
            }
            return count;
        }
    }
}
