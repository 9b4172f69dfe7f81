using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace FA_Analysis_Tool
{
    public enum ResultType
    {
        AnalysisIncomplete,
        DeviceFlagged,
        DeviceNotAnalyzedWrongDataSize,
        DeviceNotAnalyzedNoValueInDateRange,
        DeviceNotFlaggedLateHighElectrodeLowDropCount,
        DeviceNotFlaggedRmaxLowDropCount,
        NotEnoughMeasurements,
        UnknownValue,
        NoProblem,
        NoProblemNoBiasValue
    }

    public struct ControllerResult
    {
        public bool Success;
        public bool IsException;
        public string ErrorMessage;
        public string ExceptionMessage;
        public string Report;
        public string TransmissionResult;
    }

    internal delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
    internal delegate void NodeFoundHandler(object sender, NodeFoundEventArgs e);

    internal class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(int value)
        {
            Value = value;
        }

        /// <summary>
        /// Percent done, 0 to 100.
        /// </summary>
        public int Value { get; }
    }

    internal class NodeFoundEventArgs : EventArgs
    {
        public NodeFoundEventArgs(AnalyzerResult result)
        {
            Result = result;
        }

        public AnalyzerResult Result { get; }
    }

    internal abstract class ControllerBase
    {
        public event ProgressEventHandler ProgressChanged;

        /// <summary>
        /// A stamp that is safe in a file name: the date, and the time to the second when withTime.
        /// </summary>
        public static String GetDateString(DateTime date, Boolean withTime)
        {
            // Invariant culture keeps the digits and separators the same whatever the user's
            // regional settings are.
            return date.ToString(withTime ? "yyyy-MM-dd_HH-mm-ss" : "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        protected void OnProgressChanged(int percent)
        {
            ProgressChanged?.Invoke(this, new ProgressEventArgs(percent));
        }
    }

    internal class Controller : ControllerBase
    {
        /// <summary>
        /// The lowest ImplantTypeID of the devices that the report covers.
        /// </summary>
        internal const int LowestReportedImplantTypeId = 20;

        /// <summary>
        /// Kept in the user settings, which frmMain saves on closing.
        /// </summary>
        public static String RunMode
        {
            get { return Properties.Settings.Default.RunMode; }
            set { Properties.Settings.Default.RunMode = value; }
        }

        /// <summary>
        /// Reads every measurement of the database that the connection file names, analyzes each
        /// device and writes the PDF reports. reportType "pdf" puts the patient names into them.
        /// </summary>
        public ControllerResult DoAnalysis(String centerId, String radiusCaseId, String connectionPath, NodeFoundHandler nodeFound, String userName, String reportType)
        {
            ControllerResult result = new ControllerResult();
            try
            {
                String connectionString = EncryptedXml.ReadFile(connectionPath)[0].ConnectionString;
                DataTable table = new DataTable();
                OnProgressChanged(0);
                using (SqlConnection connection = new SqlConnection(connectionString))
                using (SqlCommand command = connection.CreateCommand())
                {
                    // Not archived (I1, I2, I5), active (I4) and of a covered implant type (I3).
                    int[] values = { 0, 0, LowestReportedImplantTypeId, 0, 0 };
                    // Each $In$ token in the stored SQL becomes the parameter @In, bound to
                    // values[n-1], so the array order must follow I1 to I5. A token that is absent
                    // from the SQL leaves its parameter unused.
                    String sql = Properties.Settings.Default.GetValidationDataSql;
                    for (int index = 0; index < values.Length; index++)
                    {
                        String name = "I" + (index + 1);
                        sql = sql.Replace("$" + name + "$", "@" + name);
                        command.Parameters.Add(new SqlParameter("@" + name, SqlDbType.Int) { Value = values[index] });
                    }
                    command.CommandText = sql;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    { table.Load(reader); }
                }

                // The rows come ordered by implant, so consecutive rows with the same ID are one device.
                List<AnalyzerResult> results = new List<AnalyzerResult>();
                int first = 0;
                while (first < table.Rows.Count)
                {
                    List<DataRow> rows = new List<DataRow>();
                    String id = Convert.ToString(table.Rows[first]["ID"]);
                    int next = first;
                    // Grouping depends on rows with the same ID arriving together. The inner loop
                    // always takes at least the row at first, so first always advances and the
                    // outer loop ends.
                    while (next < table.Rows.Count && Convert.ToString(table.Rows[next]["ID"]) == id)
                    { rows.Add(table.Rows[next++]); }
                    AnalyzerResult analyzerResult = Analyzer.Analyze(rows);
                    results.Add(analyzerResult);
                    nodeFound?.Invoke(this, new NodeFoundEventArgs(analyzerResult));
                    // next never exceeds the row count, so the value stays within 0 to 100. With 3
                    // rows grouped as 1 and 2, it reports 33 and then 100. An empty table skips
                    // the loop, so there is no division by zero.
                    OnProgressChanged(next * 100 / table.Rows.Count);
                    first = next;
                }
                OnProgressChanged(100);

                // Only the exact lower-case "pdf" puts patient names into the report.
                String report = PdfReport.CreateReport(centerId, radiusCaseId, userName, results.ToArray(), reportType == "pdf");
                // PdfReport reports a failure as a string starting with "Error: " rather than by
                // throwing. Success then stays false and Report stays null.
                if (report.StartsWith("Error: "))
                { result.ErrorMessage = report; }
                else
                {
                    result.Success = true;
                    result.Report = report;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including reading the connection file or running the query, comes
                // back in the result instead of being thrown.
                result.IsException = true;
                result.ErrorMessage = "The analysis failed: " + ex.Message;
                result.ExceptionMessage = ex.Message;
            }
            return result;
        }
    }

}
