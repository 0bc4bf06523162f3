/*
 * Bundles what is needed to update the type of a constant operand in a network: a reference, the
 * part connection it sits on and a list of pin types. The constructor derives the constant from
 * the reference's ident and, when one is found, looks up its cross-reference location once. The
 * remaining properties expose these values, with ConstantType and Part derived on each read.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Properties;
using Siemens.Automation.Utilities;
using Siemens.Automation.Utilities.ObjectModel;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLD.TextLad.TIA.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Parser.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.UpdateConstantType
{
    internal class ConstantUpdateInfo : IConstantUpdateInfo
    {
        private IFLDReference m_Reference;

        private IFLDPartConnection m_Connection;

        /// <summary>
        /// Stays null when the reference is null or its ident is not a constant.
        /// </summary>
        private CrossRefLocation? m_CurrentXRefLocation;

        private IList<ISplSwType> m_PinTypeList;

        /// <summary>
        /// Null unless the reference's Ident is an IConstant.
        /// </summary>
        private IConstant m_Constant;

        public IFLDReference Reference
        {
            get
            {
                return m_Reference;
            }
        }

        public IFLDPartConnection Connection
        {
            get
            {
                return m_Connection;
            }
        }

        public CrossRefLocation? CurrentXRefLocation
        {
            get
            {
                return m_CurrentXRefLocation;
            }
        }

        public IList<ISplSwType> PinTypeList
        {
            get
            {
                return m_PinTypeList;
            }
        }

        public IConstant Constant
        {
            get
            {
                return m_Constant;
            }
        }

        /// <summary>
        /// Falls back to the Unknown operand type when there is no constant, so callers get a type
        /// object rather than null from a missing constant.
        /// </summary>
        public ISplSwType ConstantType
        {
            get
            {
                if (Constant != null)
                {
                    return Constant.Type;
                }
                return TypeSystemUtilities.ToOperandSoftwareType(TypeClass.Unknown);
            }
        }

        /// <summary>
        /// Null when no connection was given.
        /// </summary>
        public IFLDPart Part
        {
            get
            {
                if (Connection != null)
                {
                    return Connection.Part;
                }
                return null;
            }
        }

        public ConstantUpdateInfo(IFLDReference reference, IFLDPartConnection connection, IList<ISplSwType> pinTypeList)
        {
            m_Reference = reference;
            if (m_Reference != null)
            {
                m_Constant = m_Reference.Ident as IConstant;
            }
            // The cross-reference lookup needs a constant; it is keyed by the network's compile
            // unit RefID and the reference's UId.
            if (m_Constant != null && m_Reference != null)
            {
                int compilerSubUnitID = m_Reference.Net.Dependency.CompileUnit.RefID;
                int uid = m_Reference.UId;
                m_CurrentXRefLocation = m_Reference.Net.Dependency.IdentInfo.GetXRefLocationFromIdent(m_Constant, compilerSubUnitID, uid);
            }
            // Connection and pin type list are stored as passed, including null.
            m_Connection = connection;
            m_PinTypeList = pinTypeList;
        }
    }
}
