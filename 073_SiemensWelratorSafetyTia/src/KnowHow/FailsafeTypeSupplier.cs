/*
 * Decides whether a member type may be declared in a given interface section of a block. A
 * per-section list of TypeClass values from the constructor gives the first check. A listed type
 * is accepted outright unless it is bool or an array element is being checked; in those cases the
 * injected array supplier has the last word. Members whose UDT is failsafe-compliant are accepted
 * directly in F_FB, F_GLOBAL_DB and IB_GLOBAL_DB blocks. The overload without a section forwards
 * straight to the array supplier.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class FailsafeTypeSupplier : IInterfaceTypeSupplier
    {
        #region fields

        private readonly FailsafeBlockType m_FailsafeBlockType;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        private readonly IDictionary<Section, IList<TypeClass>> m_SectionConfig;

        #endregion

        #region Constructor

        /// <summary>
        /// All three reference arguments are required. sectionConfig is kept by reference, but each
        /// lookup copies the section's list.
        /// </summary>
        public FailsafeTypeSupplier(FailsafeBlockType failsafeBlockType,
                                  IFailsafeObjectFactory failsafeObjectFactory,
                                  IDictionary<Section, IList<TypeClass>> sectionConfig,
                                  IInterfaceTypeSupplier arraySupplier)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(failsafeObjectFactory));
            }
            if (sectionConfig == null)
            {
                throw new ArgumentNullException(nameof(sectionConfig));
            }
            if (arraySupplier == null)
            {
                throw new ArgumentNullException(nameof(arraySupplier));
            }

            m_FailsafeBlockType = failsafeBlockType;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_SectionConfig = sectionConfig;
            ArraySupplier = arraySupplier;
        }

        #endregion

        #region properties

        /// <summary>
        /// Settable, so the supplier that decides bool and array-element cases can be replaced
        /// after construction.
        /// </summary>
        public IInterfaceTypeSupplier ArraySupplier { get; set; }

        public Section CurrentWorkingSection { get; set; }

        private bool IsInUserBlock =>
            m_FailsafeBlockType == FailsafeBlockType.F_FB ||
            m_FailsafeBlockType == FailsafeBlockType.F_GLOBAL_DB ||
            m_FailsafeBlockType == FailsafeBlockType.IB_GLOBAL_DB;

        #endregion

        #region IInterfaceTypeSupplier Members

        public bool IsSupported(ITypeData memberType, bool checkArrayElement, ISupportedType checkType, Section section, out IErrorReport reasonId)
        {
            CurrentWorkingSection = section;
            reasonId = null;
            if (checkType == null)
            {
                throw new ArgumentNullException(nameof(checkType));
            }

            // In user blocks a failsafe-compliant UDT skips the section list, but only as a direct
            // member; as an array element it still takes the TypeClass path.
            if (IsInUserBlock && IsFUdt(checkType) && !checkArrayElement)
            {
                return true;
            }

            return IsSupported(memberType, checkArrayElement, checkType.OperandType, section, out reasonId);
        }

        public bool IsSupported(ITypeData memberType, bool checkArrayElement, TypeClass checkType, Section section, out IErrorReport clientInfo)
        {
            clientInfo = null;
            CurrentWorkingSection = section;

            if (memberType == null)
            {
                throw new ArgumentNullException(nameof(memberType));
            }

            // Array-element checks bypass the section list and depend only on the array supplier.
            if (!checkArrayElement && !IsSupportedInUserBlock(section, checkType))
            {
                return false;
            }

            // A listed non-bool direct member returns true without asking ArraySupplier. Bool
            // members and all array elements are decided by ArraySupplier, which also fills
            // clientInfo.
            return (!checkArrayElement && checkType != TypeClass.bool_type)
                   || ArraySupplier.IsSupported(memberType, checkArrayElement, checkType, section, out clientInfo);
        }

        public bool IsSupported(ITypeData memberType, bool checkArrayElement, TypeClass checkType, out IErrorReport reasonId)
        {
            return ArraySupplier.IsSupported(memberType, checkArrayElement, checkType, out reasonId);
        }

        #endregion

        #region private helpers

        private bool IsFUdt(ISupportedType checkType)
        {
            return checkType.OperandType == TypeClass.user_data_type && checkType.ExternalObject != null &&
                   m_FailsafeObjectFactory.Create<IUdt>(checkType.ExternalObject).IsFailsafeCompliant;
        }

        private bool IsSupportedInUserBlock(Section section, TypeClass checkType)
        {
            IList<TypeClass> availableTypes = this[section];
            if (availableTypes == null)
            {
                return false;
            }

            return availableTypes.Contains(checkType);
        }

        /// <summary>
        /// Returns a copy of the configured list, or an empty list when the section has no entry,
        /// so an unconfigured section rejects every type.
        /// </summary>
        private IList<TypeClass> this[Section section] =>
            (m_SectionConfig.ContainsKey(section))
                ? new List<TypeClass>(m_SectionConfig[section])
                : new List<TypeClass>();

        #endregion
    }
}
