namespace SmartCallMonitorApplication.GUI.MainWindow.Statistics
{
    /// <summary>
    /// Content mode of the pie chart.
    /// </summary>
    public enum StatisticsContentMode : uint
    {
        /// <summary>
        /// Points or/and percentages of all segments.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Direction of the call.
        /// </summary>
        CallDirection = 1,

        /// <summary>
        /// Duration of the call.
        /// </summary>
        CallDuration = 2,

        /// <summary>
        /// Duration of the line usage.
        /// </summary>
        LineDuration = 3,
    }
}
