using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class Propagation : IPropagation
    {
        #region Fields
        #region Private
        /// <summary>
        /// Each macro selector is optional; null means absent, and its getter throws until a value
        /// is assigned. Assigning null removes the selector again.
        /// </summary>
        private IPropagationMacroSelector m_CorrectionMacroSelector;
        private IPropagationMacroSelector m_PropagationMacroSelector;
        private IPropagationMacroSelector m_SimulationMacroSelector;
        private IPropagationMacroSelector m_EliminationMacroSelector;
        #endregion
        #endregion

        #region Properties
        #region Public
        /// <summary>
        /// Name of signature, that is supplied by the declared parameter (back tracing)
        /// </summary>
        public string BSignatureName { get; set; }

        public bool IsPropagationOfType(TypeClass parameterSrcType, TypeClass parameterDestType)
        {
            // Both ends must match; ANY on the propagation side accepts any parameter type. For
            // example, a source of ANY and a destination of INT match the pair (BOOL, INT) but not
            // (BOOL, BOOL).
            return TypeMatches(SourceDataType, parameterSrcType) &&
                   TypeMatches(DestinationDataType, parameterDestType);
        }

        /// <summary>
        /// Name of coded argument, that is supplied by the declared parameter
        /// </summary>
        public string CodedVariable { get; set; }

        /// <summary>
        /// Gets / Sets the description of the correction macro
        /// </summary>
        public IPropagationMacroSelector CorrectionMacroSelector
        {
            get
            {
                if (!HasCorrectionMacroSelector)
                {
                    throw new InvalidOperationException("This Propagation has no CorrectionMacroSelector");
                }
                return m_CorrectionMacroSelector;
            }
            set { m_CorrectionMacroSelector = value;}
        }

        /// <summary>
        /// True, when the macro selector for overriding the propagated control is available or false when not.
        /// </summary>
        public bool HasCorrectionMacroSelector
        {
            get
            {
                return m_CorrectionMacroSelector != null;
            }
        }

        /// <summary>
        /// True, when the macro selector for backtracing is available or false when not.
        /// </summary>
        public bool HasPropagationMacroSelector
        {
            get { return (m_PropagationMacroSelector != null); }
        }

        /// <summary>
        /// Gets / sets the macro selector for backtracing of nonsymetrically propagated parameters
        /// </summary>
        public IPropagationMacroSelector PropagationMacroSelector
        {
            get
            {
                if (!HasPropagationMacroSelector)
                {
                    throw new InvalidOperationException("This Propagation has no PropagationMacroSelector");
                }
                return m_PropagationMacroSelector;
            }
            set { m_PropagationMacroSelector = value; }
        }

        /// <summary>
        /// True, when the macro selector for simulating the controlled value is available or false when not.
        /// </summary>
        public bool HasSimulationMacroSelector
        {
            get
            {
                return m_SimulationMacroSelector != null;
            }
        }

        /// <summary>
        /// Gets / sets the description of the simulation macro
        /// </summary>
        public IPropagationMacroSelector SimulationMacroSelector
        {
            get
            {
                if (!HasSimulationMacroSelector)
                {
                    throw new InvalidOperationException("This Propagation has no SimulationMacroSelector");
                }
                return m_SimulationMacroSelector;
            }
            set { m_SimulationMacroSelector = value;}
        }
        /// <summary>
        /// True, when the macro selector for eliminating the propagated control is available or false when not.
        /// </summary>
        public bool HasEliminationMacroSelector
        {
            get
            {
                return m_EliminationMacroSelector != null;
            }
        }

        /// <summary>
        /// Gets / sets the description of the Elimination macro
        /// </summary>
        public IPropagationMacroSelector EliminationMacroSelector
        {
            get
            {
                if (!HasEliminationMacroSelector)
                {
                    throw new InvalidOperationException("This Propagation has no EliminationMacroSelector");
                }
                return m_EliminationMacroSelector;
            }
            set { m_EliminationMacroSelector = value;}
        }

        public TypeClass SourceDataType { get; set; }

        public TypeClass DestinationDataType { get; set; }

        public PropagationType PropagationType { get; set; }

        public string PropagationMacroTable { get; set; }

        private bool TypeMatches(TypeClass propagationSrcType, TypeClass parameterSrcType)
        {
            // Only the propagation side acts as a wildcard; an ANY parameter type matches only a
            // propagation type that is itself ANY.
            return propagationSrcType == TypeClass.ANY || propagationSrcType == parameterSrcType;
        }
        #endregion
        #endregion
    }
}
