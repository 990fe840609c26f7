/*
 * Estimates how many GNSS positions an averaged point needs, from the ratio of estimated to
 * required accuracy, with a larger base count for SiRF receivers. The first read of
 * PositionsNeeded fixes a starting count. Each later change of the estimate moves that count
 * halfway toward a fresh recommendation.
 */
using System;
using System.Linq;

namespace Brimeto.MGISSDK.DataCapture
{
    /// <summary>
    /// 计算得到一个均值点需要的 GPS 位置数
    /// </summary>
    class PositionsNeededCalculator
    {
        private double? _requiredAccuracy = null;
        private double? _estimatedAccuracy = null;
        private bool _isReceiverSiRF = false;
        private int _positionsNeeded = 0;

        public PositionsNeededCalculator(double? requiredAccuracy, double? estimatedAccuracy, bool isReceiverSiRF)
        {
            _requiredAccuracy = requiredAccuracy;
            _estimatedAccuracy = estimatedAccuracy;
            _isReceiverSiRF = isReceiverSiRF;
        }

        /// <summary>
        /// 设置 _estimatedAccuracy 值。
        /// </summary>
        public double? EstimatedAccuracy
        {
            set
            {
                if (_estimatedAccuracy != value)
                {
                    _estimatedAccuracy = value;
                    // Smoothing starts only after PositionsNeeded has been read once. From then on
                    // the count is never 0 again, because every recommendation is at least 5.
                    // Example: a count of 15 and a recommendation of 6 give 10.5, which Math.Round
                    // rounds to the even 10.
                    if (_positionsNeeded != 0)
                    {
                        int recommendedPositionsCount = GetRecommendedPositionCount();
                        _positionsNeeded = (int)Math.Round((_positionsNeeded + recommendedPositionsCount) / 2.0);
                    }
                }
            }
        }

        /// <summary>
        /// 计算得到需要的GPS位置数
        /// </summary>
        public int PositionsNeeded
        {
            get
            {
                if (_positionsNeeded == 0)
                    _positionsNeeded = GetRecommendedPositionCount();
                return _positionsNeeded;
            }
        }

        /// <summary>
        /// 根据公差、估计公差、是否SiRF接收机、得到要求的GPS点数。
        /// SiRF设备还需要增加额外 5 个点。
        /// </summary>
        /// <returns></returns>
        private int GetRecommendedPositionCount()
        {
            const int numNeededForSiRFDevice = 10;   // number of positions needed to handle SiRF devices.

            int baseNumber;
            if (_isReceiverSiRF) // SiRF
                baseNumber = numNeededForSiRFDevice;  //SiRF设备基数为10个GPS点
            else
                baseNumber = 5;     // Non-SiRF

            int num;

            //如果没有估计公差 或 没要求求的公差值，返回 5（非SiRF设备） 或者 10
            if (!_estimatedAccuracy.HasValue || !_requiredAccuracy.HasValue)
            {
                num = baseNumber;
            }
            else
            {
                //估计0.1m，返回5
                if (_estimatedAccuracy == 0.1)
                {
                    num = 5;
                }
                else
                {
                    // Example: an estimate of 0.75 with 1.0 required gives 20 × 0.25 = 5, so the
                    // count is 10 for non-SiRF receivers or 15 for SiRF. An estimate at or below
                    // half the required value clamps to 0, leaving only the base. An estimate of
                    // exactly 0.1 skips this and gives 5, even for SiRF.
                    num = (int)Math.Round(20 * ((_estimatedAccuracy.Value / _requiredAccuracy.Value) - 0.5));
                    num = baseNumber + Math.Max(0, Math.Min(10, num)); //SiRF/非SiRF设备在5或10的基础上增加0-10个GPS点
                }
            }

            return num;
        }
    }
}
