using System;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS;
using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
	/// <summary>
	/// Adds time-correlated noise to a position solution to lower its precision.
	/// </summary>
	public class PositionDithering
	{
		/// <summary>
		/// Filter Constructor
		/// </summary>
		/// <param name="horizPrecision">Horizontal Precision</param>
		/// <param name="vertPrecision">Vertical or Up Precision</param>
		public PositionDithering(double horizPrecision,
			                    double vertPrecision)
		{
			// A precision of zero or less turns off dithering on that axis.
			hzPrecision = horizPrecision;
			vtPrecision = vertPrecision;

			// The starting offsets are random normal values at half the requested precision, so
			// the first fix is already displaced.
			lastRandNumE = RandNormal() * hzPrecision * 0.5; // initialize random num seed
			lastRandNumN = RandNormal() * hzPrecision * 0.5; // initialize random num seed
			lastRandNumU = RandNormal() * vtPrecision * 0.5; // initialize random num seed
		}

		/// <summary>
		/// Dither Method
		/// </summary>
		/// <param name="positionSolution">PVT (Position, Velocity, Time)</param>
		/// <returns>True if success, false otherwise</returns>
		public bool Dither(ref IPositionSolution positionSolution)
		{
			// Stays zero on the first call, which makes the autocorrelation exp(0) = 1 and the
			// fresh-noise factor zero.
			double deltaTime = 0.0;
			double stdfact = 0.0;
			double vtStdfact = 0.0;
			double curAutoCorrel = 0.0;
			double vtAutoCorrel = 0.0;
			double hBuffFactor = 1.0;
			double vtBuffFactor = 1.0;

			// Fixes without a usable position or accuracy are left untouched and reported as not
			// dithered.
			if (positionSolution.SolutionMode == PositionSolutionModeType.None
				|| positionSolution.SolutionMode == PositionSolutionModeType.Old
				|| positionSolution.Position == null
				|| positionSolution.QAQCInfo == null)
            {
                return false;
            }
  
            // it is assumed that the qaqc is in the CEA frame, i.e.
            // instead of variances it is actually standard errors
            // so square them to get the variances
            bool bDithered = false;
            double qaqc2E = positionSolution.QAQCInfo.East * positionSolution.QAQCInfo.East;
            double qaqc2N = positionSolution.QAQCInfo.North * positionSolution.QAQCInfo.North;
            double qaqc2U = positionSolution.QAQCInfo.Up * positionSolution.QAQCInfo.Up;
            // Seconds since the week-zero epoch, with 604800 seconds in a week; the uint cast
            // applies only to the week part.
            double curTime = (uint)(positionSolution.WeekTime.Week * 604800) + positionSolution.WeekTime.TimeOfWeekMS / 1000d;

            // A floor of 1e-6 (a 1 mm standard error) keeps the ratios below from dividing by
            // zero.
            if (qaqc2E < 1e-6)
            {
                qaqc2E = 1e-6;
            }

            if (qaqc2N < 1e-6)
            {
                qaqc2N = 1e-6;
            }

            if (qaqc2U < 1e-6)
            {
                qaqc2U = 1e-6;
            }

            // lastTime starts at -1, so the first call sets no time step.
            if (this.lastTime > 0)
			    deltaTime = (curTime - lastTime);

			lastTime = curTime;

            // Dithering in horizontal plane
			if (hzPrecision > 0)
			{
				double hzScale = 0d;   // Initialize
				double hzScale2 = 0d;  // Initialize
		        double nEVarSum = 0d;  // Sum of east-north variances
				double hTotalNev = 0d; // Total variance to dither
                double buff = 0d;      // Multiply N and E by sqrt(buff) to come up with desired hzTotalNev

                // A first-order Gauss-Markov process: with the 600 s correlation time a 1 s step
                // gives about 0.9983 autocorrelation, and the sqrt(1 - ρ²) factor keeps the
                // variance steady.
                curAutoCorrel = Math.Exp(-deltaTime / hzCorelTime);
				stdfact = Math.Sqrt(1.0 - curAutoCorrel * curAutoCorrel);

                // Specify the desired total N-E variance
				// One thing is certain! It has to be larger than the calculated N and E variances or there is nothing to do
				hTotalNev = hzPrecision * hzPrecision;
				// Dithering adds only the variance missing between the reported error and the
				// requested precision.
				nEVarSum = qaqc2E + qaqc2N;

                // See if we have to dither horizontally or not
				if (hTotalNev > nEVarSum) // bingo, we have to dither extra
				{
					buff = hTotalNev - nEVarSum;
					double deriv = Math.Sqrt(buff);
					// The reported variances are scaled by this same ratio, so the output accuracy
					// matches the requested precision.
					hBuffFactor = hTotalNev / nEVarSum;
					deriv *= DithScaleFact;
					// The extra noise is split between east and north in proportion to each axis's
					// share of the variance.
					hzScale = qaqc2E / nEVarSum;
					hzScale2 = qaqc2N / nEVarSum;
					lastRandNumE = lastRandNumE * curAutoCorrel + stdfact * deriv * hzScale * RandNormal();
					lastRandNumN = lastRandNumN * curAutoCorrel + stdfact * deriv * hzScale2 * RandNormal();
					bDithered = true;
				}
				else // else did not want to decrease the precision! Leave it like it is and leave no dithering behind
				{
					// Resetting the offsets means that if dithering resumes later, it starts again
					// from zero.
					hBuffFactor = 1.0;
					lastRandNumE = 0.0;
					lastRandNumN = 0.0;
				}
			}

            // Dithering vertically
			if (vtPrecision > 0)
			{
				double buff = 0d;          // Initialize
				double vTotal2 = 0d;       // Initialize
				double vTotalVar = 0d;     // Initialize

				// Same process as the horizontal branch, with its own correlation time.
				vtAutoCorrel = Math.Exp(-deltaTime / vtCorelTime);
				vtStdfact = Math.Sqrt(1.0 - vtAutoCorrel * vtAutoCorrel);

                // Specify desired total variance
				// First thing is first: is it larger than the calculated variance
                vTotal2 = vtPrecision * vtPrecision;
				vTotalVar = qaqc2U;

                // Check if dithering is required
				if (vTotal2 > vTotalVar)
				{
					buff = vTotal2 - vTotalVar;
					vtBuffFactor = vTotal2 / vTotalVar;			// Scale factor for the up variance
					buff = Math.Sqrt(buff);
					lastRandNumU = lastRandNumU * vtAutoCorrel + vtStdfact * buff * RandNormal();
					bDithered = true;
				}
				else // did not want to decrease precision, get out
				{
					vtBuffFactor = 1.0;
					lastRandNumU = 0.0;
				}
			}

            // Finally, package it all up
			if (bDithered == true)
			{
				double latitude = positionSolution.Position.Latitude;
				double longitude = positionSolution.Position.Longitude;
				double altitude = positionSolution.Position.Altitude;

				// The north offset in metres becomes radians of latitude by dividing by the
				// 6378137 m equatorial radius.
				latitude += lastRandNumN / 6378137.0;
				altitude += lastRandNumU;
                // Near the poles cos(latitude) tends to zero, so the longitude scale is clamped at
                // 1.569 rad to avoid a huge jump.
                if (Math.Abs(latitude) > PositionDithering.MaxLatitude)
                {
                    longitude += lastRandNumE / (6378137.0 * Math.Cos(MaxLatitude));
                }
                else
                {
				    longitude += lastRandNumE / (6378137.0 * Math.Cos(latitude));
                }

				// A new Position3D is assigned, which is why the solution is passed by ref.
				positionSolution.Position = new Position3D(latitude, longitude, altitude, positionSolution.Position.AltitudeIsHAE);

				qaqc2E *= hBuffFactor;
				qaqc2N *= hBuffFactor;
				qaqc2U *= vtBuffFactor;

				// Dividing by 1.04 undoes the factor that CalculateCEA applies when this is read
				// back as CEA; the Up value has no such factor.
				positionSolution.QAQCInfo = new Axis3D(
					Math.Sqrt(qaqc2N) / 1.04, // North stDev
					Math.Sqrt(qaqc2E) / 1.04, // East stDev
					Math.Sqrt(qaqc2U));       // Up stDev
			}

			return bDithered;
		}

        /// <summary>
        /// Get 12 random numbers within an Uniform Distribution(after normalization
        /// to -6 to 6) that will model a Normal Distribution.
        /// </summary>
        /// <returns>Random number</returns>
        private double RandNormal()
        {
            int nRand = 0;
            double summation = 0d;

            const int RANDOM_AMOUNT = 12;
            const int RANGE = 32767;
            const double RANDOM_OFFSET = 6d;
            const double MAX_RAND = (double)RANGE;

            // Twelve uniforms on [0,1) sum to a mean of 6 and a variance of 1, so subtracting 6
            // gives an approximate standard normal limited to -6..6.
            for (nRand = 0, summation = 0d; nRand < RANDOM_AMOUNT; nRand++)
                summation += (_random.Next(RANGE) / MAX_RAND);

            return summation - RANDOM_OFFSET;
        }

        private double hzPrecision = 0d;
		private double vtPrecision = 0d;
		/// <summary>
		/// Correlation times in seconds, the same unit as curTime.
		/// </summary>
		private double hzCorelTime = 600d;
		private double vtCorelTime = 600d;
		private double lastRandNumE = 0d;
		private double lastRandNumN = 0d;
		private double lastRandNumU = 0d;
		private double lastTime = -1d;
		private System.Random _random = new System.Random();

        private const double DithScaleFact = 1.41421;
        private const double MaxLatitude = 1.569; // Latitude limit in radians for the longitude scaling
    }
}
