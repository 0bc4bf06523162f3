using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Determiner;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Calculation
{
    /// <summary>
    /// Implements the <see cref="CalculationStrategyBase"/> for If with constant value, e.g.
    /// <para>If if(1)</para>
    /// <para>If if(2)</para>
    /// <para>If if(3)</para>
    /// <para>If if(4)</para>
    /// <para>If if(5)</para>
    /// </summary>
    internal class IfConstantStrategy : CalculationStrategyBase
    {
        /// <summary>
        /// Shared across all constant strategies created by the factory.
        /// </summary>
        private readonly ITracerCalculation m_TracerCalculation;

        /// <summary>
        /// Combines the <see cref="IfElementType"/> with the needed passed <see cref="ConstantType"/>.
        /// </summary>
        private readonly Dictionary<IfElementType, ConstantType> m_ConstantMap = new Dictionary<IfElementType, ConstantType>
        {
            { IfElementType.If1, ConstantType.Value1 },
            { IfElementType.If2, ConstantType.Value2 },
            { IfElementType.If3, ConstantType.Value3 },
            { IfElementType.If4, ConstantType.Value4 },
            { IfElementType.If5, ConstantType.Value5 },
        };

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="libraryIdentifierMappingNameConventions"></param>
        /// <param name="libraryIdentifierMappingFactory"></param>
        /// <param name="tracerCalculation"></param>
        /// <param name="ifElementType"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public IfConstantStrategy(ILibraryIdentifierMappingNameConventions libraryIdentifierMappingNameConventions, ILibraryIdentifierMappingFactory libraryIdentifierMappingFactory, ITracerCalculation tracerCalculation, IfElementType ifElementType) : base(libraryIdentifierMappingNameConventions, libraryIdentifierMappingFactory, ifElementType)
        {
            // Checked after the base constructor has validated its own arguments.
            if (tracerCalculation is null)
            {
                throw new ArgumentNullException(nameof(tracerCalculation));
            }

            m_TracerCalculation = tracerCalculation;
        }

        /// <summary>
        /// <see cref="CalculationStrategyBase.CalculateConstant"/>
        /// </summary>
        /// <param name="ifElement"></param>
        /// <returns></returns>
        protected override long CalculateConstant(IIfElement ifElement)
        {
            // The constant type is chosen by this strategy's if type, and the result depends on
            // the if element's tracer description, so that description must already hold its
            // tracer values.
            return m_TracerCalculation.CalculateConstant(m_ConstantMap[IfElementType], ifElement.TracerDescription);
        }
    }
}
