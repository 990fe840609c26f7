/*
 * Converts received DCOL frames into DCOL data through the base converter, then raises
 * DCOLDataReceived so that downstream pipes get only data that is non-null and valid.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    using Brimeto.BRANELOR.GalneNix.Oyster.Basic;
    using Brimeto.BRANELOR.GalneNix.CoralReef;

    /// <summary>
    /// 管道的输入数据从ReceivedFrame变成收到的DCOL数据
    /// </summary>
    public class DCOLInputConverter : BasicInputConverter<DCOLReceivedFrame,IDCOLReceivedData>
    {
        /// <summary>
        /// The factory is passed unchanged to the base converter.
        /// </summary>
        public DCOLInputConverter(IBasicReceivedDataFactory<DCOLReceivedFrame, IDCOLReceivedData> basicFactory)
            : base(basicFactory) { }
        #region 变成客户端感兴趣的数据
        /// <summary>
        /// 当数据流入该管道，会生成DCOL数据，供其他管道如Output使用
        /// </summary>
        public event ProtectedEventHandler<IDCOLReceivedData> DCOLDataReceived;

        /// <summary>
        /// 当数据有效时，发送一个事件
        /// </summary>
        /// <param name="data"></param>
        protected override void OnDataReceived(IDCOLReceivedData data)
        {
            // Base handling runs first for every item, even null or invalid ones; only data
            // passing the check below reaches DCOLDataReceived subscribers.
            base.OnDataReceived(data);
            if (null != data && data.IsValid)
            {
                if (null != data)
                    ProtectedEventHandlerHelper.Publish<IDCOLReceivedData, IDCOLReceivedData>(DCOLDataReceived, data);
            }
        }
        #endregion
    }
}
