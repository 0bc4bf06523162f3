namespace Siemens.Welrator.Lang.IPI.File.BL
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.IPI.BL;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;

    /// <summary>
    /// The ipi type proxy, as its users call it.
    /// </summary>
    public interface IIpiTypeProxy : IIpiObject
    {
        ICoreObject CoreObject { get; }

        IWorkingContext WorkingContext { get; }

        ICultureManager CultureManager { get; }

        Guid TypeId { get; }

        Guid VersionId { get; }

        IpiBlockType BlockType { get; }

        ProgrammingLanguageEnum ProgrammingLanguage { get; }

        bool IsOptimized { get; }

        bool IsBelowClassicTarget { get; }

        DateTime InterfaceModified { get; }

        CoreArrayByte CommentModified { get; }

        /// <summary>The types the type's interface uses; null for none.</summary>
        IEnumerable<IIpiTypeProxy> UsedTypes { get; }

        /// <summary>The type's interface as stored.</summary>
        CoreXmlBlob Interface { get; }

        CoreXmlBlob SerializedComment { get; }

        CoreXmlBlob SerializedInterfaceComments { get; }

        /// <summary>The type's object in the target that persists with it; a new one when asked and missing.</summary>
        IIpiBusinessLogicObject GetCoPersistenceInstance(bool createNew);
    }
}
