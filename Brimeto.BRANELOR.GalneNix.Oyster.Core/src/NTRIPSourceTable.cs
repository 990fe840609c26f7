/*
 * Exposes a list of source-table entries as a read-only view; callers cannot add or remove entries
 * through it, but later changes to the passed list still show.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brimeto.BRANELOR.GalneNix.CoralReef;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Core
{
    public class NTRIPSourceTable
    {
        #region Public Properties
        public ReadOnlyCollection<NTRIPSourceTableEntry> Entries { get; private set; }
        #endregion

        #region ClassLifeCycle Methods
        public NTRIPSourceTable(List<NTRIPSourceTableEntry> entries)
        {
            Entries = new ReadOnlyCollection<NTRIPSourceTableEntry>(entries);
        }
        #endregion
    }
}
