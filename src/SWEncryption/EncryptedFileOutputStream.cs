/*
 * Creates or truncates a file for exclusive writing and passes it to EncryptedOutputStream, which
 * writes the header and encrypts everything written afterward; the file is closed when this stream
 * is disposed.
 */
using System;
using System.IO;

namespace FA_Analysis_Tool.SWEncryption
{
    internal class EncryptedFileOutputStream : EncryptedOutputStream
    {
        public EncryptedFileOutputStream(String fileName, int encryptionVersion)
            : base(CreateOutputFileStream(fileName), encryptionVersion)
        {
        }

        public EncryptedFileOutputStream(String fileName)
            : base(CreateOutputFileStream(fileName), EncryptionHelper.DefaultEncryptionVersion)
        {
        }

        /// <summary>
        /// The file stream is taken before base disposal, which finishes the cipher and writes the
        /// last block; only after that is the file closed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Stream fileStream = OutputStream;

            base.Dispose(disposing);

            if (disposing)
            {
                fileStream.Dispose();
            }
        }

        public static Stream CreateOutputFileStream(string fileName)
        {
            try
            {
                return File.Open(fileName,
                    FileMode.Create, FileAccess.Write, FileShare.None);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error creating file output stream for " +
                    fileName, ex);
            }
        }
    }
}
