/*
 * Declares the contract for managing PLC tag tables and their tags. It covers creating, naming,
 * finding and listing tables, and marking default tables. It also covers creating and looking up
 * root tags by name, type and relation, and linking reference tags to controller tags. Retain
 * sizes and load-relevant timestamps are read and written per address range. Whole-scope name
 * lookups go through the ITagCache that GetAllTags returns.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.SplTagService {
    public interface ISplTagService {
        /// <summary>
        /// isDefaultTagTable is optional and defaults to false, so a two-argument call asks for an
        /// ordinary table; SetDefaultTagTable is the separate member for changing the default
        /// later.
        /// </summary>
        ICoreObject CreateTagTable(string name, ICoreObject plcTagsFolder, bool isDefaultTagTable = false);
        string GetUniqueTagTableName(string suggestedName, ICoreObject target);
        /// <summary>
        /// tagTable is optional and defaults to null; this overload takes an existing IBLTag as its
        /// input, unlike the two overloads further down that take an IObjectTypeInfo.
        /// </summary>
        IBLTag CreateRootTag(ICoreObject target, IBLTag tagInfo, ICoreObject tagTable = null);
        IEnumerable<IBLTag> GetTags(ICoreObject tagTable, bool includeTags, bool includeUserConstants, bool includeSystemConstants);
        ICoreObject GetPlcTagsFolder(ICoreObject parent);
        ICollection<ICoreObject> GetAllTagTables(ICoreObject scope);
        /// <summary>
        /// The compiler picks between this overload and the next by the argument's static type: an
        /// ISplSwUnit comes here, any ICoreObject goes to the next one.
        /// </summary>
        ICollection<ICoreObject> GetTagTables(ISplSwUnit unit);
        ICollection<ICoreObject> GetTagTables(ICoreObject parent);
        ICoreObject GetDefaultTagTable(ICoreObject parent);
        void SetDefaultTagTable(ICoreObject tagTableToBeSetAsDefaultTable);
        IFingerprintContainer GetFingerprintContainer(ICoreObject tagTable);
        void AssignUniqueLocalIdentifier(IBLTag offlineTag);
        void AssignUniqueLocalIdentifierForSystemConstant(IBLTag offlineConstant);
        ICoreObject FindTagTable(string tagTableName, ICoreObject target);
        ITagCache GetAllTags(ICoreObject scope);
        /// <summary>
        /// This three-argument overload is separate from object.Equals, and its result depends on
        /// the cultures passed in.
        /// </summary>
        bool Equals(IBLTag left, IBLTag right, IEnumerable<CultureInfo> culturesToCompare);
        bool IsTagTable(ICoreObject objectToCheck);

        /// <summary>
        /// The @ prefix lets dynamic be used as a parameter name; the same flag recurs in the find
        /// members below.
        /// </summary>
        IList FindRootTags(ICoreObject parent, IObjectTypeInfo tagType, string relation, bool @dynamic);
        IBLTag CreateRootTag(ICoreObject parent, IObjectTypeInfo tagType);
        IBLTag CreateRootTag(ICoreObject parent, IObjectTypeInfo tagType, IDictionary<string, object> initializer);
        ICoreObject CreateTagsTRef(ICoreObject parent, IObjectTypeInfo tagType, string name, bool makeUnique);
        /// <summary>
        /// Three overloads of rising detail: parent only, then parent with a tag type, then also
        /// the dynamic flag.
        /// </summary>
        IList FindControllerTargetTags(ICoreObject parent);
        IList FindControllerTargetTags(ICoreObject parent, IObjectTypeInfo tagType);
        IList FindControllerTargetTags(ICoreObject parent, IObjectTypeInfo tagType, bool @dynamic);
        IList FindRootTagsByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, string relation, bool @dynamic, bool ignoreCase);
        IBLTag FindRootTagByName(string tagName, ICoreObject parent, string relation, bool ignoreCase);
        IBLTag FindRootTagByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, string relation, bool ignoreCase);
        IList FindControllerTargetTagsByName(string tagName, ICoreObject parent);
        IList FindControllerTargetTagsByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType);
        IList FindControllerTargetTagsByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, bool @dynamic, bool ignoreCase);
        IBLTag FindControllerTargetTagByName(string tagName, ICoreObject parent);
        IBLTag FindControllerTargetTagByName(string tagName, ICoreObject parent, IObjectTypeInfo tagType, bool ignoreCase);
        IList FindEamtzTagsByAddressRange(ICoreObject controllerTarget, SimaticAddressRange addressRange, bool @dynamic);
        void SetReferenceTagsRef(ICoreObject refTag, Func<ICoreObject> provideControllerTag);
        IBLTag GetReferenceTagsRef(ICoreObject refTag);
        IBLTag GetRelatedCoreTag(ICoreObject refTag);
        IDomainGridObjectCollection CreateCollection(ICoreObjectCollection baseCollection);
        IBrowsingFilter CreateTagSimpleFilter(string scope, string target, IObjectTypeInfo item, string attributeId, object attrValue, TagFilterSimpleOperator op, bool ignoreCase);
        /// <summary>
        /// This is declared as a pair with ResumeCollectionEvents, but nothing in the interface
        /// ties the two together, so the caller must match each suspend with a resume.
        /// </summary>
        void SuspendCollectionEvents();
        void ResumeCollectionEvents();
        /// <summary>
        /// There are getters for both SimaticAddressRange and WelratorAddressRange, while the
        /// setter below accepts only SimaticAddressRange.
        /// </summary>
        int GetRetainMemorySize(ICoreObject controllerTarget, SimaticAddressRange addressRange);
        int GetRetainMemorySize(ICoreObject controllerTarget, WelratorAddressRange addressRange);
        void SetRetainMemorySize(ICoreObject controllerTarget, SimaticAddressRange addressRange, int value);
        DateTime GetLoadRelevantModifiedTime(ICoreObject controllerTarget, SimaticAddressRange addressRange);
        void SetLoadRelevantModifiedTime(ICoreObject controllerTarget, SimaticAddressRange addressRange, DateTime value);
        /// <summary>
        /// Constants have their own timestamp getter and setter, which take no address range.
        /// </summary>
        DateTime GetLoadRelevantModifiedTimeForConstants(ICoreObject controllerTarget);
        void SetLoadRelevantModifiedTimeForConstants(ICoreObject controllerTarget, DateTime value);
        ICoreObjectCollection GetDefaultTagTables(ICoreObject parent, IObjectTypeInfo typeFilter, bool createIfNotFound);
        bool IsDefaultTagTable(ICoreObject tagTable);
        bool IsMasterDefaultTagTable(ICoreObject tagTable);
        void CopyTagTablesAndUserContent(ICoreObject tagSystemFolder, ICoreObject target);
        bool IsReadOnly(ICoreObject tagTable);
    }

    /// <summary>
    /// GetAllTags returns this cache; its one member finds a tag by name.
    /// </summary>
    public interface ITagCache {
        IBLTag FindTag(string name);
    }
}
