using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateTemplateTypeOfDBL.V12.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateTemplateTypeOfDBL.V12
{
    /// <summary>
    /// Used to perform updates at the toplevel: Updates FLDs of prior V12 to V12, the netparser is used.
    /// </summary>
    internal class FLDUpdateTemplateTypeOfDBLV12 : FLDBaseV12
    {
        /// <summary>
        /// The ident manager
        /// </summary>
        private IIdentManager m_IdentManager;

        /// <summary>
        /// The compile unit
        /// </summary>
        private ICompileUnit m_CompileUnit;

        /// <summary>
        /// Initializes a new instance of the <see cref="FLDUpdateTemplateTypeOfDBLV12" /> class.
        /// </summary>
        /// <param name="errorFeedback">The error feedback</param>
        /// <param name="fldExchangeToDecorate">The exchange to decorate.</param>
        /// <param name="identManager">The identifier manager.</param>
        /// <param name="compileUnit">The compile unit.</param>
        /// <exception cref="System.ArgumentNullException">
        /// identManager
        /// or
        /// compileUnit
        /// </exception>
        public FLDUpdateTemplateTypeOfDBLV12(
                                IErrorFeedback errorFeedback,
                                IExchangeFLDContentV12 fldExchangeToDecorate,
                                IIdentManager identManager,
                                ICompileUnit compileUnit)
            : base(errorFeedback, fldExchangeToDecorate)
        {
            // The nets this creates read instructions through the ident manager and need the
            // compile unit, so both are required.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }

            m_IdentManager = identManager;
            m_CompileUnit = compileUnit;
        }

        /// <summary>
        /// Gets the new base net.
        /// </summary>
        /// <returns>Dedicated net to update DBL in UT1</returns>
        protected override NetBaseV12 GetNewBaseNet()
        {
            // Each call builds a new net decorator; the delegate creates the target net from the
            // decorated content only when it is invoked.
            return new NetUpdateTemplateTypeOfDBLV12(
                                        () =>
                                        {
                                            return FldExchangeToDecorate.AddNet();
                                        },
                                        new FactoryUpdateTemplateTypeOfDBLV12(),
                                        m_IdentManager,
                                        m_CompileUnit,
                                        ErrorFeedback); 
        }
    }
}
