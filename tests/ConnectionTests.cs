/*
 * These tests check that connection files read the same whether plain or encrypted with version 1,
 * and that encrypting and then decrypting a file restores its bytes. They also check that broken
 * or missing files yield no connections instead of an error. Every file is written into a fresh
 * working directory.
 */
using System;
using System.IO;
using System.Linq;
using FA_Analysis_Tool.SWEncryption;
using Xunit;

namespace FA_Analysis_Tool.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void PlainAndEncryptedConnectionFilesReadAlike()
        {
            TestSupport.NewWorkingDirectory();
            String plain = TestSupport.WriteConnection("Plain", "Data Source=127.0.0.1,1433");
            String encrypted = TestSupport.WriteConnection("Encrypted", "Data Source=127.0.0.1,1433");
            // The file is encrypted in place, so the same path is read back below.
            EncryptionHelper.EncryptFile(encrypted, EncryptionHelper.EncryptionVersion1);

            Assert.True(EncryptionHelper.IsFileEncrypted(encrypted));
            // Assert.Single requires exactly one connection entry in each file.
            Assert.Equal("Data Source=127.0.0.1,1433", Assert.Single(EncryptedXml.ReadFile(plain)).ConnectionString);
            Assert.Equal("Data Source=127.0.0.1,1433", Assert.Single(EncryptedXml.ReadFile(encrypted)).ConnectionString);

            foreach (String file in new[] { plain, encrypted })
            {
                FileStream stream = File.OpenRead(file);
                // Disposing the wrapping stream must close the FileStream underneath, whether its
                // content is plain or encrypted, and a closed stream reports CanRead as false.
                new EncryptedInputStream(stream).Dispose();
                Assert.False(stream.CanRead);
            }
        }

        [Fact]
        public void AFileEncryptedWithVersion1DecryptsToItsOwnBytes()
        {
            String directory = TestSupport.NewWorkingDirectory();
            String file = Path.Combine(directory, "data.bin");
            // Builds 1000 bytes that cycle through every value from 0 to 255.
            byte[] original = Enumerable.Range(0, 1000).Select(index => (byte)index).ToArray();
            File.WriteAllBytes(file, original);

            EncryptionHelper.EncryptFile(file, EncryptionHelper.EncryptionVersion1);
            Assert.True(EncryptionHelper.IsFileEncrypted(file));
            Assert.NotEqual(original, File.ReadAllBytes(file));

            // Decrypting in place must clear the encrypted mark and restore every original byte.
            EncryptionHelper.DecryptFile(file);
            Assert.False(EncryptionHelper.IsFileEncrypted(file));
            Assert.Equal(original, File.ReadAllBytes(file));
        }

        [Fact]
        public void AnUnreadableConnectionFileGivesNoConnection()
        {
            String directory = TestSupport.NewWorkingDirectory();
            String broken = Path.Combine(directory, "broken.xml");
            // The XML is cut off with its elements left open.
            File.WriteAllText(broken, "<ArrayOfConnectionData><ConnectionData>");

            Assert.Empty(EncryptedXml.ReadFile(broken));
            // A missing file must also give an empty list and not throw.
            Assert.Empty(EncryptedXml.ReadFile(Path.Combine(directory, "missing.xml")));
        }
    }
}
