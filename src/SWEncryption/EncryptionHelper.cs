using System;
using System.IO;
using System.Security.Cryptography;

namespace FA_Analysis_Tool.SWEncryption
{
    public static class EncryptionHelper
    {
        internal const Byte EncryptionSeparator = 36;
        /// <summary>
        /// Bytes 3 and 4 of this shared array are rewritten by PrepareEncryptionPrefix for each
        /// version. IsABSignature compares only bytes 0 to 2 and 5 against it, so the check does
        /// not depend on which version was prepared last.
        /// </summary>
        internal static readonly Byte[] EncryptionPrefix = new Byte[] { 36, 65, 66, 00, 00, 36 };

        /// <summary>
        /// Currently the Non FIPS encryption algorithm is used by default. 
        /// This value can be set for every invocation of EncryptFile by specifying the encryption algorithm version (1 = Non FIPS, 2 = FIPS)
        /// </summary>
        public const int EncryptionVersion1 = 1; // Non FIPS compliant

        public const int EncryptionVersion2 = 2; // FIPS compliant

        static EncryptionHelper()
        {
            // The static constructor reads the registry once, so later registry changes are not
            // seen. Recording the flag does not change DefaultEncryptionVersion, which stays 1
            // until SetDefaultEncryptionVersion is called.
            IsFipsComplianceRequired = GetIsFipsComplianceRequired();
        }

        private static int _defaultEncryptionVersion = EncryptionVersion1; // By DEFAULT we use the non FIPS compliant encryption

        /// <summary>
        /// Get the default encryption version 
        /// (1 = Non FIPS, 2 = FIPS)
        /// </summary>
        public static int DefaultEncryptionVersion
        {
            get { return _defaultEncryptionVersion; }
            // Routing the setter through SetDefaultEncryptionVersion keeps the field limited to 1
            // or 2.
            private set { SetDefaultEncryptionVersion(value); }
        }

        /// <summary>
        /// Determine whether "FIPS Compliant Encryption" is being used
        /// </summary>
        public static bool IsFipsCompliantEncryptionActive
        {
            // Only version 2 counts as FIPS-compliant.
            get { return DefaultEncryptionVersion == EncryptionVersion2; }
        }

        /// <summary>
        /// Determine whether the registry says FIPS compliance is required
        /// </summary>
        public static bool IsFipsComplianceRequired { get; private set; }

