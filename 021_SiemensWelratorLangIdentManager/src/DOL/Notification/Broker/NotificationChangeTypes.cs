/*
 * Each member sets one bit of a uint, so several change types can be combined into one value and
 * tested with bitwise AND; None is the empty combination.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker
{    
    using System;


    /// <summary>
    /// internal view of the ObjectFrame's NotificationChangeTypes
    /// </summary>
    internal enum NotificationChangeTypes : uint
    {
        None = 0,
        ObjectCreated = 1 << 0,
        ObjectDeleted = 1 << 1,
        Name = 1 << 4,
        Address = 1 << 5,
        StructureModified = 1 << 6,
        IsFailSafe = 1 << 7,
        HasFailsafeIntent = 1 << 8,
        CompileStatus = 1 << 9,
        InterfaceModified = 1 << 10,
        AccessedArea = 1 << 11,
        DuplicateState = 1 << 12,
        AddressMode = 1 << 13,
        Type = 1 << 14,
        HmiStructureTypeRelevant = 1 << 15, 
        HmiVisible = 1 << 16,
        Value = 1 << 17,
        Offset = 1 << 18,
        Accessibility = 1 << 19,
        ModifiedTime = 1 << 20,
        PlcChanged = 1 << 21,
        ParentObjectChanged = 1 << 22,
        OnlySymbolicAccess = 1 << 23,
        Expando = 1 << 24,
        ProjectProfileChanged = 1 << 25, 
        CompilerSettingsChanged = 1 << 26,
        LibraryVersionChanged = 1 << 27,
        UnitAccessibilityChanged = 1 << 28,
        UnitOfCodeElementChanged = 1 << 29,
        UnitReferenceChanged     = 1 << 30,
        /// <summary>
        /// Written with 1u because 1 &lt;&lt; 31 is a negative int, which cannot serve as a
        /// constant of this uint enum.
        /// </summary>
        MakeDataOffsetsValid     = 1u << 31,
       
        /// <summary>
        /// Takes bit 2 although it is listed last; bit 3 has no member.
        /// </summary>
        UnitNameChanged = 1 << 2
    }
}
