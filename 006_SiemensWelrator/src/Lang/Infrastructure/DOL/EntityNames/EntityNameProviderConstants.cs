/*
 * Holds the string constants used when building entity names: five origin identifiers grouped
 * under OriginTypeResourceId and three values grouped under TypeInWork.
 */
namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames
{
    using System;

    internal static class EntityNameProviderConstants
    {
        internal static class OriginTypeResourceId
        {
            internal const string ProjectLib = "CompareProjectLibPrefix";
            internal const string Online = "CompareOnlineTitleSuffix";
            internal const string MasterCopy = "CompareMasterCopySuffix";
            internal const string Type = "CompareTypeSuffix";
            internal const string Offline = "CompareOfflineTitleSuffix";
        }

        internal static class TypeInWork
        {
            internal const string ResourceId = "InTestNameExtension";
            /// <summary>
            /// The assembly file name and the full type name are kept as plain strings, so this
            /// class holds no compile-time reference to that assembly or type.
            /// </summary>
            internal const string AssemblyName = "Siemens.Welrator.Lang.BlockLogic.dll";
            internal const string TypeName = "Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeHelper";
        }
    }
}
