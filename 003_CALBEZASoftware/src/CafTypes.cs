/*
 * Plain data holders for reading a CAF file: a chunk's four-character id and raw bytes, the audio
 * format fields taken from its description chunk, and the header's id, version and flags.
 */
using System;

namespace _CALBEZA_Software
{
    public class CafChunk
    {
        public string Id = "";
        public byte[] Data;
    }

    public class CafFormat
    {
        public double SampleRate;
        public string FormatId;
        public uint FormatFlags;
        public uint BytesPerPacket;
        public uint FramesPerPacket;
        public uint ChannelsPerFrame;
        public uint BitsPerChannel;
    }

    public class CafHeader
    {
        public string Id="";
        public UInt16 Version = 0;
        public UInt16 Flags = 0;
    }
}
