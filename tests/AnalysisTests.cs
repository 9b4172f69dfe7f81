using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace FA_Analysis_Tool.Tests
{
    public class AnalysisTests : IClassFixture<StandInDatabase>
    {
        /// <summary>
        /// The xunit class fixture is shared by every test here, so one database process serves
        /// them all and is stopped when the class is done.
        /// </summary>
        private readonly StandInDatabase mDatabase;

        public AnalysisTests(StandInDatabase database)
        {
            mDatabase = database;
            // Each test gets a new working directory with an empty connections folder, so
            // connection files written by one test never reach another.
            TestSupport.NewWorkingDirectory();
        }

        private ControllerResult Analyze(String reportType, List<AnalyzerResult> found = null, List<int> progress = null, int port = 0)
        {
            // Connect Timeout is in seconds and bounds how long the unreachable-port test waits
            // before the connection fails.
            String connection = TestSupport.WriteConnection("Sample",
                $"Data Source=127.0.0.1,{(port == 0 ? mDatabase.Port : port)};User ID=fitter;Password=secret;Connect Timeout=3");
            Controller controller = new Controller();
            // The handler is attached before DoAnalysis runs, so every progress value raised
            // during the run is captured.
            controller.ProgressChanged += (sender, e) => progress?.Add(e.Value);
            // The arguments are the center ID, the fixed value I00001234, the connection file
            // path, the per-device result callback, the user name and the report type.
            return controller.DoAnalysis("Center 7", "I00001234", connection,
                (sender, e) => found?.Add(e.Result), "Tester", reportType);
        }

        [Fact]
        public void StartAnalysisWritesBothReportsFromTheDatabase()
        {
            List<AnalyzerResult> found = new List<AnalyzerResult>();
            List<int> progress = new List<int>();

            ControllerResult result = Analyze("pdf", found, progress);

            Assert.True(result.Success, result.ErrorMessage);
            // The archived patient and the implant type below the covered ones are left out.
            Assert.Equal(new[] { "1000001", "1000002", "1500000", "1999999", "1000005", "2500000", "AB12345" }, found.Select(device => device.Eid));
            // Progress ends at 100 and never goes down, since sorting the values must leave their
            // order unchanged.
            Assert.Equal(100, progress.Last());
            Assert.Equal(progress.OrderBy(value => value), progress);

            List<String> full = TestSupport.PdfLines(result.Report);
            // The summary report is expected beside the full one, under the same name with
            // "Summary_" inserted after "Device_Analysis_".
            List<String> summary = TestSupport.PdfLines(result.Report.Replace("Device_Analysis_", "Device_Analysis_Summary_"));
            // Counts of the first block (serials 1000000 to 1999999), then of the second.
            String[] counts =
            {
                String.Format("    {0,-10}     {1,-12}   {2,-12}      {3,-16}  {4,-12}", 5, 1, 1, 1, 2),
                String.Format("    {0,-10}     {1,-12}   {2,-12}      {3,-16}  {4,-12}", 2, 1, 0, 0, 1),
            };
            // A count line starts with four spaces and holds only digits and spaces, so the two
            // formatted rows above match while "Center ID        Center 7" does not.
            Func<String, Boolean> isCountLine = line => line.StartsWith("    ") && line.Trim().All(c => Char.IsDigit(c) || c == ' ');
            // Both reports must carry exactly the two count rows and in block order.
            Assert.Equal(counts, full.Where(isCountLine));
            Assert.Equal(counts, summary.Where(isCountLine));
            Assert.Contains("Center ID        Center 7", summary);

            // Each device is listed under its match in the full report only.
            String[] expected =
            {
                "High Match Device List", "Lovelace, Ada", "Moderate Match Device List", "Moore, Brian",
                "Not Enough Measurements to Analyze", "Fischer, Eva", "No Problem Detected", "Diaz, Carla", "Evans, Dan",
                "High Match Device List", "Green, Frank", "Moderate Match Device List",
                "Not Enough Measurements to Analyze", "No Problem Detected", "Hall, Gina",
            };
            String[] titles = { "High Match Device List", "Moderate Match Device List", "Not Enough Measurements to Analyze", "No Problem Detected" };
            String[] names = { "Lovelace", "Moore", "Diaz", "Evans", "Fischer", "Green", "Hall", "Ives", "Jones" };
            // Splitting on double spaces keeps only the first column, so "Lovelace, Ada" followed
            // by its serial reduces to the name. Ives and Jones are in the filter so that any line
            // for them breaks the equality.
            Assert.Equal(expected, full.Where(line => titles.Contains(line) || names.Any(name => line.StartsWith(name + ",")))
                .Select(line => line.Split(new[] { "  " }, StringSplitOptions.RemoveEmptyEntries)[0]));
            Assert.Contains(full, line => line.StartsWith("Hall, Gina") && line.Contains("AB12345") && line.Contains("N/A"));
            // The trailing space after "Left" is part of the expected line, so the side column
            // keeps its padding.
            Assert.Contains(full, line => line.StartsWith("Lovelace, Ada") && line.Contains("1000001") && line.EndsWith("Left "));
            // The summary repeats the counts and the center but lists no patients.
            Assert.DoesNotContain(summary, line => line.Contains("Lovelace"));
        }

        [Fact]
        public void PatientNamesAreLeftOutOfTheReportWhenNotIncluded()
        {
            ControllerResult result = Analyze("pdfNoName");

            Assert.True(result.Success, result.ErrorMessage);
            List<String> full = TestSupport.PdfLines(result.Report);
            // Trim is needed because the serial is padded from the left once the name column is
            // gone.
            Assert.Contains(full, line => line.Trim().StartsWith("1000001"));
            Assert.DoesNotContain(full, line => line.Contains("Lovelace"));
        }

        [Fact]
        public void AnUnreachableDatabaseFailsTheAnalysisWithItsReason()
        {
            ControllerResult result = Analyze("pdf", port: 1);

            Assert.False(result.Success);
            // A database failure is reported as an exception, with a message containing "failed"
            // and a non-empty exception text.
            Assert.True(result.IsException);
            Assert.Contains("failed", result.ErrorMessage);
            Assert.False(String.IsNullOrEmpty(result.ExceptionMessage));
        }

        [Fact]
        public void AReportThatCannotBeWrittenFailsTheAnalysisWithTheWritersError()
        {
            // Folders in the way of the full report's names for the next minute.
            for (int second = 0; second < 60; second++)
            {
                // A directory is made for each of the next 60 seconds, so that whatever second
                // stamps the report's name, a directory already holds that path and the PDF file
                // cannot be created there.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) +
                    "\\FA_Analysis\\Device_Analysis_" + ControllerBase.GetDateString(DateTime.Now.AddSeconds(second), true) + ".pdf");
            }

            ControllerResult result = Analyze("pdf");

            Assert.False(result.Success);
            // A write failure is not flagged as an exception. Its message comes from the writer
            // and starts with "Error: ".
            Assert.False(result.IsException);
            Assert.StartsWith("Error: ", result.ErrorMessage);
        }

        /// <summary>
        /// Builds rows for one patient with four text columns followed by Imp01 to Imp16 as
        /// doubles. Each array becomes one row, and a null entry becomes DBNull.
        /// </summary>
        private static DataTable Measurements(params Double?[][] impedances)
        {
            DataTable table = new DataTable();
            foreach (String column in new[] { "FirstName", "LastName", "ID", "Sides" })
            { table.Columns.Add(column); }
            for (int electrode = 1; electrode <= 16; electrode++)
            { table.Columns.Add("Imp" + electrode.ToString("00"), typeof(Double)); }
            foreach (Double?[] measurement in impedances)
            {
                // The last name is longer than 30 characters, so that PatientName30 shows it cut
                // to 30. Sides is 2, which the test expects to read as "Right".
                DataRow row = table.Rows.Add("Ada", "A very long last name of this patient", "X-1", 2);
                for (int electrode = 0; electrode < 16; electrode++)
                { row[4 + electrode] = measurement[electrode].HasValue ? (Object)measurement[electrode].Value : DBNull.Value; }
            }
            return table;
        }

        private static Double?[] Same(Double value, int changedElectrode = -1, Double? changedValue = null)
        {
            // Gives 16 equal values with at most one electrode changed. Passing a null changed
            // value makes the measurement incomplete.
            return Enumerable.Range(0, 16).Select(electrode => electrode == changedElectrode ? changedValue : value).ToArray();
        }

        [Fact]
        public void AnalyzerComparesCompleteMeasurementsWithTheFirstCompleteOne()
        {
            // The incomplete first row is skipped; the drop on electrode 3 is against the second
            // row, not the one before it.
            AnalyzerResult flagged = Analyzer.Analyze(Measurements(Same(1, 0, null), Same(10), Same(8), Same(8, 3, 4.5)).Rows.Cast<DataRow>().ToList());
            Assert.Equal(ResultType.DeviceFlagged, flagged.ResultValue);
            Assert.Equal(0.45, flagged.rMin, 10);
            Assert.Equal("A very long last name of this ", flagged.PatientName30);
            Assert.Equal("Right", flagged.SideString);
            Assert.Equal(0, flagged.SN);

            // Against the reference of 10, the later rows give ratios of 1.0 and 1.2, so rMin is
            // 1.0 and no problem is found.
            AnalyzerResult noDrop = Analyzer.Analyze(Measurements(Same(10), Same(10), Same(12)).Rows.Cast<DataRow>().ToList());
            Assert.Equal(ResultType.NoProblem, noDrop.ResultValue);
            Assert.Equal(1.0, noDrop.rMin);

            // The second row lacks electrode 15, which leaves a single complete measurement and
            // too few to analyze.
            AnalyzerResult tooFew = Analyzer.Analyze(Measurements(Same(10), Same(2, 15, null)).Rows.Cast<DataRow>().ToList());
            Assert.Equal(ResultType.NotEnoughMeasurements, tooFew.ResultValue);
        }
    }
}
