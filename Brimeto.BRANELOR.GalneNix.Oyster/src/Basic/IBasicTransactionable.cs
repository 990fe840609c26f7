namespace Brimeto.BRANELOR.GalneNix.Oyster.Basic
{
    /// <summary>
    /// Interface to implemented by classes which wish to flow transactionID through the system
    /// </summary>
    public interface IBasicTransactionable
    {
        /// <summary>
        /// User-defined transaction identifier
        /// </summary>
        /// <remarks>
        /// Used to track responses to user-defined Basic send/request transactions
        /// </remarks>
        int TransactionID { get; set; }
    }
}
