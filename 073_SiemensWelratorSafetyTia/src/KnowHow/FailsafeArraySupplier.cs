/*
 * Decides whether arrays, and elements of arrays, may appear in an interface section of a block,
 * based on the PLC family and firmware, the block type and a list of allowed element types.
 * Fixed-size arrays are accepted only in the Static section of IB_GLOBAL_DB blocks, with a first
 * dimension running from 0 up to at most 10000. Dynamic Array[*] is accepted only in the INPUT
 * section of F_FB blocks. A rejected case may hand back an ErrorReport holding a message id and
 * its parameters. Each sectioned check stores its section in CurrentWorkingSection, which the
 * overload without a section reuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class FailsafeArraySupplier : IInterfaceTypeSupplier
    {
        #region Constructors

        /// <summary>
        /// Only cpuType is null-checked; a null arrayTypes list is tolerated and read as empty
        /// through AllowedArrayDataTypes.
        /// </summary>
        public FailsafeArraySupplier(ITypeInformation cpuType,
            FailsafeBlockType failsafeBlockType,
            IList<TypeClass> arrayTypes)
        {
            if (cpuType == null)
            {
                throw new ArgumentNullException(nameof(cpuType));
            }

            m_FailsafeBlockType = failsafeBlockType;
            m_AllowedArrayDataTypes = arrayTypes;

            m_CpuType = cpuType;
        }

        #endregion

        #region IInterfaceTypeSupplier Members

        public Section CurrentWorkingSection { get; set; }

        public bool IsSupported(ITypeData memberType, bool checkArrayElement, ISupportedType checkType, Section section, out IErrorReport errorReport)
        {
            errorReport = null;
            if (checkType == null)
            {
                throw new ArgumentNullException(nameof(checkType));
            }

            // Only the operand type of checkType matters from here on; the section is passed
            // through unchanged.
            return IsSupported(memberType, checkArrayElement, checkType.OperandType, section, out errorReport);
        }

        public bool IsSupported(ITypeData memberType, bool checkArrayElement, TypeClass checkType, Section section, out IErrorReport clientInfo)
        {
            CurrentWorkingSection = section;

            if (memberType == null)
            {
                throw new ArgumentNullException(nameof(memberType));
            }

            // More than one dimension is rejected before any CPU or section rule and yields no
            // report, so Array[0..1, 0..1] fails here.
            if (memberType.ArrayDimensions != null && memberType.ArrayDimensions.Length > 1)
            {
                clientInfo = null;
                return false;
            }

            // Element checks also require the element TypeClass to be in the allowed list.
            if (checkArrayElement)
            {
                return IsArrayElementSupported(memberType, checkType, section, out clientInfo);
            }

            return IsArraySupportedInSection(memberType, checkType, section, out clientInfo);
        }

        public bool IsSupported(ITypeData memberType, bool checkArrayElement, TypeClass checkType, out IErrorReport errorReport)
        {
            return IsSupported(memberType, checkArrayElement, checkType, CurrentWorkingSection, out errorReport);
        }

        #endregion

        #region private members

        private IList<TypeClass> AllowedArrayDataTypes
        {
            get
            {
                return m_AllowedArrayDataTypes == null
                    ? new List<TypeClass>()
                    : m_AllowedArrayDataTypes;
            }
        }

        /// <summary>
        /// True only for IB_GLOBAL_DB, the single key of the fixed-array table.
        /// </summary>
        private bool IsArrayAllowedInBlock => m_ArrayAllowedInBlock.ContainsKey(m_FailsafeBlockType);

        /// <summary>
        /// True only for F_FB, the single key of the Array[*] table.
        /// </summary>
        private bool IsArrayStarAllowedInBlock => m_ArrayStarAllowedInBlock.ContainsKey(m_FailsafeBlockType);

        private bool IsArrayElementSupported(ITypeData memberType, TypeClass elementType, Section section, out IErrorReport reasonId)
        {
            reasonId = null;
            // The && chain stops at the first false. An element type outside the list or a
            // forbidding CPU therefore returns false with reasonId still null, and only the
            // section check can produce a report.
            return AllowedArrayDataTypes.Contains(elementType) && !IsArrayForbiddenInPlc() &&
                   IsArraySupportedInSection(memberType, elementType, section, out reasonId);
        }

        private bool IsArraySupportedInSection(ITypeData type, TypeClass checkType, Section section, out IErrorReport reasonId)
        {
            reasonId = null;

            if (type.IsArray)
            {
                if (IsArrayForbiddenInPlc())
                {
                    return false;
                }

                // Any dynamic dimension routes the array to the Array[*] rules; otherwise the
                // fixed-bound rules apply.
                if (type.ContainsDynamicDimensions())
                {
                    return IsArrayStarAllowedInSection(type, section, out reasonId);
                }

                return IsArrayAllowedInSection(type, section, out reasonId);
            }

            // A non-array type of any class other than bool passes at once. A bool passes if the
            // CPU permits arrays and the section allows either Array[*] or fixed arrays for this
            // block type. Because || stops at the first true, reasonId ends up holding the report
            // of the last check actually run.
            return checkType != TypeClass.bool_type
                || !IsArrayForbiddenInPlc() && (IsArrayStarAllowedInSection(type, section, out reasonId)
                                                || IsArrayAllowedInSection(type, section, out reasonId));
        }

        private bool IsArrayForbiddenInPlc()
        {
            // CPU_1500 allows arrays, and CPU_1200 allows them only from firmware 2.0, so 1.9 is
            // forbidden and 2.0 is allowed. Every other PLC type forbids arrays.
            switch (m_CpuType.PlcType)
            {
                case PlcScope.CPU_1200:
                    return m_CpuType.FirmwareVersion < new Version(2, 0);

                case PlcScope.CPU_1500:
                    return false;

                default:
                    return true;
            }
        }

        private bool IsArrayAllowedInSection(ITypeData type, Section section, out IErrorReport reasonId)
        {
            reasonId = null;
            // Arrays are only allowed in FB statics and DB statics with limitations.
            // Depending on the FB type, Array is allowed or forbidden in predefined sections.
            if (m_ArrayAllowedInBlock.TryGetValue(m_FailsafeBlockType, out IList<Section> sectionsOfBlockType))
            {
                // The block type has a fixed-array entry, so the bounds decide between a plain
                // section lookup and a limits report.
                if (HasValidArrayDimensions(type))
                {
                    return sectionsOfBlockType.Contains(section);
                }

                // Parameters are the display name, lower bound 0 and the upper limit 10000; for
                // example, Array[1..5] or Array[0..10001] ends up here.
                reasonId = new ErrorReport(
                    FeedbackServiceId,
                    FeedbackMessageIdArrayLimits,
                    new object[] { type.DisplayName, 0, MaxArrayBoundUpperCommon });
            }

            // Reached for an F_FB, which only accepts Array[*]; the report lists the sections
            // where Array[*] is allowed.
            if (IsArrayStarAllowedInBlock)
            {
                reasonId = new ErrorReport(
                    FeedbackServiceId,
                    FeedbackMessageIdAllowedArrayTypeSections,
                    new object[] { "Array[*]", GetAllowedSections(m_ArrayStarAllowedInBlock) });
            }

            return false;
        }

        private bool HasValidArrayDimensions(ITypeData type)
        {
            // Missing dimension information counts as valid. Otherwise only the first dimension is
            // checked: it needs lower bound 0 and an upper bound from 1 to 10000, so Array[0..0]
            // is rejected and Array[0..10000] accepted.
            if (type.ArrayDimensions == null || type.ArrayDimensions.Length == 0)
            {
                return true;
            }

            IDimension dim = type.ArrayDimensions[0];
            return dim.LowerBound == 0 && dim.UpperBound > 0 && dim.UpperBound <= MaxArrayBoundUpperCommon;
        }

        private bool IsArrayStarAllowedInSection(ITypeData type, Section section, out IErrorReport reasonId)
        {
            // Arrays Star are only allowed in FB statics. Depending on the FB type, Array Start is allowed or forbidden in predefined sections.
            reasonId = null;
            // Block types without an Array[*] entry fall through to the fixed-array hint or to a
            // plain false.
            if (m_ArrayStarAllowedInBlock.TryGetValue(m_FailsafeBlockType, out IList<Section> sectionsOfBlockType))
            {
                if (!sectionsOfBlockType.Contains(section))
                {
                    var allowedSections = string.Empty;
                    foreach (var sec in sectionsOfBlockType)
                    {
                        allowedSections = string.Join(",", sec.ToString());
                    }

                    reasonId = new ErrorReport(
                        FeedbackServiceId,
                        FeedbackMessageIdAllowedSections,
                        new object[] { type.DisplayName, allowedSections });
                    return false;
                }

                return true;
            }
            // An IB_GLOBAL_DB that declares Array[*] gets a hint that only Array[0..x] is accepted
            // there, with the sections allowed for it.
            if (IsArrayAllowedInBlock)
            {
                reasonId = new ErrorReport(
                    FeedbackServiceId,
                    FeedbackMessageIdAllowedArrayTypeSections,
                    new object[] { "Array[0..x]", GetAllowedSections(m_ArrayAllowedInBlock) });
            }

            return false;
        }

        private string GetAllowedSections(IDictionary<FailsafeBlockType, IList<Section>> allowedSectionsOfBlockType)
        {
            // Stays empty when the block type has no entry in the given table.
            var allowedSections = string.Empty;
            if (allowedSectionsOfBlockType.TryGetValue(m_FailsafeBlockType, out IList<Section> sections))
            {
                foreach (var sec in sections)
                {
                    allowedSections = string.Join(",", sec.ToString());
                }
            }

            return allowedSections;
        }

        #endregion

        #region member variables

        /// <summary>
        /// Fixed-size arrays: IB_GLOBAL_DB, Static section only.
        /// </summary>
        private readonly IDictionary<FailsafeBlockType, IList<Section>> m_ArrayAllowedInBlock = new Dictionary<FailsafeBlockType, IList<Section>>
        {
            { FailsafeBlockType.IB_GLOBAL_DB, new List<Section>{Section.Static} }
        };

        /// <summary>
        /// Array[*]: F_FB, INPUT section only.
        /// </summary>
        private readonly IDictionary<FailsafeBlockType, IList<Section>> m_ArrayStarAllowedInBlock = new Dictionary<FailsafeBlockType, IList<Section>>
        {
            { FailsafeBlockType.F_FB, new List<Section>{Section.INPUT} }
        };

        private readonly IList<TypeClass> m_AllowedArrayDataTypes;
        private readonly ITypeInformation m_CpuType;
        private readonly FailsafeBlockType m_FailsafeBlockType;

        /// <summary>
        /// Inclusive limit for the first dimension's upper bound, also shown as a parameter of the
        /// limits report.
        /// </summary>
        private const int MaxArrayBoundUpperCommon = 10000;
        private const string FeedbackServiceId = "FeedbackSafetyTia";
        private const string FeedbackMessageIdArrayLimits = "S7FGS_ERR_NO_VALID_ARRAY_LIMITS";
        private const string FeedbackMessageIdAllowedSections = "S7FGS_ERR_ARRAYS_ALLOWED_SECTIONS";
        private const string FeedbackMessageIdAllowedArrayTypeSections = "S7FGS_ERR_ARRAYTYPE_ALLOWED_SECTIONS";
        #endregion
    }
}
