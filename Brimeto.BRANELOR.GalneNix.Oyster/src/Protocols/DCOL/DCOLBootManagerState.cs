/*
 * Base for each boot step. The context sets Param and Context, then calls Change to enter the
 * step, and calls OnFinished when leaving it; OnFinished does nothing unless overridden.
 */
namespace Brimeto.BRANELOR.GalneNix.Oyster.Protocols.DCOL
{
    public abstract class DCOLBootManagerState
    {
        #region Constructor
        public DCOLBootManagerState() { }

        public DCOLBootManagerState(DCOLBootManagerStateData stateData)
        {
            // The context's Change overwrites this value with the parameter passed to it.
            Param = stateData; 
        }
        #endregion

        #region Public Methods
        public abstract void Change();
         
        public virtual void OnFinished()
        {
        }

        #endregion

        #region Public Properties

        public DCOLBootManagerStateData Param { get; set; }

        public IDCOLBootManagerContext Context { get; set; }

        #endregion
    }
}
