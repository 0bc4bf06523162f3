using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// Provides additional information about restrictions for usage of system data types. 
    /// Some system data types are not allowed in specific blocks or not usable in some sections
    /// or have different position on the screen for different sections.
    /// </summary>
    /// <remarks>This interface is intended to work also, when the SDT Typedata is wrapped for a NV.</remarks>
    internal interface ISystemDataTypeUtilities
    {
        /// <summary>
        /// These flags tell which HMI and set point options a member of this system data type may
        /// use.
        /// </summary>
        bool IsHmiAccessibleAllowed
        {
            get;
        }

        bool IsHmiWritableAllowed
        {
            get;
        }

        bool IsHmiVisibleAllowed
        {
            get;
        }

        bool IsSetPointAllowed
        {
            get;
        }

        /// <summary>
        /// Checks whether the type may be used in the given block at all.
        /// </summary>
        bool IsTypeAllowedInBlock(IIECPLObject block);

        /// <summary>
        /// Read only list of remanence areas this type may use.
        /// </summary>
        IReadOnlyCollection<ParameterArea> GetAllowedRemanences();

        /// <summary>
        /// Tells whether the TypeData is allowed in this section. If the answer is 'no' an error message is logged.
        /// </summary>
        bool IsTypeAllowedInSection(ITypeDataPrivate typeData, Section memberSection);
    }

    /// <summary>
    /// Gives the utilities for one type data instance.
    /// </summary>
    internal interface ISystemDataTypeUtilitiesFactory
    {
        ISystemDataTypeUtilities GetSystemDataTypeUtilities(ITypeDataPrivate typeData);
    }
}
