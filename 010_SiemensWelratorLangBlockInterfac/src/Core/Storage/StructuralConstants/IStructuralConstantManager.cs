/*
 * Declares the manager of an interface's structural constants, tied to a storage manager and root
 * part. Constants are held in the Constants list and in Data, keyed by string. Callers create
 * usages from input text at an index, handing in a map of pasted constants. They look constants up
 * by usage path or display name, translate between cross-reference uids and paths, and adapt to
 * ident changes. Usages are removed by member id; the overload taking a new type returns a string
 * map. DisableEventing returns an IDisposable, so the suppression it starts ends when that object
 * is disposed.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Core.Support.Validator;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants
{
    internal interface IStructuralConstantManager
    {
        IList<IStructuralConstant> Constants { get; }
        IDictionary<string, IStructuralConstant> Data { get; }
        int DataCount { get; }
        bool HasConstants { get; }
        bool HasData { get; }
        string Identifier { get; }
        IEnumerable<string> Paths { get; }
        IStorageManager StorageManager { get; }
        IXmlPartRoot StorageRootPart { get; }

        bool AdaptIdents(IIdentChangesDictionary identChanges);

        IRemappingDataContainer CreateRemappingContainer();
        void CreateUsage(string usagePath, string input, int index, IDictionary<string, string> pastedConstants);

        IDisposable DisableEventing();

        IMember FindMemberByPath(string path);

        IStructuralConstant GetConstant(string usagePath);

        IStructuralConstant GetConstantByName(string display);

        IList<string> GetConstantsWithUsagesInLockedArea();

        IList<KeyValuePair<string, IStructuralConstant>> GetConstUsages(string memberPath = null);

        IAddOnDataContainer<IStructuralConstant> GetCurrentContainer();

        string GetPathFromXRefUId(int uid);

        string GetStartingPathWithoutIndices(string path);

        IDictionary<int, int> GetUsedXRefLocations();

        bool IsValidMember(IMember member);

        void LoadFromV13Storage(string display, string value, int refId, int uid, string usagePath);

        IMember Lookup(AccessPath accessPath);

        void RemovePath(string path);

        void RemoveUsages(MemberID memberId, RemoveMode mode);
        IDictionary<string, string> RemoveUsages(MemberID memberId, string newType, string oldTypeErrorId, IDictionary<string, string> pastedConstants);

        void SetData(IMember member, IStructuralConstant data);

        string GetMemberPath(string usagePath);

        void ValidateStructuralConstantOnContextObjectAccessibilitychanged();
    }


    /// <summary>
    /// Member and Children are single bits, so DimensionString's 3 equals Member | Children as
    /// flags; MembersOnly uses bit 4.
    /// </summary>
    [Flags]
    internal enum RemoveMode : byte
    {
        Member = 0x01,
        Children = 0x02,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DimensionString = 3,
        MembersOnly = 4,
    }
}