        /// <summary>
        /// Determine whether the registry says FIPS Compliance is required
        /// By default we assume it is is required...
        /// </summary>
        /// <returns>Whether the registry says that FIPS compliance is required or not</returns>
        private static bool GetIsFipsComplianceRequired()
        {
            // A missing key or a missing "Enabled" value counts as required; a present value
            // counts as required only when it is non-zero.
            using (var baseKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy"))
            {
                if (baseKey != null)
                {
                    var val = baseKey.GetValue("Enabled");
                    if (val != null)
                        return ((int)val != 0);
                }
            }
            return true;    // Assume FIPS Compliance is required...
        }

        /// <summary>
        /// Set default encryption version on a global basis
        /// (1 = Non FIPS, 2 = FIPS )
        /// </summary>
        /// <param name="version">Encryption version</param>
        public static void SetDefaultEncryptionVersion(int version)
        {
            switch (version)
            {
                case EncryptionVersion1:
                case EncryptionVersion2:
                    _defaultEncryptionVersion = version;
                    break;
                default:
                    // This is thrown as an ApplicationException, which the catch blocks in
                    // EncryptFile and DecryptFile pass on unwrapped.
                    throw new ApplicationException("SetDefaultEncryptionVersion: Invalid version number");
            }
        }

        /// <summary>
        /// Return whether encryption version is FIPS compliant or not
        /// </summary>
        /// <param name="version">1=Not FIPS compliant; 2=FIPS compliant</param>
        /// <returns>Whether provided encryption version is FIPS compliant</returns>
        public static bool IsFipsCompliantVersion(int version)
        {
            switch (version)
            {
                case EncryptionVersion1:
                    return false;
                case EncryptionVersion2:
                    return true;
                default:
                    throw new ApplicationException("IsFipsCompliantVersion: Invalid version number");
            }
        }

        /// <summary>
        /// 
        /// This method will encrypt a file according to the specified encryption version
        ///
        /// We will always preface our encrypted file with a signature that contains:
        ///    - The signature "$AB"
        ///    - The version number
        ///    - The Initialization Vector
        ///    - The Encryption "Separator" ($$)
        ///  Example $AB00IV64$$ where "IV64" is a 64-bit Initialization Vector; and $$ is the encryption "separator"
        ///
        /// If the file is already encrypted we will throw an exception if it is encrypted
        /// with a different encryption version.
        ///
        /// </summary>
        /// <param name="fileName">The fully-qualified input file name</param>
        /// <param name="encryptionVersion">The encryption "version" to apply - 1 = Non FIPS encryption; 2=FIPS</param>
        public static void EncryptFile(string fileName, int encryptionVersion)
        {
            string outputFileName = fileName + ".enc";

            try
            {
                int actualEncryptionVersion = 0;
                // IsFileEncrypted opens the file itself, so a missing file throws here and is
                // wrapped by the general catch.
                if (IsFileEncrypted(fileName, out actualEncryptionVersion))
                {
                    if (actualEncryptionVersion != encryptionVersion)
                    {
                        throw new ApplicationException("File already encrypted with a different version algorithm");
                    }
                    else
                    {
                        // Encrypting a file again with the same version leaves it untouched, so
                        // repeated calls are harmless.
                        return;     // Do nothing!
                    }
                }

                // The data is written to fileName + ".enc" first. The original is replaced only
                // after both streams are closed.
                using (var encryptedFileOutputStream = new EncryptedFileOutputStream(outputFileName, encryptionVersion))
                {
                    using (var inputStream = EncryptedFileInputStream.CreateFileInputStream(fileName))
                    {
                        inputStream.CopyTo(encryptedFileOutputStream);
                    }
                }

                // Replace the "normal" file with the new version
                File.Delete(fileName);
                // File.Move throws if the target exists, so the original has to be deleted first.
                File.Move(outputFileName, fileName);
            }
            catch (ApplicationException)
            {
                // ApplicationException, for example a version mismatch, is passed on unchanged
                // after the partial output is removed. This catch must stay before the general
                // one.
                DeleteIfExists(outputFileName);
                throw;
            }
            catch (Exception ex)
            {
                // Once the original is deleted, the output holds the only copy of the data.
                if (File.Exists(fileName))
                    DeleteIfExists(outputFileName);
                // Any other error is wrapped with the file name, keeping the original as the inner
                // exception.
                throw new ApplicationException("Error encrypting file " + fileName, ex);
            }
        }

        /// <summary>
        /// Encrypt the file according to the default encryption version
        /// </summary>
        /// <param name="fileName">The fully-qualified input file name</param>
        public static void EncryptFile(string fileName)
        {
            EncryptFile(fileName, DefaultEncryptionVersion);
        }

        /// <summary>
        /// 
        /// This method will determine whether a file is encrypted or not.
        ///
        /// If the file is encrypted it returns true and provides the encryptionVersion
        /// that was used to encrypt the file
        ///
        /// </summary>
        /// <param name="fileName">The fully-qualified input file name</param>
        /// <param name="encryptionVersion">Returns the encryption version number</param>
        /// <returns>Whether the file is encrypted or not</returns>
        public static bool IsFileEncrypted(string fileName, out int encryptionVersion)
        {
            using (var inputStream = EncryptedFileInputStream.CreateFileInputStream(fileName))
            {
                byte[] ivBytes;
                return CheckIsEncrypted(inputStream, out encryptionVersion, out ivBytes);
            }
        }

        /// <summary>
        /// Test whether the file is encrypted or not.
        /// </summary>
        /// <param name="fileName">The fully-qualified input file name</param>
        /// <returns>Whether the file is encrypted or not</returns>
        public static bool IsFileEncrypted(string fileName)
        {
            int version = 0;
            return IsFileEncrypted(fileName, out version);
        }

        /// <summary>
        /// 
        /// This method will decrypt a file. 
        /// If the file is not encrypted, the file will not be changed.
        /// 
        /// </summary>
        /// <param name="fileName">The fully-qualified input file name</param>
        public static void DecryptFile(string fileName)
        {
            string outputFileName = fileName + ".dec";

            try
            {
                int encryptionVersion = 0;
                if (!IsFileEncrypted(fileName, out encryptionVersion))
                {
                    // A file without a valid header is left unchanged, and no ".dec" file is
                    // created.
                    return; // not encrypted - do nothing
                }

                using (var outputStream = EncryptedFileOutputStream.CreateOutputFileStream(outputFileName))
                {
                    using (var inputStream = new EncryptedFileInputStream(fileName, true))
                    {
                        inputStream.CopyTo(outputStream);
                    }
                }


                // Replace the encrypted file with the decrypted file
                File.Delete(fileName);
                // As in EncryptFile, the delete must come before the move.
                File.Move(outputFileName, fileName);
            }
            catch (ApplicationException)
            {
                DeleteIfExists(outputFileName);
                throw;
            }
            catch (Exception ex)
            {
                // Once the original is deleted, the output holds the only copy of the data.
                if (File.Exists(fileName))
                    DeleteIfExists(outputFileName);
                throw new ApplicationException("Error decrypting file " + fileName, ex);
            }
        }

        /// <summary>
        /// Pass in the first six bytes read from an input file...
        /// If the bytes contain the right "signature", we return true
        /// and also return the encryptionVersion
        /// </summary>
        /// <param name="prefix">The byte prefix to consider</param>
        /// <param name="encryptionVersion">The encryption version number</param>
        /// <returns>True if prefix is an encryption signature ($AB##$)</returns>
        private static bool IsABSignature(Byte[] prefix, out int encryptionVersion)
        {
            if (prefix == null ||
                prefix.Length != EncryptionPrefix.Length ||
                prefix[0] != EncryptionPrefix[0] ||  // $
                prefix[1] != EncryptionPrefix[1] ||  // A
                prefix[2] != EncryptionPrefix[2] ||  // B

                // prefix[3] and [4] hold the version and are checked below
                prefix[5] != EncryptionPrefix[5])    // $
            {
                encryptionVersion = 0;
                return false;
            }

            //
            // We've got a correct start to the signature... determine the version number
            //
            //   NOTE: Bytes 3 and 4 are the version encoded as two ASCII digits: 
            //
            var b3 = prefix[3] - 48;  // in other words "1" - "2"
            var b4 = prefix[4] - 48;   // in other words "0" - "0"

            // Only the digit pairs "10" and "20" are accepted. Any other pair means "not
            // encrypted" rather than an error, so such a file is passed over by DecryptFile and
            // encrypted by EncryptFile.
            if ((b3 == EncryptionVersion1 && b4 == 0) ||
                (b3 == EncryptionVersion2 && b4 == 0))
            {
                encryptionVersion = b3;
                return true;
            }

            encryptionVersion = 0;
            return false;     // Presumably not encrypted...
        }

        /// <summary>
        /// Determine whether we are looking at an encrypted input file
        /// </summary>
        /// <param name="inputStream">The input stream to examine</param>
        /// <param name="encryptionVersion">The encryption version</param>
        /// <param name="ivBytes">The initialization vector bytes</param>
        /// <returns>Whether the file is encrypted (True) or not (False)</returns>
        internal static bool CheckIsEncrypted(Stream inputStream, out int encryptionVersion, out Byte[] ivBytes)
        {
            var btmp = new byte[EncryptionPrefix.Length];
            var btmpLength = inputStream.Read(btmp, 0, EncryptionPrefix.Length);

            int encVersion = 0;
            // Files shorter than the 6-byte prefix are reported as not encrypted. On success the
            // stream is left positioned just after the separators.
            if (btmpLength != EncryptionPrefix.Length || !IsABSignature(btmp, out encVersion))
            {
                // Not AB#### signature; definitely NOT encrypted file

                encryptionVersion = 0;
                ivBytes = null;
                return false;
            }

            encryptionVersion = encVersion;

            // The header is the 6-byte prefix, then the IV, then two separator bytes. Version 1
            // has a 64-bit IV of 8 bytes, giving a 16-byte header; version 2 has a 128-bit IV of
            // 16 bytes, giving a 24-byte header.
            var ivSize = GetIvSizeInBits(encryptionVersion) / 8;    // convert bits to bytes
            ivBytes = new byte[ivSize];
            // A short read, such as a file that ends inside the IV, makes the file count as not
            // encrypted.
            var sizeRead = inputStream.Read(ivBytes, 0, ivSize);

            // ReadByte returns -1 at the end of the stream, and the cast turns that into 255,
            // which never equals the separator. A header cut short therefore reads as not
            // encrypted instead of throwing.
            Byte btmp1 = (Byte)inputStream.ReadByte();
            Byte btmp2 = (Byte)inputStream.ReadByte();

            if (sizeRead != ivSize || btmp1 != EncryptionSeparator || btmp2 != EncryptionSeparator)
            {
                // Not encrypted after all... 
                encryptionVersion = 0;
                ivBytes = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prepare the encryption prefix for the given version number...
        /// Set the ASCII numbers for the prefix appropriately
        /// For example version 1 becomes "10" etc
        /// </summary>
        /// <param name="version">Encryption Version number</param>
        internal static void PrepareEncryptionPrefix(int version)
        {
            // This writes the version as two ASCII digits: version 1 becomes '1','0' and version 2
            // becomes '2','0'. IsABSignature decodes this pairing.
            switch (version)
            {
                case EncryptionVersion1:
                    EncryptionPrefix[3] = (byte)('1');
                    EncryptionPrefix[4] = (byte)('0');
                    break;
                case EncryptionVersion2:
                    EncryptionPrefix[3] = (byte)('2');
                    EncryptionPrefix[4] = (byte)('0');
                    break;
                default:
                    throw new ApplicationException("PrepareEncryptionPrefix: Invalid version number");
            }
        }

        /// <summary>
        /// Get the key size according to the encryption version number
        /// </summary>
        /// <param name="version">Encryption Version number</param>
        /// <returns>Key size based on provided encryption version number</returns>
        internal static int GetKeySizeInBits(int version)
        {
            // Key size, IV size and provider all dispatch on the same two versions, and any other
            // number throws.
            switch (version)
            {
                case EncryptionVersion1:
                    return EncryptionHelperVersion1.KeySize;
                case EncryptionVersion2:
                    return EncryptionHelperVersion2.KeySize;
                default:
                    throw new ApplicationException("GetKeySizeInBits: Invalid version number");
            }
        }

        /// <summary>
        /// Get the Initialization Vector (IV) based on the encryption version number
        /// </summary>
        /// <param name="version">Encryption Version number</param>
        /// <returns>Initialization Vector size based on provided encryption version number</returns>
        internal static int GetIvSizeInBits(int version)
        {
            switch (version)
            {
                case EncryptionVersion1:
                    return EncryptionHelperVersion1.IvSize;
                case EncryptionVersion2:
                    return EncryptionHelperVersion2.IvSize;
                default:
                    throw new ApplicationException("GetIvSizeInBits: Invalid version number");
            }
        }

        /// <summary>
        /// 
        /// Return the correct encryption provider based on the provided version number
        /// If the "iv" bytes are provided we will initialize the encryption with the IV
        /// 
        /// This method can be used to "decrypt" the data
        /// 
        /// </summary>
        /// <param name="version">encryption version number</param>
        /// <param name="iv">initialization vector bytes</param>
        /// <returns>An encryption provider to be used to encrypt or decrypt a file</returns>
        internal static SymmetricAlgorithm CreateProvider(int version, Byte[] iv = null)
        {
            switch (version)
            {
                case EncryptionVersion1:
                    return EncryptionHelperVersion1.CreateProvider(iv);
                case EncryptionVersion2:
                    return EncryptionHelperVersion2.CreateProvider(iv);
                default:
                    throw new ApplicationException("CreateProvider: Invalid version number");
            }
        }

        /// <summary>
        /// Attempt to delete a file.
        /// If the file does not exist we just return.
        /// If the file can't be deleted we ignore the error
        /// </summary>
        /// <param name="fileName">The name of the file to delete</param>
        private static void DeleteIfExists(string fileName)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    // Failures here are swallowed so that the exception being handled by the
                    // caller is the one that propagates.
                    File.Delete(fileName);
                }
                catch (Exception)
                {
                    // ignore any exceptions when deleting temporary file
                }
            }
        }
    }

