namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
	using System;

	/// <summary>
	/// Provides algorithms used in the GNSS environment.
	/// </summary>
	public static class GNSSAlgorithms
	{
		/// <summary>
		/// Converts a velocity measurement to a heading.
		/// Conversion results in a 0..2π heading in radians.
		/// </summary>
		/// <param name="velocity">Velocity measurement.</param>
		/// <param name="lastHeading">
		/// Last heading measurement, allowing for hysteresis filtering
		/// if velocity is too slow.
		/// </param>
		/// <returns>Heading</returns>
		public static Heading CalculateHeading(Axis3D velocity, Heading lastHeading)
		{
            // Atan2(East, North) gives a bearing from north towards east in -π..π; the modulo
            // keeps the sign, so negatives are shifted up below. Example: due west gives -π/2,
            // which becomes 3π/2.
            double a = Math.Atan2(velocity.East, velocity.North) % (2.0 * Math.PI);
            if (0 > a)
            {
                a += 2.0 * Math.PI;
            }
            
			// find the velocity at which we don't want to update the heading
			double vel2DSq = Math.Sqrt((velocity.East * velocity.East) + (velocity.North * velocity.North));

			// Stays null unless one of the branches below builds a heading; the fallback then
			// locks to the raw angle.
			Heading currentHeading = null;

			// if they're moving
			if (0.35 <= vel2DSq
				&& null != lastHeading)
			{
				// At 0.35 or more of horizontal speed the new angle is taken but the previous
				// locked value is carried over.
				currentHeading = new Heading(a, lastHeading.Locked);
			}

			// limit heading changes to be within a certain limit
			if (null != lastHeading
				&& lastHeading.Locked != lastHeading.Unlocked)
			{
                // The offset is wrapped into -π..π by shifting it by π, wrapping into 0..2π and
                // shifting it back.
                double offset = a - lastHeading.Unlocked;
                offset = (offset + Math.PI) % (2.0 * Math.PI);

                if (0 > offset)
                {
                    offset += (2.0 * Math.PI);
                }

                offset -= Math.PI;

                // A turn of at least 60 degrees (π/3) from the unlocked heading replaces any
                // result from the speed test above.
                if ((Math.PI / 3.0) <= Math.Abs(offset))
                {
                    currentHeading = new Heading(a, lastHeading.Locked);
                }
			}

			if (null == currentHeading)
			{
				// With no previous heading, or when slow with no large turn, both locked and
				// unlocked values are the current angle.
				currentHeading = new Heading(a, a);
			}

			return currentHeading;
		}

		/// <summary>
		/// Convert 3D QA/QC info to CEA QA/QC info.
		/// </summary>
		/// <param name="qaqcInfo">3D QA/QC info.</param>
		/// <returns>2D CEA</returns>
		public static Axis2D CalculateCEA(Axis3D qaqcInfo)
		{
			// Horizontal error is the root-sum-square of north and east; for example 3 and 4 give
			// 5, which becomes 5.2 after the 1.04 factor.
			double hSumSq = Math.Sqrt((qaqcInfo.North * qaqcInfo.North) + (qaqcInfo.East * qaqcInfo.East));

			return new Axis2D(Math.Abs(hSumSq * 1.04), Math.Abs(qaqcInfo.Up));
		}
	}
}
