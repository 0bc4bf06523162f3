using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    /// <summary>
    /// Change type flags indicating the changes between the changes of the pair of objects.
    /// </summary>
    [Flags()]
    public enum CompileUnitChangeTypes
    {
        /// <summary>
        /// Indicates that there is no notification.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates that the object was created or added.
        /// </summary>
        ObjectCreated = 0x00000001,

        /// <summary>
        /// Indicates that the object was deleted or removed.
        /// </summary>
        ObjectDeleted = 0x00000002,
        
        /// <summary>
        /// Indicates that the object's title has changed.
        /// </summary>
        TitelChanged = 0x00000010,

        /// <summary>
        /// Indicates that the underlying data of the underlying object has changed.
        /// </summary>
        DataChanged = 0x00000020,

        /// <summary>
        /// Indicates that the comment of the underlying object has changed.
        /// </summary>
        CommentChanged = 0x00000040,

        /// <summary>
        /// Indicates that the programming language of the block has changed.
        /// </summary>
        LanguageChanged = 0x00000080,
        
        /// <summary>
        /// Indicates that AdditionalData (StatementList content) has changed.
        /// </summary>
        AdditionalDataChanged = 0x00000100,

        /// <summary>
        /// Indicates that ElementComment has changed.
        /// </summary>
        ElementCommentChanged = 0x00000200,
        
        /// <summary>
        /// Attribute change notification where it is not specified expressively
        /// </summary>
        OtherAttributeChanged = 0x0010000,

        /// <summary>
        /// Indicates that some attribute was added, removed or changed exclusive the types: LanguageChanged, CommentChanged, DataChanged and TitelChanged
        /// </summary>
        AttributeChanged = 0x00ffff0,
        Global = 0x1FFFFF,
        CompileUnitContentChange = 0x100000,
        // Members the PLC languages name that this copy lacked: the kinds above under the names the compile unit
        // subscription, its converter and the compile unit collection give them; Content is the content change, and the
        // others, which the editors and the collection test as bits, have free bits of their own above the masks.
        AdditionalData = AdditionalDataChanged,
        AnnotationProperties = 0x00400000,
        AnonymousProperty = 0x00800000,
        AnyAttribute = AttributeChanged,
        Code = 0x01000000,
        Comment = CommentChanged,
        Content = CompileUnitContentChange,
        Create = ObjectCreated,
        Created = ObjectCreated,
        Data = DataChanged,
        Delete = ObjectDeleted,
        Deleted = ObjectDeleted,
        ElementComment = ElementCommentChanged,
        Language = LanguageChanged,
        Nothing = None,
        ProgrammingLanguageChanged = LanguageChanged,
        Properties = 0x02000000,
        Renaming = 0x04000000,
        Reordered = 0x08000000,
        SubunitAdded = 0x10000000,
        SubunitRemoved = 0x20000000,
        Title = TitelChanged,
        TitleChanged = TitelChanged,
        UnitCommentChanged = CommentChanged,
    }

    /// <summary>
    /// Notification handler for change notification for CompileUnits.
    /// </summary>
    public delegate void CompileUnitNotificationHandler(Siemens.Automation.ObjectFrame.Notification.NotificationType notificationType, CompileUnitChangeTypes compileUnitChangeTypes, ICompileUnitChanges compileUnitChanges);
}
