/*
 * Builds the decorators for a V14 net's elements. Only instruction parts get a specialised type,
 * InstrPartCopyTempValuesFromIInstToPartV14, which NetCopyTempValuesFromIInstToPartV14 looks for
 * when it copies template values. References, parts, call parts and wires get the plain base
 * decorators. Each method passes the net and the lazy exchange delegate through unchanged.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.V14.Impl
{
    internal class FactoryCopyTempValuesFromIInstToPartV14 : FactoryV14
    {
        #region construction
        public FactoryCopyTempValuesFromIInstToPartV14()
        { }
        #endregion construction

        #region properties overrides
        /// <summary>
        /// Plain base decorator, since references take no part in copying template values.
        /// </summary>
        public override ReferenceBaseV14 GetNewReferenceBase(NetBaseV14 netBase
                                                           , Func<IExchangeReferenceV14> createReferenceExchangeToDecorate
                                                             )
        {
            return new ReferenceBaseV14(netBase
                                      , createReferenceExchangeToDecorate
                                       );
        }

        /// <summary>
        /// Plain parts get the base decorator and are therefore skipped by the net's template copy.
        /// </summary>
        public override PartBaseV14 GetNewPartBase(NetBaseV14 netBase
                                                 , Func<IExchangePartV14> createPartExchangeToDecorate
                                                  )
        {
            return new PartBaseV14(netBase
                                 , createPartExchangeToDecorate
                                  );
        }

        /// <summary>
        /// Call parts also stay on the base decorator.
        /// </summary>
        public override CallPartBaseV14 GetNewCallPartBase(NetBaseV14 netBase
                                                         , Func<IExchangeCallPartV14> createCallPartExchangeToDecorate
                                                          )
        {
            return new CallPartBaseV14(netBase
                                     , createCallPartExchangeToDecorate
                                      );
        }

        /// <summary>
        /// The only override that returns the specialised part. Without it, the type check in
        /// NetCopyTempValuesFromIInstToPartV14.UpdateData would not match instruction parts created
        /// by this factory.
        /// </summary>
        public override InstructionPartBaseV14 GetNewInstructionPartBase(NetBaseV14 netBase
                                                                       , Func<IExchangeInstructionPartV14> createInstructionPartExchangeToDecorate
                                                                        )
        {
            return new InstrPartCopyTempValuesFromIInstToPartV14(netBase
                                                               , createInstructionPartExchangeToDecorate
                                                                );
        }

        /// <summary>
        /// Wires keep the plain decorator as well.
        /// </summary>
        public override WireBaseV14 GetNewWireBase(NetBaseV14 netBase
                                                 , Func<IExchangeWireV14> crateWireExchangeToDecorate
                                                  )
        {
            return new WireBaseV14(netBase
                                 , crateWireExchangeToDecorate
                                  );
        }
        #endregion
    }
}
