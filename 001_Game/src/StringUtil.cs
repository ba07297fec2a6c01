/*
 * Static helpers that strip a path extension and hash strings or bytes. MD5 results are lowercase
 * hex text, while HMAC-SHA1 results are raw bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Game
{
	public class StringUtil
	{
		public static string RemoveFileExt(string sPath)
		{
			string sRes = string.Empty;
			int iLastDot = sPath.LastIndexOf('.');
			int iLastSep = sPath.LastIndexOfAny(new char[] { '/', '\\' });
			// A dot at index 0 does not count as an extension, so ".cfg" comes back unchanged,
			// while "a/b.txt" becomes "a/b".
			if(iLastDot >0 && iLastDot > iLastSep)
			{
				sRes = sPath.Remove(iLastDot);
			}
			else
			{
				sRes = sPath;
			}
			
			return sRes;
		}
		
		public static string GetMD5(string myString)
		{
			// Hashes the UTF-16 little-endian bytes, so the result differs from GetMD5ByANSI for
			// the same text.
			return GetMD5(Encoding.Unicode.GetBytes(myString));
		}
		
		public static string GetMD5ByANSI(string myString)
		{
			return GetMD5(Encoding.Default.GetBytes(myString));
		}
		
		public static string GetMD5(byte[] buffer)
		{
			byte[] md5data;
			using (MD5 lmd5 = new MD5CryptoServiceProvider())
			{
				md5data = lmd5.ComputeHash(buffer);
			}
		 
			//转成MD5串
			StringBuilder _sb = new StringBuilder();
			for (int i = 0; i < md5data.Length; i++)
			{
				// Two lowercase hex digits per byte, giving a 32-character string for the 16-byte
				// digest.
				string item = md5data[i].ToString("x2");
				_sb.Append(item);
			}
		    return _sb.ToString();
		}
		
		public static byte[] GetHMAC_SHA1(string secret, string  contont)
		{

		    using (var mac = new HMACSHA1())
		    {

		    mac.Key = Encoding.UTF8.GetBytes(secret);

		    var inBytes = Encoding.UTF8.GetBytes(contont);

		    var digest = mac.ComputeHash(inBytes);

		    return digest;
		    }
		}
	}
}
