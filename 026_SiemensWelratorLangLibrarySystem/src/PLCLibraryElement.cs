namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// A library element the PLC library service found for a controller (by block type and number,
    /// type GUID or version GUID), and whether it may be copied into the PLC
    /// (CopyPlcLibraryObjectToProject refuses elements that may not).
    /// </summary>
    public class PLCLibraryElement : VELVOTROLibraryElement
    {
        public PLCLibraryElement(ICoreObject coreObject, bool canBeCopiedToPlc)
        {
            CoreObject = coreObject ?? throw new ArgumentNullException(nameof(coreObject));
            CanBeCopiedToPlc = canBeCopiedToPlc;
        }

        /// <summary>The library element's object.</summary>
        public ICoreObject CoreObject { get; }

        /// <summary>
        /// The element's data type object. The service finds elements by their own object, so that
        /// object stands for its data type too.
        /// </summary>
        public ICoreObject Datatype => CoreObject;

        /// <summary>Whether the element may be copied into the PLC.</summary>
        public bool CanBeCopiedToPlc { get; }
    }
}
