using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.BlockInterface
{
    /// <summary>
    /// Struct for all ArrayConstants
    /// </summary>
    internal struct ArrayConstants
    {
        // Enumeration with the max number of array expandable children
        internal const int c_MaxArrayExpandChildren = 40001;
    }


    /// <summary>
    /// Changetypes for the block interface
    /// </summary>
    [PublicUse]
    [Flags]
    public enum BlockInterfaceNotificationChangeTypes
    {
        /// <summary>
        /// no change of interface
        /// </summary>
        None = 0x0,

        /// <summary>
        /// notified if a member was created
        /// </summary>
        Created = 0x2,

        /// <summary>
        /// notified if a member was deleted
        /// </summary>
        Deleted = 0x4,

        /// <summary>
        /// notified if an attribute has changed
        /// </summary>
        Attribute = 0x8,

        /// <summary>
        /// notified if the type was changed (not fired, if the typeVersion was changed for UDT types)
        /// </summary>
        Type = 0X10,

        /// <summary>
        /// notified if the children have changed
        /// </summary>
        Children = 0X20,

        /// <summary>
        /// notified if the remanence has changed
        /// </summary>
        Remanence = 0X40,

        /// <summary>
        /// notified if the default value has changed
        /// </summary>
        Value = 0X80,

        /// <summary>
        /// notified if the comment of a member was changed
        /// </summary>
        Comment = 0x100,

        /// <summary>
        /// notified if the accessibility of a member was changed
        /// </summary>
        Accessibility = 0x200,

        /// <summary>
        /// notified if the hmi visible value of a member was changed
        /// </summary>
        HmiVisible = 0x400,

        /// <summary>
        /// notified if the hmi accessibility of a member was changed
        /// </summary>
        HmiAccessible = 0x800,

        /// <summary>
        /// notified if the set-point of a member was changed
        /// </summary>
        SetPoint = 0x1000,

        /// <summary>
        /// notified if the hidden assignment flag of a member was changed
        /// </summary>
        S7_HiddenAssignment = 0x2000,

        /// <summary>
        /// notified if the predefined assignment flag of a member was changed
        /// </summary>
        S7_PredefinedAssignment = 0x4000,

        /// <summary>
        /// notified if the snapshot value of a member was changed
        /// </summary>
        SnapshotValue = 0x8000,

        /// <summary>
        /// notified if the offset value of a member was changed
        /// </summary>
        Offset = 0x10000,

        /// <summary>
        /// notified if an array value was changed with SetBulkValue
        /// </summary>
        ArrayBulkValue = 0x20000,

        /// <summary>
        /// notified if the name of the member was changed
        /// </summary>
        Name = 0X80000,

        /// <summary>
        /// notified if the access path of the member was changed
        /// </summary>
        AccessMode = 0X100000,
        
        /// <summary>
        /// notified if the generic address of the member has changed
        /// </summary>
        GenericAddressChanged = 0x200000,

        /// <summary>
        /// notified if the typesafe address of the member has changed 
        /// </summary>
        TypesafeAddressChanged = 0x400000,

        /// <summary>
        /// notified if the compile state feature of the BIE has changed
        /// </summary>
        [Obsolete("This enum is no longer supported.")]
        CompileStateFeatureChanged = 0x00800000,

        /// <summary>
        /// All notifications
        /// </summary>
        All = -1,


        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        ChangeComment = 1,
        ChangeStructureType = 262144,
        DeleteObject = 16777216,
        IsNewObject = 33554432,
        NoChanges = 67108864,
        RedefineDataBlockAttributes = 134217728,
        RedefineRootStructure = 268435456,
        RenameObject = 536870912,
    }
}
