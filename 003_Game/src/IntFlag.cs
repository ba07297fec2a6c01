/*
 * Packs 32 boolean flags into one protobuf-serialized uint, which is read and written by bit index
 * through the indexer; make builds a value with every bit cleared or every bit set.
 */
using ProtoBuf;

namespace Game
{
	[ProtoContract]
	public struct IntFlag
	{
		[ProtoMember(1)]
		public uint mValue;

		public static IntFlag make()
		{
			return make(false);
		}
        public bool this[int index] 
        {
            get
            {
                if (index >= 32)
                {
                    return false;
                }
                return (mValue & (1 << index)) != 0;
            }
            set
            {
                if (index >= 32)
                {
                    return;
                }

                if (value)
                {
                    // Setting index 3 ORs in 8, so an mValue of 0 becomes 8; clearing it ANDs with
                    // ~8.
                    mValue |= ((uint)(1 << index));
                }
                else
                {
                    mValue &= ~((uint)(1 << index));
                }
            }
        }
		public static IntFlag make( bool initValues )
		{
			IntFlag result;
			if (initValues)
				result.mValue = uint.MaxValue;
			else
				result.mValue = 0;
			return result;
		}
	}
}
