/*
 * Solves geodesic problems on an ellipsoid given by its semi-major axis a and semi-minor axis b,
 * with angles in radians and distances in the units of a. VincentyDirect finds the end point and
 * back azimuth from a start point, azimuth and distance. VincentyInverse finds both azimuths and
 * the distance between two points. Both refine an estimate in a loop of at most 100 passes and
 * report failures through CogoResult rather than by throwing.
 */
using System;

namespace Brimeto.MGISSDK.Geometries
{
	internal class Vincenty
	{
			private const double PI       = 3.14159265358979323846;
			private const double TWOPI    = 6.28318530717958647692;
			private const double HALFPI   = 1.57079632679489661923;
			private const double QUARTERPI = 0.78539816339744830962;	   
		
		#region Direct
			/// <summary>
			/// This routine calculates the location of a point (lat2,lon2) that is a 
			/// specified distance from point (lat1,lon1) with specified forward azimuth (faz).
			/// </summary>
			/// <param name="a">Semi-major axis length of ellipsoid.</param>
			/// <param name="b">Semi-minor axis length of ellipsoid.</param>
			/// <param name="lat1">Latitude of start point (radians).</param>
			/// <param name="lon1">Longitude of start point (radians).</param>
			/// <param name="faz">Forward azimuth from start point to end point (radians).</param>
			/// <param name="s">Distance between the two points (in the same units as a and b).</param>
			/// <param name="lat2">Latitude of end point (radians).</param>
			/// <param name="lon2">Longitude of end point (radians).</param>
			/// <param name="baz">Back-azimuth at the end point (radians).</param>
			internal static CogoResult VincentyDirect( double a, double b,
										             double lat1, double lon1, double faz, double s,
										             out double lat2, out double lon2, out double baz)
			{
				lat2 = 0;
				lon2 = 0;
				baz  = 0;

				// f is the flattening and r = 1 - f. For example, a=10 and b=9 give f=0.1 and
				// r=0.9.
				double f = (a - b) / a;
				int iterLimit = 100;
				double r =   (1 - f);

				double tu  = r * Math.Sin(lat1) / Math.Cos(lat1);
				double sf  = Math.Sin(faz);
				double cf  = Math.Cos(faz);
				double baz1 = 0.0;

				// When the forward azimuth points due east or west (cos = 0), baz1 stays 0.
				if (cf != 0.0)
					baz1 = Math.Atan2(tu, cf) * 2.0;

				double csu  = 1.0 / Math.Sqrt(tu*tu + 1.0);
				double su   = tu * csu;
				double shu  = csu * sf;
				double ch   = 1.0 - shu*shu;
				double u2   = Math.Sqrt( (1 / r/r - 1) * ch + 1 ) + 1;
				u2          = (u2 - 2.0) / u2;
				double c2   = 1.0 - u2;
				c2          = (u2*u2/4.0 + 1.0) / c2;
				double d2   = (0.375*u2*u2 - 1.0) * u2;
				// tu is reused here as the first estimate of the angular distance, which the loop
				// then refines in p.
				tu          = s / r / a / c2;

				double ss, csp, c2ss, du, tria, p = tu, ct, di1, di2, dv, b2, b3;
				bool constraint;

				do {
					ss = Math.Sin(p);
					csp = Math.Cos(p);
					c2ss = Math.Cos(baz1 + p);
					du = c2ss*c2ss*2.0 - 1.0;

					tria = p;
					b3 = du * csp;
					p  = du + du - 1.0;
					p  = (((ss*ss*4.0-3.0)*p*c2ss*d2/6.0 + b3)*d2/4.0
						   - c2ss)*ss*d2 + tu;
					// Stops when successive estimates differ by no more than 0.5e-13 or the pass
					// budget runs out.
					constraint = --iterLimit > 0 && Math.Abs(p - tria) > 0.5e-13;
				} while (constraint);

				// iterLimit reaches 0 only after the last allowed pass, even if that pass
				// converged, and this is reported as ExceededMaxIterations.
				if (iterLimit == 0)
					return CogoResult.ExceededMaxIterations;

				ct  = csu*csp*cf - su*ss;
				di1 = r * Math.Sqrt(shu*shu + ct*ct);
				d2  = su*csp + csu*ss*cf;
				di2 = Math.Atan2(d2, di1);

				lat2 = di2;

				if (lat2 > HALFPI || lat2 < -HALFPI)
					return CogoResult.LatitudeOutOfRange;

				dv = csu*csp - su*ss*cf;
				b2 = Math.Atan2(ss*sf, dv);
				dv = ((-3*ch+4)*f + 4)*ch*f/16;
				b3 = ((du*csp*dv + c2ss)*ss*dv + p)*shu;

				lon2 = lon1 + b2 - (1.0 - dv)*b3*f;

				// Wraps longitude into [-PI, PI]. For example, 3.5 becomes 3.5 - 6.2832 = -2.7832.
				if (lon2 > PI)
					lon2 = lon2 - TWOPI;
				else if (lon2 < -PI)
					lon2 = lon2 + TWOPI;

				baz = Math.Atan2(-shu, -ct);

				// Only infinities are checked here. Any other value is returned as Success.
				if (double.IsInfinity(lat2) ||
					double.IsInfinity(lon2) ||
					double.IsInfinity(baz)  )
					return CogoResult.NotANumber;

				return CogoResult.Success;
			}
		#endregion
		