    internal static class EncryptionHelperVersion1
    {
        /*
          Version history:
          
          Major.Minor     Dated            Description
         ----------------------------------------------
          1.0              01/01/2048        Initial version
        */
        internal const int MajorVersion = 1;
        internal const int MinorVersion = 0;

        /// <summary>
        /// 
        /// Here we specify the symmetric encryption encryption key.
        /// This key is encoded to "obscure" the original encryption key from discovery
        ///
        /// Below is the obscured version of that key:
        /// </summary>
        private const string DisguisedEncryptionKey = "<DISGUISED_ENCRYPTION_KEY_V1>";

        // the size of the encryption key IN BITS
        internal const int KeySize = 48; // this value MUST match the length (*8) of the originalEncryptionKey

        // the size of the initialization vector IN BITS
        internal const int IvSize = 64;

        /// <summary>
        /// For additional "security through obscuration" we obscure the actual string
        /// So that a simple "search" of the binary files won't reveal the Encryption key
        /// </summary>
        private static readonly byte[] EncryptionKey;

        /// <summary>
        /// 
        /// Initialize the encryption key (taking into account the
        /// lame attempt at "security through obscuration")
        /// 
        /// </summary>
        static EncryptionHelperVersion1()
        {
            //
            // Initializing the EncryptionKey array this way allows us to quickly
            // figure out the number of key bytes...
            //
            EncryptionKey = new byte[] { 0, 1, 2, 3, 4, 5 }; // 6 Bytes

            // Each character of the decoded string becomes one byte through the cast, keeping only
            // its low 8 bits. The string must hold at least EncryptionKey.Length characters, or
            // the type initializer throws.
            string revealedEncryptionKey = Base32.FromBase32String(DisguisedEncryptionKey);

            for (int i = 0; i < EncryptionKey.Length; i++)
            {
                EncryptionKey[i] = (byte)revealedEncryptionKey[i];
            }
        }

