/*
 * Computes the five constants K1 to K5 from one tracer description: its coded tracer values,
 * uncoded tracer ids, tracer b-signatures and its Vke b-signature. CalculateConstant dispatches
 * through a map built once per instance. Each call recomputes its constant, and nothing is cached.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer
{
    internal class TracerCalculation : ITracerCalculation
    {
		private readonly Dictionary<ConstantType, Func<ITracerDescription, long>> m_CalculationMap;

        internal TracerCalculation()
        {
            m_CalculationMap = new Dictionary<ConstantType, Func<ITracerDescription, long>>
                                   {
                                       { ConstantType.K1, tracerDescription => CalculateK1(tracerDescription) },
                                       { ConstantType.K2, tracerDescription => CalculateK2(tracerDescription) },
                                       { ConstantType.K3, tracerDescription => CalculateK3(tracerDescription) },
                                       { ConstantType.K4, tracerDescription => CalculateK4(tracerDescription) },
                                       { ConstantType.K5, tracerDescription => CalculateK5(tracerDescription) }
                                   };
        }

        /// <summary>
        /// A ConstantType outside K1 to K5 makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        public long CalculateConstant(ConstantType constantType, ITracerDescription tracerDescription)
        {
            return m_CalculationMap[constantType](tracerDescription);
        }

        private long CalculateK1(ITracerDescription tracerDescription)
        {
            // The mask keeps the low 12 bits of 0x7B35 plus the Vke signature, so the XOR changes
            // only bits 0 to 11 of the IfBAkt value before it is subtracted from IfBCondition.
            return tracerDescription.GetCodedTracerValue(TracerExpectationType.IfBCondition)
                    - (tracerDescription.GetCodedTracerValue(TracerExpectationType.IfBAkt) ^ ((0x7B35 + tracerDescription.VkeBSignature.BSignatureValue) & 4095));
        }

        private long CalculateK2(ITracerDescription tracerDescription)
        {
            return tracerDescription.GetCodedTracerValue(TracerExpectationType.IfBThen) ^ tracerDescription.GetCodedTracerValue(TracerExpectationType.IfBCondition);
        }

        private long CalculateK3(ITracerDescription tracerDescription)
        {
            return tracerDescription.GetCodedTracerValue(TracerExpectationType.IfBFi) - tracerDescription.GetCodedTracerValue(TracerExpectationType.IfBThen);
        }

        private long CalculateK4(ITracerDescription tracerDescription)
        {
            // By C# precedence & binds before ^, and + before the trailing ^, so this evaluates as
            // ((IfBAkt ^ (Vke & 4095)) + K1) ^ IfBElse.
            return (tracerDescription.GetCodedTracerValue(TracerExpectationType.IfBAkt) ^ tracerDescription.VkeBSignature.BSignatureValue & 4095) 
                       + CalculateK1(tracerDescription) ^ tracerDescription.GetCodedTracerValue(TracerExpectationType.IfBElse);
        }

        private long CalculateK5(ITracerDescription tracerDescription)
        {
            // With TracerDescription's coding of id * 0x7B35 + signature, this equals coded IfBFi
            // minus coded IfBElse. For example, ids 5 and 3 with signatures 40 and 10 give 2 *
            // 0x7B35 + 30.
            return (tracerDescription.GetUncodedTracerId(TracerExpectationType.IfBFi)
                        - tracerDescription.GetUncodedTracerId(TracerExpectationType.IfBElse)) * 0x7B35
                       - tracerDescription.GetTracerBSignature(TracerExpectationType.IfBElse).BSignatureValue
                       + tracerDescription.GetTracerBSignature(TracerExpectationType.IfBFi).BSignatureValue;
        }
    }
}
