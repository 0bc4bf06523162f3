/*
 * Event data naming one changed attribute by its id string, fixed at construction and stored
 * unchecked, null included.
 */
using System;

namespace Siemens.Welrator.Safety.Interface
{
    public class ProcessingBlockAttributeChangedEventArgs : EventArgs
    {
        public String ChangedAttributeId { get; }

        public ProcessingBlockAttributeChangedEventArgs(String changedAttributeId)
        {
            ChangedAttributeId = changedAttributeId;
        }
    }
}
