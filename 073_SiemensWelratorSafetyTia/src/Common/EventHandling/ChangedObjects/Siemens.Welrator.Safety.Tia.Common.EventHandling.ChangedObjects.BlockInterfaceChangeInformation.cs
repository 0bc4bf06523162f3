/*
 * Holds one immutable record of a change to a block interface element and turns it into a readable
 * sentence. The full constructor requires both the element and the changed data. The short
 * constructor leaves the changed data and both values empty. In either case a null old or new
 * value is stored as an empty string, so Description never meets null. Description is rebuilt on
 * every read by the virtual GetDescription, which a subclass may override.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using System;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects
{
    internal class BlockInterfaceChangeInformation : IBlockInterfaceChangeInformation
    {

        public ChangeOperation OperationOfChange { get; }

        public string ChangedElement { get; }

        public string ChangedData { get; }

        public string OldValue { get; }

        public string NewValue { get; }

        public string Description => this.GetDescription();

        public BlockInterfaceChangeInformation(string changedElement, ChangeOperation operationOfChange, string changedData, string oldValue = null, string newValue = null)
        {
            this.ChangedElement = changedElement ?? throw new ArgumentNullException(nameof(changedElement));
            this.ChangedData = changedData ?? throw new ArgumentNullException(nameof(changedData));
            this.OperationOfChange = operationOfChange;
            // Storing empty strings here means GetDescription treats a missing value and an empty
            // one alike.
            this.OldValue = oldValue ?? string.Empty;
            this.NewValue = newValue ?? string.Empty;
        }

        public BlockInterfaceChangeInformation(string changedElement, ChangeOperation operationOfChange)
        {
            this.ChangedElement = changedElement ?? throw new ArgumentNullException(nameof(changedElement));
            this.ChangedData = string.Empty;
            this.OperationOfChange = operationOfChange;
            this.OldValue = string.Empty;
            this.NewValue = string.Empty;
        }

        protected virtual string GetDescription()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("'{0}' of '{1}'", this.OperationOfChange.ToString(), this.ChangedElement);
            // Changed data is left out of the sentence when it is empty, as it always is after the
            // short constructor.
            if(!string.IsNullOrEmpty(this.ChangedData))
            {
                sb.AppendFormat(" of data '{0}' ", this.ChangedData);

            }
            // The range is printed when at least one side is non-empty, so old 'Bool' with an
            // empty new value still gives ' from Bool to '.
            if(!string.IsNullOrEmpty(this.OldValue) || !string.IsNullOrEmpty(this.NewValue))
            {
                sb.AppendFormat(" from {0} to {1}", this.OldValue, this.NewValue);
            }

            return sb.ToString();
        }
    }
}
