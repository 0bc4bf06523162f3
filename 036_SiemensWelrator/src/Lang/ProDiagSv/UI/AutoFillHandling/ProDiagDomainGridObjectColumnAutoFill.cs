using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.UI.Controls.Grid.Editing;


namespace Siemens.Welrator.Lang.ProDiagSv.UI.AutoFillHandling
{
    /// <summary>
    /// Implementation of IDomainGridObjectColumnAutoFill
    /// to load the IDomainGridObjectColumnAutofill for Diag supervision if injected
    /// or new ProDiagDomainGridObjectColumnAutoFillDefault as default to swallow the exceptions.
    /// </summary>
    public class ProDiagDomainGridObjectColumnAutoFill : IDomainGridObjectColumnAutoFill
    {
        private readonly IDomainGridObjectColumnAutoFill m_DomainGridObjectColumnAutoFill;

        /// <summary>Initializes a new instance of the <see cref="ProDiagDomainGridObjectColumnAutoFill" /> class.</summary>
        /// <param name="workingContext">The working context.</param>
        /// <exception cref="ArgumentNullException">workingContext</exception>
        public ProDiagDomainGridObjectColumnAutoFill(IWorkingContext workingContext)
        {
            // The context is required because the auto-fill service is loaded from its DLC
            // manager.
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // try to get the injected sv autofill dlc
            // ReSharper disable InvertIf
            this.m_DomainGridObjectColumnAutoFill = workingContext.DlcManager.Load("Siemens.Simatic.Lang.ProDiagSv.UI.AutoFillHandling.SupervisionColumnAutoFill", false) as IDomainGridObjectColumnAutoFill
                                                    ?? new ProDiagDomainGridObjectColumnAutoFillDefault();
            // ReSharper restore InvertIf
        }

        /// <summary>Executes the automatic-filling operation</summary>
        /// <param name="sourceObject">The source object (the one being copied from)</param>
        /// <param name="targetObject">The target object (the one being copied to)</param>
        /// <param name="repetitionCount">The index of the row range to which we are expanding/auto-filling to</param>
        /// <param name="attributeIds">
        /// The attribute ids we are copying. This method call is for a single attribute id normally. This
        /// parameter is provided for possible handling of special relationship between the attribute being ex-filled with others.
        /// </param>
        void IDomainGridObjectColumnAutoFill.AutoFillExecute(IDomainGridObject sourceObject, IDomainGridObject targetObject, int repetitionCount, IList<string> attributeIds)
        {
            this.m_DomainGridObjectColumnAutoFill.AutoFillExecute(sourceObject, targetObject, repetitionCount, attributeIds);
        }

        /// <summary>Determines whether the auto fill is allowed for the specified source objects.</summary>
        /// <param name="sourceObjects">The source objects.</param>
        /// <param name="targetObjects">The target objects.</param>
        /// <param name="attributeIds">The attribute ids.</param>
        /// <param name="rowCountMarginGrid">The row count margin grid.</param>
        /// <param name="insertMode">if set to <c>true</c> [insert mode].</param>
        /// <returns>wether autofill allowed or not</returns>
        bool IDomainGridObjectColumnAutoFill.IsAutoFillAllowed(IList<IDomainGridObject> sourceObjects, IList<IDomainGridObject> targetObjects, IList<string> attributeIds, int rowCountMarginGrid, bool insertMode)
        {
            return this.m_DomainGridObjectColumnAutoFill.IsAutoFillAllowed(sourceObjects, targetObjects, attributeIds, rowCountMarginGrid, insertMode);
        }

        /// <summary>Determines whether this supervision autofill is responsible for the specified attribute identifiers.</summary>
        /// <param name="attributeIds">The attribute ids.</param>
        /// <returns>wether the column autofill handler is responsible or not</returns>
        bool IDomainGridObjectColumnAutoFill.IsResponsible(IList<string> attributeIds)
        {
            return this.m_DomainGridObjectColumnAutoFill.IsResponsible(attributeIds);
        }
    }
}
