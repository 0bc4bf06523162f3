/*
 * Corrects the gate names of a V14 net's parts before the base net processing continues.
 * UpdateData builds an UpdateGateNameAlgo from the gate library and error feedback held here. It
 * selects the parts that implement IUpdateGateNamePart, such as those made by
 * FactoryUpdateGateNameV14, and lets the algorithm rewrite their names. It then returns the base
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.Algo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateGateName.V14.Impl
{
    /// <summary>
    /// Updates the gate name of parts.
    /// </summary>
    class NetUpdateGateNameV14 : NetBaseV14
   {
        /// <summary>
        /// The gate library handed to each UpdateGateNameAlgo. It is checked for null in the
        /// constructor, so a missing library fails when the net is built rather than later in
        /// UpdateData.
        /// </summary>
        private readonly FLDInterface.IFLDGateLib m_GateLib;
        
        #region constructors

        public NetUpdateGateNameV14(
                                        Func<IExchangeNetV14> createExchangeToDecorateForFLD,
                                        FactoryV14 factory,
                                        IErrorFeedback errorFeedback,
                                        FLDInterface.IFLDGateLib gateLib
                                    )
            : 
            base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            if (gateLib == null)
            {
                throw new ArgumentNullException("gateLib");
            }

            m_GateLib = gateLib;            
        }

        #endregion constructors

        

        /// <summary>
        /// A new algorithm object is made per call, but its name cache is static, so lookups done
        /// for earlier nets are reused. If Parts is null, the list is null and Update does nothing.
        /// </summary>
        protected override bool UpdateData()
        {
            // Step 1: collect all casted parts into a list of IUpdateInstructionNamePart
            var updateGateNameAlgo = new UpdateGateNameAlgo(m_GateLib, ErrorFeedback);

             // Casting fails intentionally for unknown parts, these parts are ignored.
            // ReSharper disable RedundantEnumerableCastCall
            // because  runtime performs a cast.
            List<IUpdateGateNamePart> listOfUpdateGateParts = Parts?
                                                                    .Where(part => part is IUpdateGateNamePart)
                                                                    .Select(part => part as IUpdateGateNamePart).ToList();
            // ReSharper restore RedundantEnumerableCastCall
            // Step 2: Update the parts.
            updateGateNameAlgo.Update(listOfUpdateGateParts);

            // Runs after the rename, so the base step sees the corrected gate names. Its result is
            // the method's result, since the rename reports problems only through ErrorFeedback.
            return base.UpdateData();

        }
    }

}
