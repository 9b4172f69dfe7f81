/*
 * Presents plain or encrypted input through one read-only Stream. The constructor asks
 * EncryptionHelper whether the input carries an encryption header, and if so builds a decrypting
 * CryptoStream over it, optionally decrypting everything into memory up front. Plain input is
 * instead rewound to its start. Read then forwards to the preloaded copy, the CryptoStream or the
 * raw input, and disposal closes whatever was wrapped.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace FA_Analysis_Tool.SWEncryption
{
    internal class EncryptedInputStream : Stream
    {
        private readonly bool _isEncrypted;
        private readonly bool _isPreloaded;

        private readonly int _encryptionVersion;
        private readonly Stream _inputStream;
        private readonly Stream _encryptedStream;
        private readonly Stream _preloadedStream;

        public EncryptedInputStream
            (Stream inputStream, Boolean preloadEncryptedContent = false)
        {
            // The header check consumes bytes that plain input must later rewind, so the input has
            // to support seeking.
            if (!inputStream.CanRead || !inputStream.CanSeek)
                throw new ArgumentException("Invalid input stream.");

            try
            {
                _inputStream = inputStream;

                byte[] IV;

                _isEncrypted = EncryptionHelper.
                    CheckIsEncrypted(_inputStream, out _encryptionVersion, out IV);

                // The decryptor uses the version and IV from the header and reads onward from the
                // input's current position.
                if (_isEncrypted)
                {
                    SymmetricAlgorithm provider =
                        EncryptionHelper.CreateProvider(_encryptionVersion, IV);
                    _encryptedStream = new CryptoStream(_inputStream,
                            provider.CreateDecryptor(), CryptoStreamMode.Read);

                    // If CryptoStream failed to open the file, we will
                    // see an exception when attempting to read from it

                    if (preloadEncryptedContent)
                    {
						// Preloading decrypts all the content now, so Length and Position become
						// available, and decryption errors surface here as ApplicationException
						// instead of during later reads.
						_isPreloaded = true;
                        _preloadedStream = new MemoryStream();
                        _encryptedStream.CopyTo(_preloadedStream);
                        _preloadedStream.Position = 0;
                    }
                }
                else
                {
                    // Plain content is served in full, so the bytes read by the header check are
                    // rewound.
                    _inputStream.Seek(0, SeekOrigin.Begin);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error creating input stream", ex);
            }
        }

        /// <summary>
        /// Disposes the CryptoStream first, then the preloaded copy, then the raw input, which is
        /// closed in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_isEncrypted && _encryptedStream != null)
                {
                    try
                    {
                        _encryptedStream.Dispose();
                    }
                    catch (CryptographicException)
                    {
                        // Stream is corrupt, but we shouldn't throw an error while disposing
                    }

                    if (_preloadedStream != null)
                    {
                        _preloadedStream.Dispose();
                    }
                }

                // Closes plain input, and the input of a CryptoStream whose disposal failed above.
                _inputStream.Dispose();
            }

            base.Dispose(disposing);
        }

        protected Stream InputStream
        { get { return _inputStream; } }

        public Boolean IsEncrypted
        { get { return _isEncrypted; } }

        public int EncryptionVersion
        { get { return _encryptionVersion; } }

        public Boolean IsPreloaded
        { get { return _isPreloaded; } }

        public override bool CanRead
        { get { return true; } }

        /// <summary>
        /// Reports no seeking even for plain input, since Seek always throws.
        /// </summary>
        public override bool CanSeek
        { get { return false; } }

        public override bool CanWrite
        { get { return false; } }

        /// <summary>
        /// Reads from the source fixed at construction: the preloaded copy, the live decryptor or
        /// the raw input.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (_isEncrypted)
            {
                if (_isPreloaded)
                { return _preloadedStream.Read(buffer, offset, count); }
                else
                { return _encryptedStream.Read(buffer, offset, count); }
            }
            else
            {
                return _inputStream.Read(buffer, offset, count);
            }
        }

        /// <summary>
        /// Length and Position work for plain and preloaded content; with streamed decryption they
        /// throw NotImplementedException, as there is no decrypted buffer to measure.
        /// </summary>
        public override long Length
        {
            get
            {
                if (_isEncrypted)
                {
                    if (_isPreloaded)
                        return _preloadedStream.Length;
                    else
                        throw new NotImplementedException("Operation not supported");
                }
                else
                {
                    return _inputStream.Length;
                }
            }
        }

        public override long Position
        {
            get
            {
                if (_isEncrypted)
                {
                    if (_isPreloaded)
                        return _preloadedStream.Position;
                    else
                        throw new NotImplementedException("Operation not supported");
                }
                else
                {
                    return _inputStream.Position;
                }
            }
            set { throw new NotImplementedException("Operation not supported"); }
        }

        /// <summary>
        /// Seeking, resizing, flushing and writing are all unsupported on this read-only stream.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException("Operation not supported");
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException("Operation not supported");
        }

        public override void Flush()
        {
            throw new NotImplementedException("Operation not supported");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("Operation not supported");
        }
    }
}
