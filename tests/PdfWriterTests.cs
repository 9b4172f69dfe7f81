/*
 * This test writes 120 lines through PdfWriter and checks that they read back unchanged, with
 * parentheses and backslashes escaped. It also checks that 56 lines fit on a page, so the text
 * spans 3 pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace FA_Analysis_Tool.Tests
{
    public class PdfWriterTests
    {
        [Fact]
        public void LinesFlowOntoNewPagesWithTheirTextEscaped()
        {
            String directory = TestSupport.NewWorkingDirectory();
            // Each line contains parentheses and a backslash, which PDF string literals have to
            // escape.
            List<String> lines = Enumerable.Range(1, 120).Select(index => $"Line {index} (a\\b)").ToList();
            String fileName = Path.Combine(directory, "lines.pdf");

            // The report's page: lines from 60 points below the top, down to 12 above the bottom.
            Assert.Equal("", new PdfWriter(60.0f, 12.0f, 14.0f, 842.0f, 1190.0f).Write(lines, fileName));

            // PdfLines undoes the escaping, so the read lines must equal the written ones.
            Assert.Equal(lines, TestSupport.PdfLines(fileName));
            // Code page 28591 maps each byte to one character, so the raw PDF can be searched as
            // text.
            String pdf = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(fileName));
            Assert.Contains("/Count 3 ", pdf);
            Assert.Contains("1 0 0 1 36 782 Tm (Line 1 \\(a\\\\b\\)) Tj", pdf);
            Assert.Contains("1 0 0 1 36 12 Tm (Line 56 ", pdf);
            Assert.Contains("1 0 0 1 36 782 Tm (Line 57 ", pdf);
        }
    }
}
