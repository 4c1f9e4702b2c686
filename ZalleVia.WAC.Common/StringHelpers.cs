using System;
using System.Text;

namespace ZalleVia.WAC.Common
{
    public static class StringHelpers
    {
        /// <summary>
        /// The exception's message followed by those of its inner exceptions.
        /// </summary>
        public static string GetMessage(Exception e)
        {
            StringBuilder message = new StringBuilder(e.Message);
            for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
                message.Append(" --> ").Append(inner.Message);
            return message.ToString();
        }

        /// <summary>
        /// Two upper-case hex digits a byte, for buffer[offset .. offset+count).
        /// </summary>
        public static string GetHexString(byte[] buffer, int offset, int count)
        {
            StringBuilder hex = new StringBuilder(count * 2);
            for (int i = offset; i < offset + count; i++)
                hex.Append(buffer[i].ToString("X2"));
            return hex.ToString();
        }

        /// <summary>
        /// Hex text, with or without a "0x" prefix, as a number.
        /// </summary>
        public static long GetLongFromHex(this string hex)
        {
            return Convert.ToInt64(hex.Trim(), 16);
        }
    }
}
