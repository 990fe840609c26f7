namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
  #region IBasicData

  /// <summary>
  /// Basic data carries its validity and timestamp from IPublishable.
  /// </summary>
  public partial interface IBasicData : IPublishable
  {

  }

  #endregion
}
