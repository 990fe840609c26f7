using System;
using System.Diagnostics;

namespace Brimeto.MGISSDK.Utilities
{
    /// <summary>
    /// Calculates certain statistical measures for a stream of floating 
    /// point values without using a lot of memory.
    /// </summary>
    /// <remarks>
    /// This class is based on the principle that a sum of the squared 
    /// differences can easily be incrementally updated.
    /// 
    /// Inaccuracy can still occur in many cases, but catastrophic failure due 
    /// to a negative variance can be handled/avoided.
    /// </remarks>
    public class StatsCalculator
    {
        #region Fields

        double _bias;
        double _sumOfDeltas;
        double _sumOfSquaredDeltas;
        int _count;

        #endregion Fields

        #region Properties

        public int Count
        {
            get { return _count; }
        }

        public double Sum
        {
            get { return _sumOfDeltas + _bias * _count; }
        }

        public double Average
        {
            get { return _count > 0 ? _sumOfDeltas / _count + _bias : double.NaN; }
        }

        public double Variance
        {
            get
            {
                double variance = double.NaN;

                // With fewer than two values there is no sample variance, so the result stays NaN.
                if (_count > 1)
                {
                    //Warning: Even though the Variance should not be negative in theory 
                    //         that does not mean it cannot ever happen in practice; 
                    //         the inaccuracy of a double to represent a real number can 
                    //         lead to a small negative result.
                    variance =
                        (_sumOfSquaredDeltas - _sumOfDeltas * _sumOfDeltas / _count) /
                        (_count - 1);

                    Debug.Assert(variance >= 0);
                    // A negative result from rounding is reported as NaN, and StandardDeviation
                    // then returns NaN as well.
                    if (variance < 0) variance = double.NaN;

                }
                return variance;
            }
        }

        public double StandardDeviation
        {
            get
            {
                double variance = this.Variance;

                if (!double.IsNaN(variance))
                {
                    variance = Math.Sqrt(Math.Abs(variance));
                }

                return variance;
            }
        }

        #endregion Properties

        #region Public Methods

        public void Add(double value)
        {
            //only needed to keep the numbers small
            if (_count == 0)
            {
                // Shifting by the first value keeps the sums small, and the variance of the deltas
                // equals that of the values. For 1000 and 1002 the deltas are 0 and 2, so Sum = 2
                // + 1000*2 = 2002.
                _bias = value;
            }

            double delta = value - _bias;

            _sumOfDeltas += delta;
            _sumOfSquaredDeltas += delta * delta;
            _count++;
        }

        public void Delete(double value)
        {
            Debug.Assert(_count > 0);
            if (_count > 0)
            {
                // The sums stay right only if this value was added earlier. The bias is kept even
                // when the count drops back to zero, and only Reset clears it.
                double delta = value - _bias;

                _sumOfDeltas -= delta;
                _sumOfSquaredDeltas -= delta * delta;
                _count--;
            }
            Debug.Assert(_sumOfSquaredDeltas >= 0);
        }

        public void Reset()
        {
            _bias = 0;
            _sumOfDeltas = 0;
            _sumOfSquaredDeltas = 0;
            _count = 0;
        }

        #endregion Public Methods

    }
}
