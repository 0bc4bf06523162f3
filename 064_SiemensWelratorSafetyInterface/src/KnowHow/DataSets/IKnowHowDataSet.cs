using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;

namespace Siemens.Welrator.Safety.Interface.KnowHow.DataSets
{
    /// <summary>
    /// Data sets are filled lazily. Call CreateDataSetMembers before reading members while
    /// IsMemberDataReady is false.
    /// </summary>
    public interface IDataSetBase
    {
        bool IsMemberDataReady { get; }
        void CreateDataSetMembers();
    }

    public interface IKnowHowDataSet : IDataSetBase
    {
        HashSet<int> MapValidFUPOp { get; }
        HashSet<int> MapValidKOPOp { get; }
        Dictionary<int, string> MapValidOpFamily { get; }
        Dictionary<int, string> MapFProgLanguages { get; } // since V2020.3 maps Local Data FN- language (forming name)
        Dictionary<string, int> MapTisOrderToMode { get; }
        Dictionary<TypeClass, int> MapValidSymDataTypesOpd { get; }
        Dictionary<string, string> MapValidVarsDataTypeNames { get; }
        Dictionary<OperandRange, int> MapValidAbsDataTypesOpd { get; }
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This is required for fast evaluation")]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "This is required for fast evaluation")]
        Dictionary<TypeClass, int> MapValidDataTypesVars { get; } // since V2020.3 maps Local Data FN types (forming name only)
        Dictionary<string, FailsafeKnowhowTreeop> MapTreeOPDescr { get; }
        Dictionary<string, string> MapLibToHwcnAttribute { get; }
        IList<FailsafeBlockType> BlockItfMultiInstExcludeS7FTypes { get; }
        IDictionary<FailsafeBlockType, IList<ProgrammingLanguage>> BlockItfCheckRelevantS7FTypes { get; }
        IDictionary<Section, IList<TypeClass>> BlockItfSectionConfiguration { get; }
        IList<TypeClass> BlockItfArrayDataTypes { get; }
        IDictionary<string, object> ExtensionMap { get; }
        IFailsafeSystemComponentsInfo SystemComponentsInfo { get; }
        Dictionary<string, float> WorkMemoryReducingFactors { get; }
    }

    public interface ILibraryDataSet : IDataSetBase
    {
        /// <summary>
        /// The setter is how the instance is told about a new library.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Instance should be notified for new library")]
        IFailsafeLibKnowledge LibKnowledge { [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Should not be validated")]
        set; get; }
    }

    /// <summary>
    /// Stores data about the safety system version of the IxsaLor (`safetyInfo.xml`).
    /// </summary>
    public interface ILibraryDataSetPlus : IDataSetBase
    {
        /// <summary>
        /// A list of valid safety library element inputs.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Instance should be notified for new library")]
        List<ILibElementInput> LkbInputs { get; }

        /// <summary>
        /// A map of supply targets and a list of safety library block parameters. Defines how a safety library block is called by the F-ACWP.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This is required for fast evaluation")]
        Dictionary<string, IValueSupplyInfo> ValueSupplyInfos { get; }

        /// <summary>
        /// Assignment between safety block types and versions, identities, and properties.
        /// </summary>
        IDictionary<string, IEnumerable<IFBlockIdentityAssignment>> BlockIdentityMap { get; }

    }
}
