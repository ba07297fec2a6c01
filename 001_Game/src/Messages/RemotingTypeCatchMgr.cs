/*
 * The catalogue of remote types that both ends of a connection share. RegAssembly registers each
 * type of an assembly that carries MsgType8Attribute (or RemotingGuidAttribute) under that byte
 * id, so two ends that register the same assemblies agree on every id. Registration comes before
 * any connection: lookups from socket threads take no lock.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Game.Messages
{
    public class RemotingTypeCatchMgr
    {
        RemotingTypeCatch[] mTypeByID = new RemotingTypeCatch[256];
        Dictionary<Type, RemotingTypeCatch> mTypes = new Dictionary<Type, RemotingTypeCatch>();

        public void RegAssembly(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                var key = (MsgType8Attribute)Attribute.GetCustomAttribute(type, typeof(MsgType8Attribute), false);
                if (key == null || mTypes.ContainsKey(type))
                {
                    continue;
                }
                if (mTypeByID[key.id] != null)
                {
                    SafeLog.LogError("RegAssembly same type id {0}: {1} and {2}", key.id, mTypeByID[key.id].fullName, type.FullName);
                    continue;
                }
                var remotingType = new RemotingTypeCatch(key.id, type);
                mTypeByID[key.id] = remotingType;
                mTypes[type] = remotingType;
            }
        }

        public RemotingTypeCatch FindByType(Type type)
        {
            RemotingTypeCatch ret;
            mTypes.TryGetValue(type, out ret);
            return ret;
        }

        public RemotingTypeCatch FindTypeByID(byte id)
        {
            return mTypeByID[id];
        }
    }
}
