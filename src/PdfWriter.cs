using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace FA_Analysis_Tool
{
    /// <summary>
    /// Writes lines of text into a plain, uncompressed PDF in the built-in Courier font, so that
    /// padded columns stay aligned. Sizes are in points.
    /// </summary>
    internal class PdfWriter
    {
        private const float LeftMargin = 36.0f;
        private const float FontSize = 10.0f;

        private readonly float mTopMargin;
        private readonly float mBottomMargin;
        private readonly float mLineHeight;
        private readonly float mPageHeight;
        private readonly float mPageWidth;

        public PdfWriter(float topMargin, float bottomMargin, float lineHeight, float pageHeight, float pageWidth)
        {
            mTopMargin = topMargin;
            mBottomMargin = bottomMargin;
            mLineHeight = lineHeight;
            mPageHeight = pageHeight;
            mPageWidth = pageWidth;
        }

        /// <summary>
        /// Returns "" when the file is written, else the error's message.
        /// </summary>
        public String Write(List<String> lines, String fileName)
        {
            try
            {
                // Each page's content stream: one line each lineHeight from the top margin down.
                List<String> pages = new List<String>();
                StringBuilder content = null;
                float y = 0;
                foreach (String line in lines)
                {
                    if (content == null || y - mLineHeight < mBottomMargin)
                    {
                        if (content != null)
                        { pages.Add(content.Append("ET\n").ToString()); }
                        content = new StringBuilder("BT\n/F1 " + Number(FontSize) + " Tf\n");
                        y = mPageHeight - mTopMargin + mLineHeight;
                    }
                    y -= mLineHeight;
                    content.Append("1 0 0 1 " + Number(LeftMargin) + " " + Number(y) + " Tm (" + Escape(line) + ") Tj\n");
                }
                pages.Add((content ?? new StringBuilder("BT\n")).Append("ET\n").ToString());

                // Objects 1 to 3 are the catalog, the page tree and the font; each page then has
                // a page object and its content stream.
                List<String> objects = new List<String>();
                objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
                StringBuilder kids = new StringBuilder();
                for (int index = 0; index < pages.Count; index++)
                { kids.Append((4 + 2 * index) + " 0 R "); }
                objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages.Count + " >>");
                objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>");
                for (int index = 0; index < pages.Count; index++)
                {
                    objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + Number(mPageWidth) + " " + Number(mPageHeight) +
                        "] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * index) + " 0 R >>");
                    objects.Add("<< /Length " + pages[index].Length + " >>\nstream\n" + pages[index] + "endstream");
                }

                StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
                List<int> offsets = new List<int>();
                for (int index = 0; index < objects.Count; index++)
                {
                    offsets.Add(pdf.Length);
                    pdf.Append((index + 1) + " 0 obj\n" + objects[index] + "\nendobj\n");
                }
                int xref = pdf.Length;
                pdf.Append("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
                foreach (int offset in offsets)
                { pdf.Append(offset.ToString("0000000000") + " 00000 n \n"); }
                pdf.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");

                // One byte a character, so the offsets above are byte offsets.
                File.WriteAllBytes(fileName, Encoding.GetEncoding(28591).GetBytes(pdf.ToString()));
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private static String Number(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Escapes what a PDF string must, and puts "?" for what the font's encoding lacks.
        /// </summary>
        private static String Escape(String text)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char character in text)
            {
                if (character == '\\' || character == '(' || character == ')')
                { escaped.Append('\\').Append(character); }
                else if (character > 255 || character < 32)
                { escaped.Append('?'); }
                else
                { escaped.Append(character); }
            }
            return escaped.ToString();
        }
    }
}
