/*
 * Represents one instruction usage, identified by net id and uid, and gives access to its template
 * value handler, compiler selector and implementation logic. All three are built lazily from one
 * shared init container, and the implementation logic receives the same handler and selector
 * instances this class exposes. SetTemplateValuesCompilerAndImplementation applies new template
 * values and a new selector, then re-derives the implementation. All three steps run inside one
 * transaction obtained from the container's delegate. The order matters:
 * UpdateImplementationDetails reads the values and selector stored just before it, so reversing
 * the steps would classify against stale input.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    internal class InstructionUsage : IInstructionUsage
    {
        private readonly InstructionUsageInitContainer m_InitContainer;
        /// <summary>
        /// Each call returns a new disposable scope; the using block disposes it after the three
        /// updates, including when one of them throws.
        /// </summary>
        private readonly Func<IDisposable> m_Transaction;

        private IPrivateCompilerSelector m_PrivateCompilerSelector;
        private ITemplateValueHandler m_TemplateValueHandler;
        private IInstructionImplementation m_Implementation;

        public InstructionUsage(InstructionUsageInitContainer initContainer)
        {
            this.m_InitContainer = initContainer;
            this.m_Transaction = initContainer.Transaction;
            this.NetId = initContainer.NetId;
            this.UId = initContainer.UId;
        }

        public int NetId { get; }

        public int UId { get; }

        /// <summary>
        /// Created on first access and then reused, so every caller shares the same selector
        /// instance.
        /// </summary>
        public IPrivateCompilerSelector PrivateCompilerSelector => this.m_PrivateCompilerSelector ??
                                                                   (this.m_PrivateCompilerSelector =
                                                                       new PrivateCompilerSelector(
                                                                           this.m_InitContainer));

        public ITemplateValueHandler TemplateValueHandler => this.m_TemplateValueHandler ??
                                                             (this.m_TemplateValueHandler =
                                                                 new TemplateValueHandler(this.m_InitContainer));

        /// <summary>
        /// Forcing TemplateValueHandler and PrivateCompilerSelector here makes the implementation
        /// share the instances cached in this object.
        /// </summary>
        public IInstructionImplementation InstructionImplementation => this.m_Implementation ??
                                                                       (this.m_Implementation =
                                                                           new InstructionImplementation(
                                                                               this.m_InitContainer,
                                                                               this.TemplateValueHandler,
                                                                               this.PrivateCompilerSelector));

        /// <summary>
        /// Updates are applied in a fixed order inside one transaction: template values, then the
        /// selector, then the derived implementation details.
        /// </summary>
        public void SetTemplateValuesCompilerAndImplementation(
            IList<TemplateValue> templateValues,
            string privateCompilerSelector)
        {
            using (this.m_Transaction())
            {
                this.TemplateValueHandler.SetTemplateValues(templateValues);
                this.PrivateCompilerSelector.SetPrivateCompilerSelector(privateCompilerSelector);
                this.InstructionImplementation.UpdateImplementationDetails();
            }
        }
    }
}
