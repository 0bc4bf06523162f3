namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// Reason for an open result; every value but Success is a failure.
    /// </summary>
    public enum OpenEditorResultHint
    {
        Success,
        FailureLicenseIsMissing,          // Indicates that the desired block cannot be opened because a license is missing
        FailureObjectIsDeleted,           // Indicates that the selected object is deleted and has no valid object to open
        FailureObjectIsKnowHowProtected,  // Indicates that the selected object is know how protected
        FailureObjectIsFromLibrary,       // Indicates that the desired block cannot be opened because it is part of a library
        FailureInsufficientResources,     // Indicates that the desired block cannot be opened because there are not sufficient resources available
        FailureOpenDenied,                // Indicates that the desired block cannot be opened because it is blocked by the opening security rules
        FailureNoEditorStarter,           // Indicates that the desired block cannot be opened because there are no suitable EditorStarters
        FailureInCommandTarget,           // Indicates that the desired block cannot be opened because of a Failure in a CommandTarget
        FailureCompareObjectsAreSame,     // Indicates that the desired block cannot be opened because the objects in the CompareEditor are the same
        /// <summary>
        /// The compared objects are the same and the object is already open in a single editor.
        /// </summary>
        FailureCompareObjectsAreSameAndOpenedInSingleEditor, // Indicates that the desired object was already opened in an single editor
        /// <summary>
        /// Open denied because of restrictions in the current online state.
        /// </summary>
        FailureObjectIsFromDeniedOnlinePersistence, // Indicates that the desired block cannot be opened because of restrictions in the current online state
        FailureUnspecific                 // Indicates that the desired block cannot be opened because of a failure that cannot be categorized up to now
    }
}
