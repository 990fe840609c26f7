namespace Brimeto.MGISSDK.DataCapture
{
    /// <summary>
    /// Controls whether raw receiver files and positions are stored along with real-time capture.
    /// </summary>
    public enum DataCaptureType
    {
        /// <summary>
        /// 实时采集
        /// </summary>
        RealTimeOnly,  
        /// <summary>
        /// 实时采集 + 后处理
        /// </summary>
        RealTimeAndPostProcessing  
    }
}
