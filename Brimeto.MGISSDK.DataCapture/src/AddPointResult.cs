namespace Brimeto.MGISSDK.DataCapture
{
    /// <summary>
    /// 是否添加成功
    /// </summary>
    public enum AddPointResult
    {
        /// <summary>
        /// 添加成功
        /// </summary>
        Succeeded,
        /// <summary>
        /// 未获取到定位
        /// </summary>
        FailedNoPosition,
        /// <summary>
        /// 定位失败：定位不准
        /// </summary>
        FailedBadAccuracy
    }
}
