/*
 * Hands out one shared StringBuilder, emptied on each request, and reads a four-byte integer from
 * a binary stream.
 */
using System;
using System.IO;
using System.Text;

public static class StringUtils
{
    private static StringBuilder s_StringBuilder = null;

    public static StringBuilder GetStringBuilder()
    {
        if (s_StringBuilder == null) s_StringBuilder = new StringBuilder(1024);
        s_StringBuilder.Length = 0;
        return s_StringBuilder;
    }

    public static Int32 ReadIntFromBinary(BinaryReader reader)
    {
        byte[] rawBytes = reader.ReadBytes(4);
        // Throws when fewer than four bytes were left in the stream.
        return BitConverter.ToInt32(rawBytes, 0);
    }

}