        /// <summary>
        /// 
        /// Create the RC2 encryption algorithm (non-FIPS-compliant algorithm)
        /// with the correct encryption properties...
        /// 
        /// If the iv is not provided, the RC2 algorithm will create (and provide)
        /// a new random initialization vector as part of the returned algorithm object
        /// 
        /// If the iv is provided, the encryption algorithm will "use" the provided
        /// initialization vector as part of the encryption/decryption process
        /// 
        /// </summary>
        /// <param name="iv">Initialization vectors bytes</param>
        /// <returns>Non FIPS-compliant RC2 encryption algorithm</returns>
        internal static SymmetricAlgorithm CreateProvider(Byte[] iv = null)
        {
            RC2 rc = RC2.Create();

            // KeySize must be set before Key, because setting KeySize discards any key already
            // assigned. The 6-byte key gives 6 * 8 = 48 bits, matching KeySize.
            rc.KeySize = KeySize;
            rc.EffectiveKeySize = KeySize;

            rc.Key = EncryptionKey;

            // A null iv gives a fresh random IV, which has to be stored with the output for
            // decryption to work. A supplied iv must be IvSize / 8 bytes, here 8, or the
            // assignment throws.
            if (iv == null)
                rc.GenerateIV();
            else
                rc.IV = iv;

            // With CBC and PKCS7, output grows to the next whole block, and a full block of
            // padding is added when the length is already a multiple. For example, 20 bytes become
            // 24 with 8-byte RC2 blocks and 32 with 16-byte AES blocks.
            rc.Mode = CipherMode.CBC;
            rc.Padding = PaddingMode.PKCS7;

            return rc;
        }
    }

