/*
 * This test checks that Security.Encrypt returns a token of letters, digits, '_', '~' and '-'
 * only, that Decrypt restores the text, and that a truncated token fails.
 */
using System;
using System.Linq;
using Xunit;

namespace FA_Analysis_Tool.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void ATokenIsUrlSafeAndGivesItsTextBackUnlessCutOff()
        {
            // Long enough that the token's Base64 holds '+' and '/', and padded with '='.
            String text = String.Concat(Enumerable.Repeat("Center 7, Tester; ", 50));
            String token = Security.Encrypt(text);

            // None of the Base64 characters '+', '/' or '=' may be left in the token.
            Assert.Matches("^[A-Za-z0-9_~-]+$", token);
            Assert.Equal(text, Security.Decrypt(token));
            Assert.ThrowsAny<Exception>(() => Security.Decrypt(token.Substring(0, token.Length / 2)));
        }
    }
}
