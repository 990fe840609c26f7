namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  using System;

  using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.RTC;
  using Brimeto.BRANELOR.GalneNix.Oyster.GNSS.ReceivedData;

  /// <summary>
  /// Class providing CEA (Circular Error Adjusted) methodology
  /// This accounts for conditions where accuracy estimates are known (or accepted) to be optimistic
  /// It represents a form of conservatism, and a measure of fall back position accuracy
  /// 
  /// This methodology is based on measurements of system accuracy over a period of
  /// time where the estimated accuracy is most optimistic. The CEA values are fixed
  /// for each engine+SV combination. In most cases there will be an additional number
  /// in the equations below when RTK is being used. This is the nominal (RTK) accuracy
  /// and is a function of the headers reported Std. Lat/Long. 
  /// </summary>
  public class CEARules
  {
    #region STATIC METHODS
    /// <summary>
    /// Entry point for adjusting accuracy; currently this always applies the RTX rules.
    /// </summary>
    public static Axis2D Apply(IPositionSolution positionSolution, Axis2D cea)
    {
      return CEARules.ApplyRTX(positionSolution, cea);
    }

    private static Axis2D ApplyRTX(IPositionSolution positionSolution, Axis2D cea)
    {
      // With no solution, no fix, or a clock-only solution, the supplied values are returned
      // unchanged, as the same object.
      if (positionSolution == null                                         ||
        positionSolution.SolutionMode == PositionSolutionModeType.None   ||
        positionSolution.SolutionMode == PositionSolutionModeType.ClockOnly    
        )
      {
        return cea;
      }

      if(positionSolution.Augmentation == null)
      {
        return cea;
      }

      // An uncorrected solution from a non-RTX engine keeps the supplied values; only corrected
      // solutions or RTX solutions are raised.
      if(positionSolution.Augmentation.Solution == Augmentation.SolutionType.Uncorrected && 
        positionSolution.Augmentation.Engine != Augmentation.EngineType.RTX)
      {
        return cea;
      }

      // Either code correction was applied or the engine is RTX
      Axis2D ceaCopy = new Axis2D(cea);
      // Each case only raises a value to its floor and never lowers it. For example, Lite with
      // horizontal 0.10 gives 0.26, and with horizontal 0.40 stays at 0.40.
      switch (positionSolution.Augmentation.RTXPositionType)
        {
          case RTXType.Stinger:
            ceaCopy.Horizontal = Math.Max(cea.Horizontal, 0.50);
            ceaCopy.Vertical = Math.Max(cea.Vertical, 1.50);
            break;

          case RTXType.LiteL1:
            ceaCopy.Horizontal = Math.Max(cea.Horizontal, 0.50);
            ceaCopy.Vertical = Math.Max(cea.Vertical, 1.50);
            break;

          case RTXType.Lite:
            ceaCopy.Horizontal = Math.Max(cea.Horizontal, 0.26);
            ceaCopy.Vertical = Math.Max(cea.Vertical, 0.75);
            break;

          case RTXType.Standard:
            ceaCopy.Horizontal = Math.Max(cea.Horizontal, 0.04);
            ceaCopy.Vertical = Math.Max(cea.Vertical, 0.10);
            break;

          // RTXType.None keeps the copied values unchanged.
          case RTXType.None:
            break;
          // Any unlisted RTX type falls back to the most conservative floors, 0.50 horizontal and
          // 1.50 vertical.
          default:
            {
              ceaCopy.Horizontal = Math.Max(cea.Horizontal, 0.50);
              ceaCopy.Vertical = Math.Max(cea.Vertical, 1.50);
            }
            break;
        }
      return ceaCopy;
    }
    #endregion
  }
}
