/*
 * Opens a file read-only while still letting others read it, and hands the stream to
 * EncryptedInputStream, which detects encryption and takes ownership. Open failures are rethrown
 * as ApplicationException naming the file.
 */
using System;
using System.IO;

namespace FA_Analysis_Tool.SWEncryption
{
    internal class EncryptedFileInputStream : EncryptedInputStream
    {
        public EncryptedFileInputStream(String fileName, Boolean preloadEncryptedContent = false)
            : base(CreateFileInputStream(fileName), preloadEncryptedContent)
        {
        }

        public static FileStream CreateFileInputStream(String fileName)
        {
            try
            {
                return File.Open(fileName,
                    FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error creating file input stream for " +
                    fileName, ex);
            }
        }
    }
}
