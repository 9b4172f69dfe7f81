namespace FA_Analysis_Tool
{
    public enum ResultType
    {
        AnalysisIncomplete,
        DeviceFlagged,
        DeviceNotAnalyzedWrongDataSize,
        DeviceNotAnalyzedNoValueInDateRange,
        DeviceNotFlaggedLateHighElectrodeLowDropCount,
        DeviceNotFlaggedRmaxLowDropCount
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

}
