// Stand-in for WpdMtpLib (the Windows Portable Devices MTP library): PTP dataset encoding, done for
// real. Little-endian; a string is a length byte (characters with the terminating NUL) then UTF-16;
// an array is a 32-bit count then the items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace WpdMtpLib
{
    internal class PtpWriter
    {
        private readonly MemoryStream stream = new MemoryStream();
        private readonly BinaryWriter writer;

        public PtpWriter()
        {
            writer = new BinaryWriter(stream);
        }

        public PtpWriter U8(byte value)
        {
            writer.Write(value);
            return this;
        }

        public PtpWriter U16(ushort value)
        {
            writer.Write(value);
            return this;
        }

        public PtpWriter U32(uint value)
        {
            writer.Write(value);
            return this;
        }

        public PtpWriter U64(ulong value)
        {
            writer.Write(value);
            return this;
        }

        /// <summary>
        /// Writes one terminating NUL whether or not the text already ends with one.
        /// </summary>
        public PtpWriter String(string value)
        {
            string text = (value ?? string.Empty).TrimEnd('\0');
            if (text.Length == 0)
                return U8(0);
            U8((byte)(text.Length + 1));
            writer.Write(Encoding.Unicode.GetBytes(text + "\0"));
            return this;
        }

        public PtpWriter U16Array(IEnumerable<ushort> values)
        {
            U32((uint)values.Count());
            foreach (ushort value in values)
                U16(value);
            return this;
        }

        public PtpWriter U32Array(IEnumerable<uint> values)
        {
            U32((uint)values.Count());
            foreach (uint value in values)
                U32(value);
            return this;
        }

        public byte[] ToArray()
        {
            writer.Flush();
            return stream.ToArray();
        }
    }

    internal class PtpReader
    {
        private readonly BinaryReader reader;

        public PtpReader(byte[] data)
        {
            reader = new BinaryReader(new MemoryStream(data ?? new byte[0]));
        }

        public byte U8() { return reader.ReadByte(); }
        public ushort U16() { return reader.ReadUInt16(); }
        public uint U32() { return reader.ReadUInt32(); }
        public void Skip(int count) { reader.ReadBytes(count); }

        public string String()
        {
            int length = U8();
            return Encoding.Unicode.GetString(reader.ReadBytes(length * 2)).TrimEnd('\0');
        }

        public ushort[] U16Array()
        {
            ushort[] values = new ushort[U32()];
            for (int index = 0; index < values.Length; index++)
                values[index] = U16();
            return values;
        }

        public uint[] U32Array()
        {
            uint[] values = new uint[U32()];
            for (int index = 0; index < values.Length; index++)
                values[index] = U32();
            return values;
        }
    }

    public static class Utils
    {
        public static uint[] GetUIntArray(byte[] data)
        {
            return new PtpReader(data).U32Array();
        }
    }
}