    internal static class EncryptionHelperVersion2
    {
        /*
          Version history:
          
          Major.Minor     Dated            Description
         ----------------------------------------------
          2.0              01/01/2048        Initial version
        */

        internal const int MajorVersion = 2;
        internal const int MinorVersion = 0;

        /// <summary>
        /// 
        /// Here we specify the symmetric encryption encryption key.
        /// This key is encoded to "obscure" the original encryption key from discovery
        ///
        /// Below is the obscured version of that key:
        /// </summary>
        private const string DisguisedEncryptionKey = "<DISGUISED_ENCRYPTION_KEY_V2>";

        internal const int KeySize = 256; // the size of the encryption key IN BITS        

        //// AES only permits a blocksize of 128
        internal const int IvSize = 128;  // the size of the initialization vector in bits

        /// <summary>
        /// For additional "security through obscuration" we obscure the actual string
        /// so a simple "search" of the binary files won't reveal the Encryption key
        /// </summary>
        private static readonly byte[] EncryptionKey;

        /// <summary>
        /// 
        /// Initialize the encryption key (taking into account the
        /// lame attempt at "security through obscuration")
        /// 
        /// 256 / 8  = Provides the number of bytes of the encryption key
        /// </summary>
        static EncryptionHelperVersion2()
        {

            //
            // Initializing the EncryptionKey array this way allows us to quickly
            //  calculate the number of key bytes...
            //
            EncryptionKey = new byte[] {
                0, 1, 2, 3,  // 1-4
                4, 5, 6, 7,
                0, 1, 2, 3,  // 9-12
                4, 5, 6, 7,
                0, 1, 2, 3,  // 17-20
                4, 5, 6, 7,
                0, 1, 2, 3,  // 25-28
                4, 5, 6, 7}; // 32 bytes total

            // Same conversion as version 1, needing at least 32 characters.
            string revealedEncryptionKey = Base32.FromBase32String(DisguisedEncryptionKey);

            for (int i = 0; i < EncryptionKey.Length; i++)
            {
                EncryptionKey[i] = (byte)revealedEncryptionKey[i];
            }
        }


