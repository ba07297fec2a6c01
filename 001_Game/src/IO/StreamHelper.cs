/*
 * Small stream and buffer helpers: a byte copy between arrays, and the 7-bit variable-length
 * integers that message headers use for their ids.
 */
using System;
using System.IO;

namespace Game.IO
{
    public static class StreamHelper
    {
        public static void BufferCopy(byte[] src, int srcOffset, byte[] dst, int dstOffset, int count)
        {
            Buffer.BlockCopy(src, srcOffset, dst, dstOffset, count);
        }
    }

    public static class SerilaseEx
    {
        public static int Read7BitEncodedInt(BinaryReader reader)
        {
            return reader.Read7BitEncodedInt();
        }

        public static void Write7BitEncodedInt(BinaryWriter writer, int value)
        {
            writer.Write7BitEncodedInt(value);
        }
    }
}
