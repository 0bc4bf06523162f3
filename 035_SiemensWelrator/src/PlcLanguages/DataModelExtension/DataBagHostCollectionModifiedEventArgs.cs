using System;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    /// <summary>
    /// A data bag was added to or removed from its host's collection; <see cref="FromUndo"/> tells whether
    /// the change came with an undo or redo (the business logic's update) rather than with a read.
    /// </summary>
    public class DataBagHostCollectionModifiedEventArgs : EventArgs
    {
        public DataBagHostCollectionModifiedEventArgs(bool isAdded, bool fromUndo, IExtensionDataBag dataBag)
        {
            IsAdded = isAdded;
            FromUndo = fromUndo;
            DataBag = dataBag;
        }

        public bool IsAdded { get; }

        public bool DataBagRemoved => !IsAdded;

        public bool FromUndo { get; }

        /// <summary>The added data bag; null for a removal.</summary>
        public IExtensionDataBag DataBag { get; }
    }
}