        /// <summary>
        ///  
        /// Create the AES encryption algorithm (FIPS-compliant) algorithm
        /// with the correct encryption properties...
        /// 
        /// If the iv is not provided, the AES algorithm will create (and provide)
        /// a new random initialization vector as part of the returned encryption object
        /// 
        /// If the iv is provided, the encryption algorithm will "use" the provided
        /// initialization vector as part of the encryption/decryption process
        ///
        /// The provider is specified explicitly as AesCryptoServiceProvider.
        /// </summary>
        /// <param name="iv">Initialization vectors bytes</param>
        /// <returns>Symmetric encryption provider</returns>
        internal static SymmetricAlgorithm CreateProvider(Byte[] iv = null)
        {
            // Aes.Create with a name returns null when the name cannot be resolved, so the next
            // line depends on this exact provider name.
            var rc = System.Security.Cryptography.Aes.Create("AesCryptoServiceProvider"); // Must specify provider!!!

            // As in version 1, KeySize comes before Key, since setting KeySize drops the current
            // key. The 32-byte key gives 32 * 8 = 256 bits.
            rc.KeySize = KeySize;
            rc.Key = EncryptionKey;

            if (iv == null)
                rc.GenerateIV();
            else
                rc.IV = iv;

            rc.Mode = CipherMode.CBC;
            rc.Padding = PaddingMode.PKCS7;

            return rc;
        }

    }
}
