/*
 * Sorts analyzer results into report categories and writes them as two PDF files: a full report
 * with per-device lists, and a summary with counts only. CreateReport fills ten parallel line and
 * name lists and a ten-slot count array. It splits devices first by whether their serial number is
 * in range, then by match strength, and the Sort overloads reorder each list by patient name.
 * CreateHeader, CreateSubHeader and CreateDetailSection then append lines to the outputs in call
 * order, once per serial group. PdfWriter turns the finished lines into the files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FA_Analysis_Tool
{
    internal static class PdfReport
    {
        /// <summary>
        /// Row of underscores placed between sections and between the two serial groups of each
        /// output.
        /// </summary>
        private const String mSeparator = "________________________________________________________________________________";

        /// <summary>
        /// Thresholds applied to rMin of flagged devices: below HighCriterion is a high match,
        /// below MediumCriterion a moderate match, anything else counts as no problem. Both are
        /// public and mutable, and HighCriterion must stay below MediumCriterion for the moderate
        /// band to exist; with the defaults, rMin in [0.49, 0.55) is moderate.
        /// </summary>
        public static Double HighCriterion = 0.49;
        public static Double MediumCriterion = 0.55;

        /// <summary>
        /// Appended line by line to the end of both outputs; the empty entries become blank lines
        /// between paragraphs.
        /// </summary>
        private static String[] msDisclaimers =
        {
            "*The results described in this report are based on data entered by a third-party",
            "medical services provider; the accuracy of any results published, or otherwise",
            "disclosed, are based entirely on the accuracy and availability of the specific",
            "set of data provided.",
            "",
            "**The tool and methods used to search, separate, segregate, and identify individual",
            "recipients of an MelneTia implant is not a diagnostic tool; the tools and methods used are",
            "meant solely for identification of patients for quality purposes by MelneTia,",
            "and is not meant to be relied upon to diagnose a medical condition or provide medical",
            "advice in any manner.",
            "",
            "***The results described herein are not a substitute for clinical expertise or to",
            "provide medical advice on behalf of MelneTia, and are meant to be used to",
            "identify patients implanted with an MelneTia cochlear implant, and not for",
            "any other purpose.",
            "",
            "****The medical service provider has provided access to MelneTia to its",
            "database solely for the purpose of identifying patients implanted with an",
            "MelneTia cochlear implant in order to provide services related to quality assurance.",
            "",
            "----Any information shared by MelneTia with the recipient of such information",
            "will be subject to the same privacy precautions, regulations, laws, guidelines, and",
            "policies as other similarly treated information.  Recipient of any such information",
            "agrees to abide by all applicable laws, regulations, guidelines, and policies in",
            "handling the information described herein.  Recipient's responsibilities may include",
            "informing MelneTia of any disclosure made that is not in conformance with the",
            "restrictions described, destruction or return of such information, or other acts as",
            "may be required by law, regulation, or policy.",
        };

        /// <summary>
        /// Returns the full report's path, or "Error: " followed by the full writer's message; the
        /// summary writer's result is not returned. includeName adds a patient-name column, but the
        /// name is the sort key either way.
        /// </summary>
        internal static String CreateReport(String centerId, String radiusCaseId, String userName, AnalyzerResult[] analyzerResult, Boolean includeName)
        {
            // Slots 0-4 hold devices with an in-range serial number and slots 5-9 the rest. Within
            // a group, +1 is high match, +2 moderate, +3 not enough data and +4 no problem, while
            // +0 gets no lines. reportNames runs parallel so each line keeps the name it is sorted
            // by.
            List<String>[] reportLines = new List<String>[10];
            List<String>[] reportNames = new List<String>[10];
            for (int index = 0; index < reportLines.Length; index++)
            {
                reportLines[index] = new List<String>();
                reportNames[index] = new List<String>();
            }
            // Slots 0 and 5 hold each group's total and the others count their line lists, so a
            // total equals the sum of its four categories.
            int[] iSums = new int[10];
            String sFormat;

            // Fixed-width, left-aligned columns that sit under the headers built in
            // CreateDetailSection; both formats must change together with those headers.
            if (includeName)
            { sFormat = "{0,-30}    {1,-15}   {2,-15}     {3,-5}"; }
            else
            { sFormat = "    {0,-15}   {1,-15}     {2,-5}"; }
            // Create ResultData
            for (int index = 0; index < analyzerResult.Length; index++)
            {
                AnalyzerResult result = analyzerResult[index];
                // Serial numbers from 1000000 to 1999999 are printed and put the device in the
                // first group; 1500000 qualifies, while 2000000 or 999999 prints "N/A" and goes to
                // the second group.
                Boolean bSNValid = (result.SN >= 1000000) && (result.SN < 2000000);
                String sSN;
                int row;

                if (bSNValid)
                { sSN = result.SN.ToString(); }
                else
                { sSN = "N/A"; }
                String lineString;
                if (includeName)
                { lineString = String.Format(sFormat, result.PatientName30, result.Eid, sSN, result.SideString); }
                else
                { lineString = String.Format(sFormat, result.Eid, sSN, result.SideString); }

                ResultType resultValue = result.ResultValue;

                if (bSNValid)
                { row = 0; }
                else
                { row = 5; }
                // Every device counts toward its group total, whatever its result.
                iSums[row]++;

                switch (resultValue)
                {
                    case (ResultType.DeviceFlagged):
                        // With the default criteria, rMin 0.30 lands in row+1 (high), 0.50 in
                        // row+2 (moderate), and 0.60 falls through to row+4 with the no-problem
                        // devices.
                        if (result.rMin < HighCriterion)
                        {
                            iSums[row + 1]++;
                            reportLines[row + 1].Add(lineString);
                            reportNames[row + 1].Add(result.PatientName);
                        }
                        else if (result.rMin < MediumCriterion)
                        {
                            iSums[row + 2]++;
                            reportLines[row + 2].Add(lineString);
                            reportNames[row + 2].Add(result.PatientName);
                        }
                        else
                        {
                            iSums[row + 4]++;
                            reportLines[row + 4].Add(lineString);
                            reportNames[row + 4].Add(result.PatientName);
                        }
                        break;
                    case (ResultType.NotEnoughMeasurements):
                    case (ResultType.UnknownValue):
                    // NotEnoughMeasurements, UnknownValue and any unlisted result value share the
                    // not-enough-data slot.
                    default:
                        iSums[row + 3]++;
                        reportLines[row + 3].Add(lineString);
                        reportNames[row + 3].Add(result.PatientName);
                        break;
                    case (ResultType.NoProblem):
                    case (ResultType.NoProblemNoBiasValue):
                        iSums[row + 4]++;
                        reportLines[row + 4].Add(lineString);
                        reportNames[row + 4].Add(result.PatientName);
                        break;
                }
            }
            // Sort device lines alphabetically
            Sort(ref reportLines, reportNames);
            // Create Lines for Output
            List<String> resultLinesFull = new List<String>();
            // The summary output gets the same headers, counts and disclaimers as the full one,
            // but no device lists.
            List<String> resultLinesTerse = new List<String>();

            // Append order sets the page order: header, counts and device lists for the in-range
            // group, a double separator, then the same for the other group, then the disclaimers.
            // The lists are already sorted by name here.
            CreateHeader(centerId, radiusCaseId, userName, true, ref resultLinesFull, ref resultLinesTerse);
            CreateSubHeader(iSums, true, ref resultLinesFull, ref resultLinesTerse);
            CreateDetailSection(includeName, true, reportLines, ref resultLinesFull);
            resultLinesFull.Add(mSeparator);
            resultLinesFull.Add(mSeparator);
            resultLinesFull.Add("");
            resultLinesTerse.Add(mSeparator);
            resultLinesTerse.Add(mSeparator);
            resultLinesTerse.Add("");
            // V2
            CreateHeader(centerId, radiusCaseId, userName, false, ref resultLinesFull, ref resultLinesTerse);
            // Second pass with V1 false reads slots 5-9, the devices whose serial number was out
            // of range.
            CreateSubHeader(iSums, false, ref resultLinesFull, ref resultLinesTerse);
            CreateDetailSection(includeName, false, reportLines, ref resultLinesFull);
            resultLinesFull.Add(mSeparator);
            resultLinesFull.Add("");
            resultLinesFull.Add("Disclaimers");
            resultLinesFull.Add("");
            resultLinesTerse.Add(mSeparator);
            resultLinesTerse.Add("");
            resultLinesTerse.Add("Disclaimers");
            resultLinesTerse.Add("");
            for (int iLine = 0; iLine < msDisclaimers.Length; iLine++)
            {
                resultLinesFull.Add(msDisclaimers[iLine]);
                resultLinesTerse.Add(msDisclaimers[iLine]);
            }
            resultLinesFull.Add("");
            resultLinesTerse.Add("");
            // Write Lines to PDF
            String timeString = ControllerBase.GetDateString(DateTime.Now, true);
            // Files go to an FA_Analysis folder under the common documents folder, created on
            // first use.
            String fileLocation = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\FA_Analysis";
            if (!Directory.Exists(fileLocation))
            { Directory.CreateDirectory(fileLocation); }
            // Both names share one time string so a full report and its summary can be matched up.
            String fileNameFull = fileLocation + "\\Device_Analysis_" + timeString + ".pdf";
            String fileNameTerse = fileLocation + "\\Device_Analysis_Summary_" + timeString + ".pdf";
            float topMargin = 60.0f;
            float botMargin = 12.0f;
            float pageHeight = 842.0f;
            float pageWidth = 1190.0f;
            PdfWriter fullWriter = new PdfWriter(topMargin, botMargin, 14.0f, pageHeight, pageWidth);
            String fullError = fullWriter.Write(resultLinesFull, fileNameFull);
            PdfWriter terseWriter = new PdfWriter(topMargin, botMargin, 14.0f, pageHeight, pageWidth);
            terseWriter.Write(resultLinesTerse, fileNameTerse);
            // An empty error string from Write means the full report was written.
            if (fullError.Length == 0)
            { return (fileNameFull); }
            else
            { return ("Error: " + fullError); }

        }

        /// <summary>
        /// Appends the title block and run details to both outputs; V1 only changes the wording of
        /// the title and description. The date uses the current culture's short format, and the
        /// version is the Windows Forms application's product version.
        /// </summary>
        private static void CreateHeader(String centerId, String radiusCaseId, String userName, Boolean V1, ref List<String> linesFull, ref List<String> linesTerse)
        {
            List<String> lines = new List<String>()
              {
                "MelneTia " + (V1 ? "Ultra V1" : "Other Ultra") + " Device Analysis Report",
                "",
                "This report summarizes findings of a query conducted on SoundWave program files.",
                "The query uses a custom algorithm to identify specific impedance patterns in the",
                "program files of " + (V1 ? "HiRes Ultra (V1)" : "other HiRes Ultra") + " users. The report lists patients with high and",
                "moderate matches to the search criteria.",
                mSeparator,
                "",
                "Center ID        " + centerId,
                "Case Number      " + radiusCaseId,
                "User Name        " + userName,
                "Analysis Date    " + DateTime.Now.ToShortDateString(),
                "Analysis Version " + System.Windows.Forms.Application.ProductVersion,
                "",
              };
            foreach (String line in lines)
            {
                linesFull.Add(line);
                linesTerse.Add(line);
            }
        }

        /// <summary>
        /// Appends two lines of column titles and one line of counts for one serial group to both
        /// outputs, reading iSums from offset 0 when V1 is set and from offset 5 otherwise.
        /// </summary>
        private static void CreateSubHeader(int[] iSums, Boolean V1, ref List<String> linesFull, ref List<String> linesTerse)
        {
            int iOffset;
            if (V1)
            { iOffset = 0; }
            else
            { iOffset = 5; }
            // With V1 false the count line prints iSums[5] as the total, then iSums[6] to iSums[9]
            // as high, moderate, not-enough and no-problem counts, padded to sit under the titles.
            List<String> lines = new List<String>()
              {
                String.Format("{0,-16}{1,-14}{2,-16}{3,-20}{4,-16}", "Total Devices", "High Match", "Moderate Match", "   Not Enough", "No Problem"),
                String.Format("{0,-16}{1,-14}{2,-16}{3,-20}{4,-16}", "  Analyzed", " Devices", "  Devices", "Measurement Data", " Detected"),
                String.Format("    {0,-10}     {1,-12}   {2,-12}      {3,-16}  {4,-12}", iSums[iOffset], iSums[iOffset + 1], iSums[iOffset + 2], iSums[iOffset + 3], iSums[iOffset + 4]),
              };
            foreach (String line in lines)
            {
                linesFull.Add(line);
                linesTerse.Add(line);
            }
        }

        /// <summary>
        /// Appends one group's four device lists, from slots 1-4 or 6-9, to the full output only.
        /// Each block always gets a separator, title and column header, even when its list is
        /// empty.
        /// </summary>
        private static void CreateDetailSection(Boolean includeName, Boolean V1, List<String>[] reportLines, ref List<String> lines)
        {
            int iOffset;
            String sColumnHeader;

            if (V1)
            { iOffset = 0; }
            else
            { iOffset = 5; }
            if (includeName)
            { sColumnHeader = String.Format("{0,-31}{1,-18}{2,-17}{3,-12}", "Patient Name", "IntelliLink ID", "Serial Number", "Implant Side"); }
            else
            { sColumnHeader = String.Format("{0,-18}{1,-17}{2,-12}", "IntelliLink ID", "Serial Number", "Implant Side"); }
            lines.Add(mSeparator);
            lines.Add("");
            lines.Add("High Match Device List");
            lines.Add("");
            lines.Add(sColumnHeader);
            for (int index = 0; index < reportLines[iOffset + 1].Count; index++)
            { lines.Add(reportLines[iOffset + 1][index]); }
            lines.Add(mSeparator);
            lines.Add("");
            lines.Add("Moderate Match Device List");
            lines.Add("");
            lines.Add(sColumnHeader);
            for (int index = 0; index < reportLines[iOffset + 2].Count; index++)
            { lines.Add(reportLines[iOffset + 2][index]); }
            lines.Add(mSeparator);
            lines.Add("");
            lines.Add("Not Enough Measurements to Analyze");
            lines.Add("");
            lines.Add(sColumnHeader);
            for (int index = 0; index < reportLines[iOffset + 3].Count; index++)
            { lines.Add(reportLines[iOffset + 3][index]); }
            lines.Add(mSeparator);
            lines.Add("");
            lines.Add("No Problem Detected");
            lines.Add("");
            lines.Add(sColumnHeader);
            for (int index = 0; index < reportLines[iOffset + 4].Count; index++)
            { lines.Add(reportLines[iOffset + 4][index]); }
        }

        /// <summary>
        /// Replaces each list in reportLines with a copy sorted by the matching reportNames entry;
        /// the name lists stay unsorted. Throws ArgumentException if the arrays differ in length.
        /// </summary>
        private static void Sort(ref List<String>[] reportLines, List<String>[] reportNames)
        {
            if (reportLines.Length != reportNames.Length)
            { throw new ArgumentException("Number of report line blocks does not match number of name blocks"); }
            for (int i = 0; i < reportLines.Length; i++)
            {
                reportLines[i] = Sort(reportLines[i], reportNames[i]);
            }
        }

        /// <summary>
        /// Builds a dictionary from name to line and returns the lines in key order. Throws
        /// ArgumentException if the counts differ, and a null name makes the dictionary lookup
        /// throw.
        /// </summary>
        private static List<String> Sort(List<String> reportLines, List<String> reportNames)
        {
            if (reportLines.Count != reportNames.Count)
            { throw new ArgumentException("Number of report lines does not match number of names"); }
            Dictionary<String, String> keyDict = new Dictionary<String, String>();
            for (int index = 0; index < reportLines.Count; index++)
            {
                String key = reportNames[index];
                // Duplicate names get underscores appended until unique, so no line is lost: three
                // entries named "A" get keys "A", "A_" and "A__" and keep insertion order, because
                // the shorter key sorts first.
                while (keyDict.ContainsKey(key))
                {
                    key = key + "_";
                }
                keyDict.Add(key, reportLines[index]);
            }
            List<String> sortedLines = new List<String>();
            // Keys use the default, culture-sensitive string comparer, so the order can vary
            // between cultures.
            foreach (KeyValuePair<String, String> keyPair in keyDict.OrderBy(key => key.Key))
            {
                sortedLines.Add(keyPair.Value);
            }
            return (sortedLines);
        }

    }
}
