/*
 * Holds add-on data per member, keyed by string path. The non-generic base maps paths to members,
 * checks members, drops or rewrites paths when member ids change, with or without array indices,
 * builds remapping containers and returns a disposable from DisableEventing. The generic form adds
 * the typed path-to-data dictionary, per-member SetData and GetCurrentContainer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.ResourceHandling.DOLInternal.Services.OffsetCheck;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal interface IAddOnDataContainer
    {
        IStorageManager StorageManager { get; }
        bool HasData { get; }
        int DataCount { get; }
        IEnumerable<string> Paths { get; }
        /// <summary>
        /// Two lookups: one by raw path string and one by a parsed AccessPath.
        /// </summary>
        IMember FindMemberByPath(string path);
        IMember Lookup(AccessPath path);
        string Identifier { get; }
        bool IsValidMember(IMember member);
        void RemovePath(string path);
        void ReplaceMemberID(IMember member, string oldPath, string newPath);
        void ReplaceMemberIDWithIndices(IMember member, string oldPath, string newPath);
        string GetStartingPathWithoutIndices(string path);
        IRemappingDataContainer CreateRemappingContainer();
        IDisposable DisableEventing();
    }

    internal interface IAddOnDataContainer<T> : IAddOnDataContainer
    {
        IDictionary<string, T> Data { get; }
        IAddOnDataContainer<T> GetCurrentContainer();
        void SetData(IMember member, T data);
    }
}
