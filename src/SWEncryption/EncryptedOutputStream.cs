/*
 * Writes encrypted output. The constructor writes a clear header made of a version prefix, the IV
 * and two separator bytes, then sends every Write through a CryptoStream encryptor into the
 * wrapped stream. Disposing finishes the cipher. Subclasses reach the wrapped stream through
 * OutputStream, which is how EncryptedFileOutputStream closes its file.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace FA_Analysis_Tool.SWEncryption
{
    internal class EncryptedOutputStream : Stream
    {
        private readonly int _encryptionVersion;
        private readonly Stream _outputStream;
        private readonly Stream _encryptedStream;

        public EncryptedOutputStream(Stream outputStream, int encryptionVersion)
        {
            try
            {
                _outputStream = outputStream;
                _encryptionVersion = encryptionVersion;

                // The prefix is prepared for this version in EncryptionHelper's shared state and
                // has to be prepared before EncryptionPrefix is read and written.
                EncryptionHelper.PrepareEncryptionPrefix(encryptionVersion);
                _outputStream.Write(EncryptionHelper.EncryptionPrefix, 0,
                    EncryptionHelper.EncryptionPrefix.Length);

                // The IV written below is whatever the provider holds after being created with no
                // IV given.
                SymmetricAlgorithm provider =
                    EncryptionHelper.CreateProvider(encryptionVersion, null);
                // The IV is written in clear so the reader can rebuild the decryptor. Two separator
                // bytes follow it, and the reader's header check must expect this same layout.
                _outputStream.Write(provider.IV, 0, provider.IV.Length);
                _outputStream.WriteByte(EncryptionHelper.EncryptionSeparator);
                _outputStream.WriteByte(EncryptionHelper.EncryptionSeparator);

                // Everything written through this stream from here on goes through the encryptor.
                _encryptedStream = new CryptoStream(_outputStream,
                    provider.CreateEncryptor(), CryptoStreamMode.Write);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error creating output stream", ex);
            }
        }

        public EncryptedOutputStream(Stream outputStream)
            : this(outputStream, EncryptionHelper.DefaultEncryptionVersion)
        {
        }

        /// <summary>
        /// Disposing the CryptoStream writes the final padded block; without it the last block of
        /// data is missing from the output.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_encryptedStream != null)
                {
                    _encryptedStream.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        protected Stream OutputStream
        { get { return _outputStream; } }

        public int EncryptionVersion
        { get { return _encryptionVersion; } }

        public override bool CanRead
        { get { return false; } }

        public override bool CanSeek
        { get { return false; } }

        public override bool CanWrite
        { get { return true; } }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _encryptedStream.Write(buffer, offset, count);
        }

        /// <summary>
        /// Passes through to the CryptoStream but does not finish the cipher; the last block is
        /// written only on dispose.
        /// </summary>
        public override void Flush()
        {
            _encryptedStream.Flush();
        }

        /// <summary>
        /// Length, Position, seeking and reading are unsupported on this write-only stream.
        /// </summary>
        public override long Length
        { get { throw new NotImplementedException("Operation not supported"); } }

        public override long Position
        {
            get { throw new NotImplementedException("Operation not supported"); }
            set { throw new NotImplementedException("Operation not supported"); }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException("Operation not supported");
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException("Operation not supported");
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("Operation not supported");
        }
    }
}
