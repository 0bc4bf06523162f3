using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using IdentManagerRegisterMode = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateTemplateTypeOfDBL.V12.Impl
{
    /// <summary>
    /// Net implementation for V12 decoration, used to adjust TemplateTypes of DBL: set to ANY or true
    /// </summary>
    internal class NetUpdateTemplateTypeOfDBLV12 : NetBaseV12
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
        /// Initializes a new instance of the <see cref="NetUpdateTemplateTypeOfDBLV12" /> class.
        /// </summary>
        /// <param name="createExchangeToDecorateForFLD">The create exchange to decorate for FLD.</param>
        /// <param name="factory">The factory.</param>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="errorFeedback">The error feedback</param>
        /// <exception cref="System.ArgumentNullException">
        /// identManager
        /// or
        /// compileUnit
        /// </exception>
        public NetUpdateTemplateTypeOfDBLV12(
                                Func<IExchangeNetV12> createExchangeToDecorateForFLD,
                                FactoryV12 factory,
                                IIdentManager identManager,
                                ICompileUnit compileUnit,
                                IErrorFeedback errorFeedback)
            : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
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
        /// Gets the ident manager.
        /// </summary>
        /// <value>
        /// The ident manager.
        /// </value>
        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }

        /// <summary>
        /// Updates the data. Obviously this is the chance to hook some content updates
        /// </summary>
        /// <returns>
        /// False in case of error. True otherwise
        /// </returns>
        protected override bool UpdateData()
        {
            bool result = true;

            // The registration is held while the parts are fixed and disposed before
            // base.UpdateData runs.
            using (IdentManager.Register(IdentManagerRegisterMode.UpdateToRoot))
            {
                foreach (PartBaseV12 part in Parts)
                {
                    // Parts from other factories skip the fix but still go through
                    // base.UpdateData.
                    if ((part) is InstrPartUpdateTemplateTypeOfDBLV12)
                    {
                        InstrPartUpdateTemplateTypeOfDBLV12 fblPart = (InstrPartUpdateTemplateTypeOfDBLV12)part;
                        result &= fblPart.FixMissingTemplateTypeValuesForDBLInstructions(IdentManager);
                    }                    
                }
            }

            // The base update runs after the template types are fixed, so it works on the
            // corrected parts.
            result &= base.UpdateData();
            return result;
        }

    }
}
