using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.BlockInterface
{
    /* Warning!!! *
     *
     * Don't use the interface definitions with inline initialized members, because
     * they don't fit to a COM interface. Using them might lead to unexpected behaviour.
     */


    /// <summary>
    /// This is an interface wrapper for ICoreObject that covers only all necessary methods 
    /// and properties that are needed for the "block interface" part.  
    /// Unfortunatelly ICoreObject was not seperated in distinct interfaces so we really need a wrapper for reasons of deployment.
    /// This means new interface functions may be added additionally to obtain something difficult to query.
    /// All functions are exposed via iCoreObject only.
    /// </summary>
    internal interface ICoreObjectExtensionWrapper
    {
        /// <summary>
        /// Is the ICoreObject instance of the same runtime type of the TypeInfo
        /// </summary>
        /// <param name="coreObject">The ICoreObject instance to query</param>
        /// <param name="typeId">The type to compare with</param>
        bool IsExactTypeOf(ICoreObject coreObject, TypeId typeId);

        /// <summary>
        /// Is an ICoreObject located in the managed resources of an aggregation or union.
        /// </summary>
        bool IsInsideMasterCopies(ICoreObject block);

        /// <summary>
        /// Is an ICoreObject located in a type library.
        /// </summary>
        bool IsInsideTypeLibrary(ICoreObject block);

        /// <summary>
        /// Returns the target in FBProj or linked node in TType (or Opn, maybe deprecated)
        /// </summary>
        /// <param name="root">The ICoreObject to query</param>
        ICoreObject GetLinkedBlock(ICoreObject root);

        /// <summary>
        /// Contains the object a given relationship
        /// </summary>
        /// <param name="coreObject">The ICoreObject instance to query</param>
        /// <param name="relationId">The RelationId to look for.</param>
        bool HasLinks(ICoreObject coreObject, RelationId relationId);

        /// <summary>
        /// Invokes ICoreObject.EnumLinked and returns an IEnumerable
        /// </summary>
        /// <param name="coreObject">The ICoreObject instance to query</param>
        /// <param name="relationId">The RelationId to look for.</param>
        IEnumerable<ICoreObject> EnumerateLinkedObjects(ICoreObject coreObject, RelationId relationId);

        /// <summary>
        /// Invokes ICoreObject.EnumLinked and returns an IEnumerable
        /// </summary>
        /// <param name="coreObject">The ICoreObject instance to query</param>
        /// <param name="relationId">The RelationId to look for.</param>
        /// <param name="typeInfoFilter">An optional filter for return objets. Only the specified types will be returned</param>
        IEnumerable<ICoreObject> EnumerateLinkedObjects(ICoreObject coreObject, RelationId relationId, params IObjectTypeInfo[] typeInfoFilter);

        /// <summary>
        /// Returns the platform of that coreObject
        /// </summary>
        /// <param name="coreObject">The ICoreObject instance to query</param>
        /// <returns>The Platform ICoreObject instance</returns>
        ICoreObject GetEnvironment(ICoreObject coreObject);

        /// <summary>
        /// Returns the name of an ICoreObject instance
        /// </summary>
        /// <param name="coreObject">The ICoreObject instance to query</param>
        string GetName(ICoreObject coreObject);

        /// <summary>
        /// Checks if a root object (probably a FBProject) is located inside of a "syslibs" or "syslibs_src" project. This indicates a system library block (e.g.: SFB)
        /// </summary>
        /// <param name="root">The ICoreObject instance to query</param>
        bool IsRootFromSysLib(ICoreObject root);

        /// <summary>
        /// Contains the collection of parts
        /// </summary>
        /// <param name="root">The root ICoreObject instance to query e.g. FBProjects</param>
        /// <returns>The collection</returns>
        ICoreObjectCollection GetParts(ICoreObject root);

        /// <summary>
        /// Create a new object of objectToCopy, located at newParent.
        /// Note: The new object will be no associated to a specific frame application.
        /// </summary>
        /// <param name="newParent">The new location for the object copy</param>
        /// <param name="objectToCopy">The coreObject to be copied</param>
        /// <returns>the new copy object</returns>
        ICoreObject CopyObject(ICoreObject newParent, ICoreObject objectToCopy);

        /// <summary>
        /// Replaces the subpart within a rootPart (i.e. FBProject) with a new object.
        /// Note: The oldObject (the in subpart object) will be no deleted but will have no parent afterwards.
        /// </summary>
        /// <param name="root">The rootPart (i.e. FBProject)</param>
        /// <param name="subPart">The old object to be replaced</param>
        /// <param name="withSubPart">The new object</param>
        /// <param name="refreshBl">Refresh(Update) the block with BLOB only if the offsets have been changed.</param>
        int ReplaceSubPart(ICoreObject root, ICoreObject subPart, ICoreObject withSubPart, bool refreshBl = true);

        /// <summary>
        /// Returns the partition CRC for a FBPart/IntfPart to be considered in checksum calculations
        /// </summary>
        /// <param name="part">The part to calculate</param>
        uint GetPayloadCRC(ICoreObject part);

        /// <summary>
        /// Counts the number of links having defined relationId in the given core object 
        /// </summary>
        /// <param name="coreObject">The ICoreObject instance to query</param>
        /// <param name="relationId">The RelationId to look for.</param>
        int GetLinkCount(ICoreObject coreObject, RelationId relationId);

        /// <summary>
        /// Returns the root of an FBPart,IntfPart and INSTANCE_PART
        /// </summary>
        /// <param name="block">The ICoreObject of the root</param>
        ICoreObject GetRootPart(ICoreObject block);

        /// <summary>
        /// Contains the first object of a given relationship
        /// </summary>
        /// <param name="coreObject">The ICoreObject instance to query</param>
        /// <param name="relationId">The RelationId to look for.</param>
        ICoreObject GetFirstLinkedObject(ICoreObject coreObject, RelationId relationId);

        /// <summary>
        /// return the user root in Business logics
        /// </summary>
        ICoreObject GetUserRootPart(ICoreObject block);

        /// <summary>
        /// Returns a core object adapter intended for access to the underlying DCE declaration
        /// </summary>
        /// <param name="block">A core object of type "FBPart"/"IntfPart"/"InstancePart"</param>
        /// <returns>An adapter for accessing the DCE declaration</returns>
        IDeclaration GetDeclaration(ICoreObject block);

        /// <summary>
        /// Creates TypeLib wise compliant instance of KeyValuePair. 
        /// </summary>
        /// <remarks>This is due to a TLBIMP issue of handling the language ANSI2015 (lang=12) properly and not half dead.</remarks>
        /// <typeparam name="T1">Type of the KeyValuePair key</typeparam>
        /// <typeparam name="T2">Type of the KeyValuePair value</typeparam>
        /// <param name="key">The key</param>
        /// <param name="value">The value</param>
        KeyValuePair<T1, T2> MakePair<T1, T2>(T1 key, T2 value);

        /// <summary>
        /// Inserts a FB or Instance part to the FBProject at a given, fixed location.
        /// </summary>
        /// <param name="rootPart">The FBProject root.</param>
        /// <param name="fixedIndex">The index addressing a fixed part location.</param>
        /// <param name="part">The part to insert.</param>
        /// <param name="replace">Indicates if a potential existing part is to be replaced by the new part.</param>
        /// <returns><see cref="Siemens.Automation.ObjectFrame.ICoreObject" /> representing the input fixed part; otherwise, null.</returns>
        ICoreObject SetPartAt(ICoreObject rootPart, int fixedIndex, ICoreObject part, bool replace = false);

        /// <summary>
        /// Parses a BUSINESSLOGIC element and calls SetIFXDLC on a given core object, if the node really differs.
        /// </summary>
        /// <param name="coreObject">The object that is to compile afterwards.</param>
        /// <param name="businessLogicDlc">A DLC that has predifined nodes &lt;SRCBLOCK&gt;,&lt;SIMPLEPROC&gt;,&lt;COMPOUNDPROC&gt;. Nodes &lt;STATICCONSISTENCY&gt; and &lt;DYNAMICCONSISTENCY&gt; are optional.</param>
        void ResetBusinessLogic(ICoreObject coreObject, string businessLogicDlc);

        /// <summary>
        /// Gets string value of the expando data.
        /// </summary>
        /// <param name="block">The Core Object.</param>
        /// <param name="attributeName">The expando attribute name.</param>
        /// <param name="defaultValue">The default value of attribute. In case value is null or whitespace.</param>
        /// <returns><see cref="System.String" /> that contains the expando value.</returns>
        string GetIECPLExpandoData(ICoreObject block, string attributeName, string defaultValue = null);

        /// <summary>
        /// Returns the type of an interface context using internal lookup tables.
        /// </summary>
        /// <param name="context">Interface context attribute.</param>
        /// <param name="blockType">Block type to be verified.</param>
        bool IsBlockType(InterfaceContext context, InterfaceContext blockType);

        /// <summary>
        /// Returns the make level of an ICoreObject instance using internal lookup tables.
        /// </summary>
        /// <param name="block">The block ICorebject.</param>
        /// <param name="level">The make level to be tested.</param>
        bool HasMakeLevel(ICoreObject block, MakeLevel level);

        /// <summary>
        /// Sets the make level at an ICoreObject instance using internal lookup tables.
        /// </summary>
        /// <param name="block">The block ICorebject.</param>
        /// <param name="level">The make level.</param>
        /// <param name="set">Option to clear the make level.</param>
        bool SetMakeLevel(ICoreObject block, MakeLevel level, bool set = true);

        /// <summary>
        /// Returns the type code for an existing ICoreObject block instance.
        /// </summary>
        /// <param name="block">The block ICorebject.</param>
        BlockClass GetBlockType(ICoreObject block);

        /// <summary>
        /// Returns the pl object of an ICoreObject instance using internal lookup tables.
        /// </summary>
        /// <param name="block">The block ICorebject.</param>
        IIECPLObject GetIECPLObject(ICoreObject block);

        /// <summary>
        /// Returns the predefined system type category (example for \"block_consistency\") for the coreObject.
        /// </summary>
        /// <param name="coreObject">The ICoreObject to query</param>
        /// <param name="throwOnError">Disable exception use for testability.</param>
        Category GetTypeCategory(Automation.ObjectFrame.ICoreObject coreObject, bool throwOnError = true);

        /// <summary>
        /// Sets the specified flags and updates the DLC only, if the flag options are different.
        /// </summary>
        /// <param name="part">The ICoreObject of a partition</param>
        /// <param name="flag">The flag options</param>
        /// <param name="set"><c>true</c> if to set the flag; otherwise clear it.</param>
        void SetPartFlags(Automation.ObjectFrame.ICoreObject part, InterfacePartFlag flag, bool set = true);
    }
}
