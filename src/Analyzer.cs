using System;
using System.Collections.Generic;
using System.Data;

namespace FA_Analysis_Tool
{
    /// <summary>
    /// One device of the analysis: who has it, and what the analyzer found.
    /// </summary>
    internal class AnalyzerResult
    {
        public AnalyzerResult(DataRow row)
        {
            PatientName = Convert.ToString(row["LastName"]) + ", " + Convert.ToString(row["FirstName"]);
            PatientName30 = PatientName.Length > 30 ? PatientName.Substring(0, 30) : PatientName;
            Eid = Convert.ToString(row["ID"]);
            // A serial that is not a number is 0, which PdfReport prints as N/A.
            long sn;
            SN = Int64.TryParse(Eid, out sn) ? sn : 0;
            int side = row["Sides"] is DBNull ? 0 : Convert.ToInt32(row["Sides"]);
            SideString = side == 1 ? "Left" : side == 2 ? "Right" : "";
        }

        public String PatientName;
        public String PatientName30;
        public String Eid;
        public Int64 SN;
        public String SideString;
        public ResultType ResultValue;
        /// <summary>
        /// The smallest ratio of a later impedance to the first one of the same electrode.
        /// </summary>
        public Double rMin;
    }

    /// <summary>
    /// Looks for a drop of electrode impedance against the device's first complete measurement.
    /// </summary>
    internal static class Analyzer
    {
        private const int ElectrodeCount = 16;

        /// <summary>
        /// Analyzes the rows of one device, ordered by date.
        /// </summary>
        public static AnalyzerResult Analyze(List<DataRow> rows)
        {
            AnalyzerResult result = new AnalyzerResult(rows[0]);
            // A measurement is complete when all its impedances have a value.
            List<Double[]> measurements = new List<Double[]>();
            foreach (DataRow row in rows)
            {
                Double[] impedances = new Double[ElectrodeCount];
                Boolean complete = true;
                for (int electrode = 0; electrode < ElectrodeCount && complete; electrode++)
                {
                    Object value = row["Imp" + (electrode + 1).ToString("00")];
                    complete = !(value is DBNull);
                    if (complete)
                    { impedances[electrode] = Convert.ToDouble(value); }
                }
                if (complete)
                { measurements.Add(impedances); }
            }
            if (measurements.Count < 2)
            {
                result.ResultValue = ResultType.NotEnoughMeasurements;
                return result;
            }

            result.rMin = Double.MaxValue;
            for (int index = 1; index < measurements.Count; index++)
            {
                for (int electrode = 0; electrode < ElectrodeCount; electrode++)
                {
                    Double ratio = measurements[index][electrode] / measurements[0][electrode];
                    if (ratio < result.rMin)
                    { result.rMin = ratio; }
                }
            }
            result.ResultValue = result.rMin < 1 ? ResultType.DeviceFlagged : ResultType.NoProblem;
            return result;
        }
    }
}
