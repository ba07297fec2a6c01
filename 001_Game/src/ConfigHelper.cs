/*
 * Wraps a string-to-string dictionary and reads typed values from it. Each ToX method looks up a
 * key and returns the caller's default when the key is missing or its text does not parse. No
 * method throws on bad input. Subclasses use the protected constructor and fill mParamDic
 * themselves.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class ConfigHelper
    {
        /// <summary>
        /// Keys match with the dictionary's comparer, which for a plain new dictionary is
        /// case-sensitive ordinal.
        /// </summary>
        protected Dictionary<string, string> mParamDic;

        /// <summary>
        /// Starts with an empty dictionary for subclasses that fill it after construction.
        /// </summary>
        protected ConfigHelper()
        {
            this.mParamDic = new Dictionary<string, string>();
        }

        /// <summary>
        /// A non-null query is kept by reference, so later changes to it show through this helper;
        /// null is replaced by an empty dictionary.
        /// </summary>
        public ConfigHelper(Dictionary<string ,string> _query)
        {
            if (_query != null)
            {
                this.mParamDic = _query;
            }
            else
            {
                this.mParamDic = new Dictionary<string, string>();
            }
        }
        /// <summary>
        /// Returns null when the key is missing; the typed readers treat null and empty text as
        /// "use the default".
        /// </summary>
        string _getValue(string name)
        {
            string value;
            this.mParamDic.TryGetValue(name, out value);
            return value;
        }
        public bool HasKey(string name)
        {
            return mParamDic.ContainsKey(name);
        }
         /// <summary>
         /// An empty stored value is returned as is; only a missing key gives the default.
         /// </summary>
         public String ToString(string name,string _default)
        {
            string value;
            if (this.mParamDic.TryGetValue(name,out value))
            {
                return value;
            }
            return _default;
        }
        /// <summary>
        /// bool.TryParse accepts only "true" or "false" (any case, surrounding spaces allowed), so
        /// "1" or "yes" yields the default.
        /// </summary>
        public bool ToBool(string name, bool _default)
        {
            string value;
            bool bValue;
            if (this.mParamDic.TryGetValue(name, out value))
            {
                if (bool.TryParse(value, out bValue))
                {
                    return bValue;
                }
            }
            return _default;
        }
        /// <summary>
        /// Text outside 0 to 255, for example "300", fails to parse and gives the default rather
        /// than wrapping.
        /// </summary>
        public byte ToByte(string name, byte _default)
        {
            string vstr = _getValue(name);
            if (string.IsNullOrEmpty(vstr))
            {
                return _default;
            }
            byte v;
            if (byte.TryParse(vstr, out v) == false)
            {
                return _default;
            }
            return v;
        }
        public int ToInt(string name, int _default)
        {
            string vstr = _getValue(name);
            if (string.IsNullOrEmpty(vstr))
            {
                return _default;
            }
            int v;
            if (int.TryParse(vstr, out v) == false)
            {
                return _default;
            }
            return v;
        }
        public uint ToUInt(string name, uint _default)
        {
            var vstr = _getValue(name);
            if (string.IsNullOrEmpty(vstr))
            {
                return _default;
            }
            uint v;
            if (uint.TryParse(vstr, out v) == false)
            {
                return _default;
            }
            return v;
        }
        /// <summary>
        /// float.TryParse uses the current culture, so the decimal separator it expects depends on
        /// the machine's settings.
        /// </summary>
        public float ToFloat(string name, float _default)
        {
            var vstr = _getValue(name);
            if (string.IsNullOrEmpty(vstr))
            {
                return _default;
            }
            float v;
            if (float.TryParse(vstr, out v) == false)
            {
                return _default;
            }
            return v;
        }

        public double ToDouble(string name, double _default)
        {
            string vstr = _getValue(name);
            if (string.IsNullOrEmpty(vstr))
            {
                return _default;
            }
            double v;
            if (double.TryParse(vstr, out v) == false)
            {
                return _default;
            }
            return v;
        }

        /// <summary>
        /// There is no empty check here; DateTime.TryParse fails on null or empty text, so a
        /// missing key still gives the default.
        /// </summary>
        public DateTime ToTime(string name, DateTime _default)
        {
            string vstr = this._getValue(name);
            DateTime v;
            if (DateTime.TryParse(vstr, out v) == false)
            {
                return _default;
            }
            return v;
        }


    }
}
