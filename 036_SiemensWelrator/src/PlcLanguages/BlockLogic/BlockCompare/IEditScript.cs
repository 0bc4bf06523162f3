using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Describes the type of change on a compiler unit.
    /// </summary>
    public enum EditReason
    {
        /// <summary>
        /// None of the above criteria apply.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// No corresponding network was found in target block.
        /// </summary>
        ExistsInSource = 1,

        /// <summary>
        /// No corresponding network was found in source block.
        /// </summary>
        ExistsInTarget = 2,

        /// <summary>
        /// The network has been modified.
        /// </summary>
        Modified = 3,

        /// <summary>
        /// Compilation of one of the two networks failed.
        /// </summary>
        UnableToCompare = 4,

        /// <summary>
        /// Comments of corresponding networks are different.
        /// </summary>
        ConflictingComments = 5,

        /// <summary>
        /// Titles of corresponding networks are different.
        /// </summary>
        ConflictingTitles = 6,

        /// <summary>
        /// Network numbers of corresponding networks are different.
        /// </summary>
        ConflictingNetworkNumbers = 7,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Add = 8,
        Delete = 9,
        Deleted = 10,
        Insert = 11,
        Insert_Delete = 12,
        Inserted = 13,
        Modify = 14,
        Moved = 15,
        NotComparableValue = 16,
        StructuralDifferencesInTheStartValue = 17,
    }

   /// <summary>
   /// Describes the changes on two Networks.
   /// </summary>
    public interface IEditScript
    {
        /// <summary>
        /// Describes the Type of change between the two networks.
        /// </summary>
        EditReason Reason { get; }

        /// <summary>
        /// Contains human readable information about the differences between both networks.
        /// </summary>
        IMessageCell Description { get; }

        /// <summary>
        /// Source network.
        /// </summary>
        object SourceObject { get; }

        /// <summary>
        /// Target network.
        /// </summary>
        object TargetObject { get; }
    }

}
