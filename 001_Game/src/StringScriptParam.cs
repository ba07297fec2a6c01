/*
 * Holds named values added once each and looks them up by key. A missing key returns the key
 * string itself rather than null.
 */
using System.Collections.Generic;

namespace Game
{
	public class StringScriptParam
	{
		Dictionary<string, object> mParam_Dic = new Dictionary<string, object>();

		public StringScriptParam()
		{
			
		}

		public void addParam(string key, object obj)
		{
			mParam_Dic.Add(key, obj);
		}

		public object getParam(string key)
		{
			object res;
			if(!mParam_Dic.TryGetValue(key, out res))
			{
				// For example, getParam("hp") with no "hp" entry returns "hp", so callers cannot
				// tell a missing entry from a stored value equal to its key.
				return key;
			}

			return res;
		}
	}
}
