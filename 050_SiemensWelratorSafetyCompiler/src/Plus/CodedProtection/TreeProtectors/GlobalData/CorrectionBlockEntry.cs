/*
 * Holds, for one global value, the context element it is read through and the one it is written
 * through. All four properties are set only in the constructors and do not change afterwards.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData 
{
    internal class CorrectionBlockEntry : ICorrectionBlockEntry 
    {
        public CorrectionBlockEntry(
          IGlobalContextElement readElement,
          IGlobalContextElement writeElement,
          IEvtalinbleValue associatedGlobalValue) 
        {
          this.ReadElement = readElement;
          this.WriteElement = writeElement;
          this.IsReadOnly = false;
          this.AssociatedGlobalValue = associatedGlobalValue;
        }

        /// <summary>
        /// Read-only form: the one element fills both ReadElement and WriteElement, and IsReadOnly
        /// is true, unlike the two-element form.
        /// </summary>
        public CorrectionBlockEntry(
          IGlobalContextElement readOnlyElement,
          IEvtalinbleValue associatedGlobalValue) 
        {
          this.ReadElement = readOnlyElement;
          this.WriteElement = readOnlyElement;
          this.IsReadOnly = true;
          this.AssociatedGlobalValue = associatedGlobalValue;
        }

        public IGlobalContextElement ReadElement { get; }

        public IGlobalContextElement WriteElement { get; }

        public bool IsReadOnly { get; }

        public IEvtalinbleValue AssociatedGlobalValue { get; }
    }
}
