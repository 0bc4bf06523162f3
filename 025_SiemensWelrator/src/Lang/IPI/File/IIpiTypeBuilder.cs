/*
 * Declares a fluent builder for an IPI type whose setters return the builder for chaining, before
 * IFileCoreObjectFactory.CreateIpiType takes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.File.Model;

namespace Siemens.Welrator.Lang.IPI.File
{
    /// <summary>
    /// The ipi type builder, as its users call it.
    /// </summary>
    public interface IIpiTypeBuilder
    {
        IIpiTypeBuilder SetName(string name);
        IIpiTypeBuilder SetNumber(int number);
        IIpiTypeBuilder SetVersionId(Guid versionId);
        IIpiTypeBuilder SetTypeId(Guid typeId);
        IIpiTypeBuilder SetTypeCategory(TypeCategoryEnum typeCategory);
        IIpiTypeBuilder SetInterfaceModified(DateTime timestamp);
        IIpiTypeBuilder SetModified(DateTime timestamp);
        IIpiTypeBuilder SetInterface(string xmlData);
        IIpiTypeBuilder SetInterfaceId(Guid interfaceId);
        /// <summary>
        /// The IPI type id is what IpiTypeProxy uses to find the type's target counterpart and to
        /// match instances in IsMuxable.
        /// </summary>
        IIpiTypeBuilder SetIpiTypeId(Guid ipiTypeId);
        /// <summary>
        /// IpiTypeProxy.BlockType reads the stored string back with Enum.TryParse into
        /// IpiBlockType, so a string naming no member, such as a misspelled name, reads back as
        /// None.
        /// </summary>
        IIpiTypeBuilder SetBlockType(string blockType);
        IIpiTypeBuilder SetIsOptimizedBlock(bool isOptimized);
        IIpiTypeBuilder SetProgrammingLanguage(ProgrammingLanguageEnum language);
        IIpiTypeBuilder SetComment(IDictionary<CultureInfo, string> comment);
        IIpiTypeBuilder SetBlockInterfaceComments(IDictionary<string, IDictionary<CultureInfo, string>> blockInterfaceComments);
        IIpiTypeBuilder SetOriginInfo(Guid originatorId, ulong detailsId);
        IIpiTypeBuilder SetCommentModified(CoreArrayByte commentModified);
    }
}
