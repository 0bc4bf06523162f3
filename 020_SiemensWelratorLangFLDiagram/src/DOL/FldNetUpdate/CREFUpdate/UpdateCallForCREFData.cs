/*
 * Holds the state for updating one call part, with the old side, the new side and the parameter
 * mapping kept together. The old part and its derived values are captured once in the constructor.
 * The new call part is attached later through SetNewCallPart, which also derives the new block
 * interface info. Callers fill ParameterRelationList and assign OldParameterNumToNewParameterNum.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.ParameterMatching;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFUpdate
{
    internal class UpdateCallForCREFData
    {
        IFLDNetUpdatePart m_OldPart;
        IBlockInterfaceInfoInternal m_OldBlockInterfaceInfo;
        IBlockInterfaceInfoInternal m_NewBlockInterfaceInfo;
        ITypeOperand m_TypeOperand;
        BlockClass m_OldBlockType;
        IFLDNetUpdateCallPart m_NewCallPart;
        IIdent m_Instance;
        IFLDNetUpdateReference m_OldInstance;
        IFLDNetUpdateReference m_OldCodeblock;
        ICallUpdateConfiguration m_CallUpdateConfiguration;
        IList<NewParaNumRelation> m_OldParameterNumToNewParameterNum;
        IList<ParameterRelation> m_ParameterRelationList = new List<ParameterRelation>();

        /// <summary>
        /// configuration is required, but oldPart may be null, in which case every derived field is
        /// null and the old block type is Unknown. A non-null oldPart must be a call part, because
        /// OldCallPart casts it directly and any other part throws InvalidCastException here.
        /// </summary>
        public UpdateCallForCREFData(IFLDNetUpdatePart oldPart, ICallUpdateConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            m_OldPart = oldPart;
            m_CallUpdateConfiguration = configuration;
            // The as casts yield null when BlockIF or the code block's Ident is not of the
            // requested interface type, and a null interface info gives BlockClass.Unknown below.
            m_OldBlockInterfaceInfo = OldCallPart == null ? null : OldCallPart.BlockIF as IBlockInterfaceInfoInternal;
            m_TypeOperand = OldCallPart == null || OldCallPart.CodeBlock == null ? null : OldCallPart.CodeBlock.Ident as ITypeOperand;
            m_OldBlockType = OldBlockInterfaceInfo == null ? BlockClass.Unknown : OldBlockInterfaceInfo.BlockType;
            m_Instance = OldCallPart == null || OldCallPart.DataBlock == null ? null : OldCallPart.DataBlock.Ident;
            m_OldInstance = OldCallPart != null ? OldCallPart.DataBlock : null;
            m_OldCodeblock = OldCallPart != null ? OldCallPart.CodeBlock : null;
        }

        public IFLDNetUpdatePart OldPart
        {
            get
            {
                return m_OldPart;
            }
        }

        public IFLDNetUpdateCallPart OldCallPart
        {
            get
            {
                return (IFLDNetUpdateCallPart)m_OldPart;
            }
        }

        public IBlockInterfaceInfoInternal OldBlockInterfaceInfo
        {
            get
            {
                return m_OldBlockInterfaceInfo;
            }
        }

        public ITypeOperand TypeOperand
        {
            get
            {
                return m_TypeOperand;
            }
        }

        public BlockClass OldBlockType
        {
            get
            {
                return m_OldBlockType;
            }
        }

        /// <summary>
        /// OldBlockType is fixed at construction from the old interface info, whereas this reads
        /// the block type from the type operand on each access, so the two need not match.
        /// </summary>
        public BlockClass CurrentBlockType
        {
            get
            {
                return TypeOperand != null ? TypeOperand.BlockType : BlockClass.Unknown;
            }
        }

        public IFLDNetUpdateCallPart NewCallPart
        {
            get
            {
                return m_NewCallPart;
            }
        }

        public IFLDNetUpdateReference OldInstance
        {
            get
            {
                return m_OldInstance;
            }
        }

        /// <summary>
        /// Dereferences NewCallPart, so SetNewCallPart must have been called with a non-null part
        /// before this is read.
        /// </summary>
        public IFLDNetUpdateReference NewInstance
        {
            get
            {
                return NewCallPart.DataBlock;
            }
        }

        public IFLDNetUpdateReference OldCodeBlock
        {
            get
            {
                return m_OldCodeblock;
            }
        }

        public IBlockInterfaceInfoInternal NewBlockInterfaceInfo
        {
            get
            {
                return m_NewBlockInterfaceInfo;
            }
        }

        /// <summary>
        /// Starts empty and is returned as the same list object, so callers add relations to it
        /// directly.
        /// </summary>
        public IList<ParameterRelation> ParameterRelationList
        {
            get
            {
                return m_ParameterRelationList;
            }
        }

        public ICallUpdateConfiguration Configuration
        {
            get
            {
                return m_CallUpdateConfiguration;
            }
        }

        public IIdent InstanceIdent
        {
            get
            {
                return m_Instance;
            }
        }

        /// <summary>
        /// Null until a caller assigns it; the constructor doesn't set it.
        /// </summary>
        public IList<NewParaNumRelation> OldParameterNumToNewParameterNum
        {
            get
            {
                return m_OldParameterNumToNewParameterNum;
            }
            set
            {
                m_OldParameterNumToNewParameterNum = value;
            }
        }

        /// <summary>
        /// Passing null clears both the new part and its interface info. A BlockIF that isn't the
        /// internal interface type also leaves the info null.
        /// </summary>
        public void SetNewCallPart(IFLDNetUpdateCallPart newCallPart)
        {
            m_NewCallPart = newCallPart;
            m_NewBlockInterfaceInfo = NewCallPart == null ? null : NewCallPart.BlockIF as IBlockInterfaceInfoInternal;
        }
    }
}
