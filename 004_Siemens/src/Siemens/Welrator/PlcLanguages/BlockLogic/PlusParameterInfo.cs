#region Usings

using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.MC7plus.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using TypeClass_e = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implements the <see cref="IPlusParameterInfo"/> interface.
    /// </summary>
    internal class PlusParameterInfo : IPlusParameterInfo
    {
        private readonly TypeResolver m_TypeResolver;

        #region Constructors

        /// <summary>
        /// Constructor of the class
        /// </summary>
        public PlusParameterInfo()
        {
            // The default describes a read-only ICONST with no index and an undefined type.
            this.Type = PlusParamType.ICONST;
            this.Index = -1;
            this.ParamMode = Mode.READ_ONLY;
            m_TypeResolver = ExplicitTypeResolver.Undef;
        }

        public PlusParameterInfo(PlusParamType type, int index, bool isWriteAccess, bool isReadAccess, TypeResolver typeResolver, Mode mode = Mode.READ_ONLY)
        {
            m_TypeResolver = typeResolver;
            this.Type = type;
            this.Index = index;
            this.ParamMode = mode;
            this.IsWriteAccess = isWriteAccess;
            this.IsReadAccess = isReadAccess;
        }

        #endregion

        #region Accessors

        #region IPlusParameterInfo Members

        /// <summary>
        /// Gets the parameter mode (read-only, call by reference)
        /// </summary>
        public Mode ParamMode
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the write access of the parameter.
        /// </summary>
        public bool IsWriteAccess { get; private set; }

        /// <summary>
        /// Gets the read access of the parameter.
        /// </summary>
        public bool IsReadAccess { get; private set; }


        /// <summary>
        /// The resolver decides the type: fixed, taken from an instruction type slot, or mapped
        /// from that slot's type.
        /// </summary>
        public TypeClass GetTypeClass(IReadOnlyList<TypeClass> instructionTypes)
        {
            return m_TypeResolver.GetType(instructionTypes);
        }
        #endregion
            
            /// <summary>
            /// index of this parameter
            /// </summary>
        public int Index
        {
            get;
            private set;
        }

        /// <summary>
        /// Indicates the index to the additional type reference or -1
        /// </summary>
        public int RefTypeNumber
        {
            get
            {
                // Only referenced resolvers, including mapped ones, point at a type slot; all
                // others report -1.
                if (m_TypeResolver is ReferencedTypeResolver refTypeResolver)
                    return refTypeResolver.RefType;
                return -1; // Only e.g. ICONST
            }
        }
        
        /// <summary>
        /// Type of plus parameter
        /// </summary>
        public PlusParamType Type
        {
            get;
            private set;
        }

        public TypeClass PredefinedType
        {
            get
            {
                // Only an explicit resolver has a type independent of the instruction, so null
                // instruction types are passed safely here.
                if (m_TypeResolver is ExplicitTypeResolver explicitTypeResolver)
                {
                    return explicitTypeResolver.GetType(null);
                }
                return TypeClass_e.Undef;
            }
        }
        #endregion

    }
}
