/*
 * Writes the arguments and results of remote calls. Each value goes out as a 7-bit length, one
 * more than the size of its protobuf body, or 0 for null, so the reader knows where it ends and
 * which values were null. Types the precompiled PublicSerializer handles go through it; enums and
 * types it does not know go through protobuf-net's runtime model. A value missing at the end of
 * the stream reads as null, or as the default of a value type.
 */
using System;
using System.IO;
using ProtoBuf.Meta;

namespace Game.Messages
{
    public class BaseTypeSerializer
    {
        static readonly TypeModel sPublicSerializer = new PublicSerializer();
        Type mType;
        TypeModel mModel;

        public BaseTypeSerializer(Type type)
        {
            // A ref parameter travels as the value it refers to.
            mType = type.IsByRef ? type.GetElementType() : type;
            bool known = sPublicSerializer.IsDefined(mType) || (!mType.IsEnum && sPublicSerializer.CanSerialize(mType));
            mModel = known ? sPublicSerializer : RuntimeTypeModel.Default;
        }

        public void Serialize(Stream s, object value)
        {
            if (value == null)
            {
                s.WriteByte(0);
                return;
            }
            var body = new MemoryStream();
            mModel.Serialize(body, value);
            for (long size = body.Length + 1; ; size >>= 7)
            {
                if (size < 0x80)
                {
                    s.WriteByte((byte)size);
                    break;
                }
                s.WriteByte((byte)(size | 0x80));
            }
            body.WriteTo(s);
        }

        public object Deserialize(Stream s, object value)
        {
            int size = 0;
            for (int shift = 0; ; shift += 7)
            {
                int b = s.ReadByte();
                if (b < 0)
                {
                    size = 0;
                    break;
                }
                size |= (b & 0x7F) << shift;
                if (b < 0x80)
                    break;
            }
            if (size == 0)
            {
                return mType.IsValueType ? Activator.CreateInstance(mType) : null;
            }
            return mModel.Deserialize(s, value, mType, size - 1);
        }
    }

    public class ArrayTypesSerializer
    {
        BaseTypeSerializer[] mSerializers;

        public ArrayTypesSerializer(Type[] types)
        {
            mSerializers = Array.ConvertAll(types, t => new BaseTypeSerializer(t));
        }

        public void Serialize(Stream s, object[] values)
        {
            for (int i = 0; i < mSerializers.Length; i++)
            {
                mSerializers[i].Serialize(s, i < values.Length ? values[i] : null);
            }
        }

        public void Deserialize(Stream s, object[] values)
        {
            for (int i = 0; i < mSerializers.Length; i++)
            {
                values[i] = mSerializers[i].Deserialize(s, null);
            }
        }
    }
}
