/*
 * Wraps a reflection parameter and exposes only its type, its position in the full parameter list
 * and its raw default value.
 */
using System.Reflection;

namespace Game.Messages
{
    public class ParameterInfo
    {
        System.Reflection.ParameterInfo _paramInfo;
        public ParameterInfo(System.Reflection.ParameterInfo paramInfo)
        {
            _paramInfo = paramInfo;
        }
        public System.Type parameterType { get { return _paramInfo.ParameterType; } }
        public int position { get { return _paramInfo.Position; } }
        public object defValue { get { return _paramInfo.RawDefaultValue; } }
    }
}
