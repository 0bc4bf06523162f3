/*
 * Bundles a library type identifier with parallel lists of parameter names and types, operation
 * names and types, a classic number and name list, an SDT operand type and name list, and instance
 * names, and exposes each unchanged through the IUpdateInfoElement properties. The constructor
 * rejects an invalid identifier and null parameter or operation lists. Every argument is stored
 * exactly as given, so the other lists and strings may be null, and callers share the very list
 * objects they passed in.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IECStarUpdate
{
    internal sealed class UpdateInfoElement : IUpdateInfoElement
    {
        private readonly PlcLibElementTypeId m_Guid;
        /// <summary>
        /// m_ParamNameP and m_ParamTypeP are filled as parallel lists by UpdateInfoTable, one name
        /// with one type per row, but nothing here checks that their lengths match.
        /// </summary>
        private readonly IList<string> m_ParamNameP;
        private readonly IList<TypeClass> m_ParamTypeP;

        private readonly IList<string> m_OperationNameP;
        private readonly IList<string> m_OperationTypeP;

        /// <summary>
        /// UpdateInfoTable passes values 0 to 5 and also -1 here, and the value is stored without a
        /// range check.
        /// </summary>
        private readonly int m_ClassicSFCNumber;
        private readonly IList<string> m_ClassicSFCName;

        private readonly TypeClass m_PlusSDTOperandType;
        private readonly IList<string> m_PlusSDTName;

        private readonly string m_PlusMultInstName;
        private readonly IList<string> m_PlusUniqueInstName;

        public UpdateInfoElement(PlcLibElementTypeId type_Guid, IList<string> paramNameP, IList<TypeClass> paramTypeP, IList<string> operationNameP, IList<string> operationTypeP, int classicSFCNumber, IList<string> classicSFCName, TypeClass plusSDTOperandType, IList<string> plusSDTName, string plusMultInstName, IList<string> plusUniqueInstName)
        {
            // An identifier failing IsValid is reported with ArgumentNullException, the same
            // exception type as the null lists below, so a caller catching that type sees both
            // cases.
            if (!type_Guid.IsValid)
            {
                throw new ArgumentNullException("type_Guid");
            }

            if (paramNameP == null)
            {
                throw new ArgumentNullException("paramNameP", "Null is invalid at last an empty list has to be handed over.");
            }

            if (paramTypeP == null)
            {
                throw new ArgumentNullException("paramTypeP", "Null is invalid at last an empty list has to be handed over.");
            }

            if (operationNameP == null)
            {
                throw new ArgumentNullException("operationNameP", "Null is invalid at last an empty list has to be handed over.");
            }

            if (operationTypeP == null)
            {
                throw new ArgumentNullException("operationTypeP", "Null is invalid at last an empty list has to be handed over.");
            }

            // Lists are kept by reference. A list later changed by its owner changes what the
            // matching property returns, and the twelve rows UpdateInfoTable builds from
            // g_CounterValueType all return that one instance.
            m_Guid = type_Guid;
            m_ParamNameP = paramNameP;
            m_ParamTypeP = paramTypeP;
            m_OperationNameP = operationNameP;
            m_OperationTypeP = operationTypeP;
            m_ClassicSFCNumber = classicSFCNumber;
            // classicSFCName, plusSDTName, plusMultInstName and plusUniqueInstName get no null
            // check, and UpdateInfoTable passes null for classicSFCName in most rows.
            m_ClassicSFCName = classicSFCName;
            m_PlusSDTOperandType = plusSDTOperandType;
            m_PlusSDTName = plusSDTName;
            m_PlusMultInstName = plusMultInstName;
            m_PlusUniqueInstName = plusUniqueInstName;
        }

        #region IUpdateInfoElement Members

        public PlcLibElementTypeId Guid
        {
            get { return m_Guid; }
        }

        public IList<string> ParamNameP
        {
            get { return m_ParamNameP; }
        }

        public IList<TypeClass> ParamTypeP
        {
            get { return m_ParamTypeP; }
        }

        public IList<string> OperationNameP
        {
            get { return m_OperationNameP; }
        }

        public IList<string> OperationTypeP
        {
            get { return m_OperationTypeP; }
        }

        public int ClassicSFCNumber
        {
            get { return m_ClassicSFCNumber; }
        }

        public IList<string> ClassicSFCName
        {
            get { return m_ClassicSFCName; }
        }

        public TypeClass PlusSDTOperandType
        {
            get { return m_PlusSDTOperandType; }
        }

        public IList<string> PlusSDTName
        {
            get { return m_PlusSDTName; }
        }

        public string PlusMultInstName
        {
            get { return m_PlusMultInstName; }
        }

        public IList<string> PlusUniqueInstName
        {
            get { return m_PlusUniqueInstName; }
        }

        #endregion
    }
}
