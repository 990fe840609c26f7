/*
 * Abstract symbol base that adds a settable PointAlignment to everything Symbol provides.
 */
namespace Brimeto.MGISSDK.Geometries
{
	public abstract class PointSymbol : Symbol
	{
		public PointAlignment Alignment { get ; set ; }
	}
}