		#region Inverse
		private static CogoResult VincentyInverseInternal(double a, double b,
									                      double lat1, double lon1, double lat2, double lon2,
									                      out double faz, out double baz, out double s)
		{
			faz = 0;
			baz = 0;
			s   = 0;

			double f = (a - b) / a;

			int iterLimit = 100;

			double r = (1 - f);

			double tu1 = r * Math.Sin(lat1) / Math.Cos(lat1);
			double tu2 = r * Math.Sin(lat2) / Math.Cos(lat2);
			double csu1 = 1 / Math.Sqrt(tu1 * tu1 + 1);
			double su1   = csu1 * tu1;
			double csu2 = 1 / Math.Sqrt(tu2 * tu2 + 1);
			double cs   = csu1 * csu2;
			double bz   = cs * tu2;
			double fz   = bz * tu1;

			// The longitude difference is the first estimate of x, and each pass recomputes it
			// from the previous one.
			double l = lon2 - lon1;
			double x = l;
			double sx, cx, d1, d2, sig, sa, c2a, b7, ss, c2ss, b8, u2, dd, tria;
			bool constraint;

			do
			{
				sx  = Math.Sin(x);
				cx  = Math.Cos(x);
				tu1 = csu2 * sx;
				tu2 = bz - su1*csu2*cx;
				d1  = Math.Sqrt(tu1*tu1 + tu2*tu2);
				d2  = cs*cx + fz;
				sig = Math.Atan2(d1, d2);

				// d1 is 0 when the points coincide, and sa is set to 0 to avoid dividing by it.
				if (d1 > 0)
					sa = cs * sx / d1;
				else
					sa = 0;

				c2a = -sa*sa + 1;
				b7  = fz + fz;

				// The division is skipped when c2a is 0, which happens when sa is ±1.
				if ( c2a > 0 )
					b7 = -b7 / c2a + d2;

				ss = b7*b7*2.0 - 1.0;
				c2ss = ((-c2a*3.0+4)*f + 4)*c2a*f/16;
				b8 = x;
				x  = ((ss*d2*c2ss + b7)*d1*c2ss + sig)*sa;
				x = (1.0 - c2ss)*x*f + lon2 - lon1;
				constraint = --iterLimit != 0 && Math.Abs(b8 - x) > 0.5e-13;
			}
			while (constraint);

			if (iterLimit == 0)
				return CogoResult.ExceededMaxIterations;

			// The azimuths come from tu1 and tu2 as left by the final pass of the loop.
			faz  = Math.Atan2(tu1, tu2);
			baz  = Math.Atan2(-csu1*sx, -(bz*cx - su1*csu2));
			u2   = Math.Sqrt((1 / r/r - 1)*c2a + 1) + 1;
			u2   = (u2 - 2.0) / u2;
			c2ss = 1.0 - u2;
			c2ss = (u2*u2/4.0 + 1.0)/c2ss;
			dd   = (0.375*u2*u2 - 1.0)*u2;
			x    = ss*d2;
			tria = 1.0 - ss - ss;
			s    = ((((d1*d1*4.0-3.0)*tria*b7*dd/6.0 - x)*dd/4.0 + b7)*d1*dd + sig)*c2ss*a*r;

			if (double.IsInfinity(faz) ||
				double.IsInfinity(baz) ||
				double.IsInfinity(s)    )
				return CogoResult.NotANumber;

			return CogoResult.Success;
		}
		
		internal static CogoResult VincentyInverse(double a, double b,
									               double lat1, double lon1, double lat2, double lon2,
									               out double faz, out double baz, out double s)
		{
			CogoResult result = VincentyInverseInternal(a, b, lat1, lon1, lat2, lon2, out faz, out baz, out s);
			if (result != CogoResult.Success)
			{
				// Fallback for when the direct solution fails: the route is split through the pole
				// on the side of the mean latitude. For example, lat1=0.5 and lat2=-0.3 sum to
				// 0.2, which is at least 0, so the north pole is used.
				double lat = ((lat1 + lat2) >= 0) ? HALFPI : -HALFPI;

				double s1;
				double s2;
				double blank;

				// First leg, from the start to the pole at lon2. It provides the forward azimuth
				// and s1.
				result = VincentyInverseInternal(a, b, lat1, lon1, lat, lon2, out faz, out blank, out s1);
				if (result == CogoResult.Success)
				{
					// Second leg, from the pole down meridian lon2 to the end. It provides the
					// back azimuth and s2, and the two legs' distances are summed.
					result = VincentyInverseInternal(a, b, lat, lon2, lat2, lon2, out blank, out baz, out s2);
					if (result == CogoResult.Success)
					{
						s = s1 + s2;
					}
				}
			}
			return result;
		}
		#endregion

	}
}
