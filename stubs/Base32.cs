// Stand-in for the Base32 decoder of the disguised encryption keys. The keys in EncryptionHelper
// are placeholders here, and no working decoder is written: FromBase32String hands its text back
// unchanged, so version 1 runs on a stand-in key.
using System;

namespace FA_Analysis_Tool.SWEncryption
{
    internal static class Base32
    {
        public static String FromBase32String(String text)
        {
            return text;
        }
    }
}
