using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.ExtendedDiagnostics;
using Siemens.Automation.Basics.Trace;
using Siemens.Automation.ObjectFrame.Util;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Base.FrameExtension;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockEditor;
using Siemens.Welrator.Lang.Model.Tasks;
using Siemens.Automation.ObjectFrame.Ast;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Platform.Infrastructure;
using Siemens.Welrator.Lang.ResourceHandling;
using Siemens.Automation.ObjectFrame.IO;
using Siemens.Automation.ObjectFrame.Classes;
using Siemens.Welrator.AlarmServices.Interfaces.Structures;
using Siemens.Welrator.AlarmServices.Interfaces.Alarms;
using Siemens.Welrator.Lang.BlockInterface.Core.Support.UDA;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.PackageLoader.Interfaces.Types;
using Siemens.Welrator.Lang.Public.ServiceInterfaces;
using Siemens.Welrator.Lang.Public.Enums;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.PLDocumentation.Interfaces.Core;
using Siemens.Welrator.AlarmServices.Interfaces.Views;
using Siemens.Welrator.PlcLanguages.Public.Services;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.Types;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.BlockInterface.Common.MemberConstraints;
using Siemens.Welrator.Lang.BlockInterface.Common.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLFramework;
using Siemens.Welrator.AlarmServices.Interfaces.Structures.AlarmData;
using Siemens.Welrator.Lang.BlockInterface.Core.Extension;
using Siemens.Automation.Basics.Performance;
using Siemens.Automation.Basics.ProcessEnvironment;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.UDAControllers.TemplateController;
using Siemens.Welrator.Lang.BlockInterface.UDAControllers;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.PreProcessor;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Types.Internal.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.Variables;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Visit;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Tia.Plc.MemoryModel.Catalog.Domain;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Root storage part of a block interface. It joins the structural member handling with line
    /// containment and adds block-level data: sections, version and library data, sub parts,
    /// extension parts, offsets, setpoints and payload tokens.
    /// </summary>
    internal interface IXmlPartRoot : IXmlStructuralPartBase, ILineContainer
    {
        #region Properties

        /// <summary>
        /// Section used when a caller does not name one.
        /// </summary>
        Section DefaultSection { get; }

        /// <summary>
        /// Root data record of the interface as stored.
        /// </summary>
        RootInterfaceT Data { get; }

        /// <summary>
        /// Version data of the interface; kept apart from LibraryData so library-related state can
        /// be read on its own.
        /// </summary>
        IInterfaceVersionData VersionData { get; }
        
        IInterfaceLibraryData LibraryData { get; }

        /// <summary>
        /// Block type as an InterfaceContext value. The separate InterfaceContext property is read
        /// from the storage parts, so the two are not declared to be the same source.
        /// </summary>
        InterfaceContext BlockType { get; }

        /// <summary>
        /// Helper to check if the Interface has the given InterfaceContext 
        /// </summary>
        /// <param name="interfaceContext">The Interface context that hopefully matches the Interface</param>
        /// <returns>True if the given Interface context is hopefully the Interface context</returns>
        bool Has(InterfaceContext interfaceContext);

        /// <summary>
        /// Library block reference. Read it together with IsFromLib, and clear it through
        /// ResetLibRef rather than by assignment.
        /// </summary>
        LibBlockRef LibRef { get; }

        /// <summary>
        /// True when the interface comes from a library. Library data and the library reference
        /// belong to this state.
        /// </summary>
        bool IsFromLib { get; }

        /// <summary>
        /// Load the whole tree of nested xml members
        /// This is needed while we work on the xmlTree e.g. in visit or accessing the storage with data blocks
        /// </summary>
        /// <param name="reader">The storage reader</param>
        void LoadAllFromReader(IStorageReader reader);
        #region SubParts

        /// <summary>
        /// Returns the ordered collection of all subParts. The order is needed to do the element->line spread.
        /// This will return all Line and External Type Parts after orientating ist self at the line list
        /// </summary>
        /// <value>The sub parts.</value>
        IEnumerable<IXmlPartBase> SubParts { get; }

        /// <summary>
        /// Refreshs the cached subPart on the given pos.
        /// </summary>
        /// <param name="pos">The pos.</param>
        /// <param name="withSubPart">The with sub part.</param>
        void RefreshCachedSubPart(int pos, ICoreObject withSubPart);

        /// <summary>
        /// Determines whether [has sub parts loaded].
        /// </summary>
        /// <value><c>true</c> if [has sub parts loaded]; otherwise, <c>false</c>.</value>
        bool HasSubPartsLoaded { get; }

        /// <summary>
        /// Loads the sub parts.
        /// </summary>
        /// <param name="force">if set to <c>true</c> [force].</param>
        void LoadSubParts(bool force = false);

        /// <summary>
        /// Gets the sub part.
        /// </summary>
        /// <param name="fixedIndex">Index of the fixed.</param>
        /// <returns></returns>
        IXmlPartBase GetSubPart(int fixedIndex);

        /// <summary>
        /// Returns the structural part that belongs to a line. With setParent left true the part's
        /// parent is set as part of the lookup, so pass false only when the parent link must stay
        /// untouched.
        /// </summary>
        IXmlStructuralPartBase GetSubPart(IXmlPartLine line, bool setParent = true);

        /// <summary>
        /// Adds the part to the corresponding property of SubParts
        /// </summary>
        /// <param name="fixedIndex">Index of the fixed.</param>
        /// <param name="part">The part raw (not wrapped).</param>
        /// <returns>The inserted part as BL</returns>
        IXmlPartBase AddPart(int fixedIndex, ICoreObject part);

        /// <summary>
        /// Adds the part to the corresponding property of SubParts
        /// </summary>
        /// <param name="fixedIndex">Index of the fixed.</param>
        /// <param name="partBL">The part wrapped as business logic container.</param>
        void AddPart(int fixedIndex, IXmlPartBase partBL);

        /// <summary>
        /// Deletes the part.
        /// </summary>
        /// <param name="part">The part.</param>
        void DeletePart(ICoreObject part);

        /// <summary>
        /// Deletes the part therefore the member ID is needed
        /// </summary>
        /// <param name="fixedIndex">Index of the fixed.</param>
        /// <param name="memberID">The member ID.</param>
        /// <param name="removeIdents">call remove ident</param>
        void DeletePartAt(int fixedIndex, MemberID memberID, bool removeIdents);

        /// <summary>
        /// Removes the external part at. Called by External TypeManager only
        /// </summary>
        /// <param name="fixedIndex">Index of the fixed.</param>
        /// <param name="releaseExternalType">if set to <c>true</c> [release external type].</param>
        /// <returns></returns>
        ICoreObject RemoveExternalPartAt(int fixedIndex, bool releaseExternalType = true);

        /// <summary>
        /// Sets a line or external type to the sub part list
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="part">The part.</param>
        void SetSubPart(int index, IXmlPartBase part);

        /// <summary>
        /// Inserts the part.
        /// </summary>
        /// <param name="newPart">The new part.</param>
        /// <param name="fixedIndex">Index of the fixed.</param>
        /// <returns></returns>
        int InsertPart(ICoreObject newPart, int fixedIndex = -1);
        
        /// <summary>
        /// Determines the next free sub part index.
        /// </summary>
        /// <param name="mergeXml">
        /// If set to true, the highest sub part index of the linked xml is regarded.
        /// If set to false, the next index computed on previous xml parts only is returned.
        /// </param>
        /// <returns>The next free sub part index</returns>
        int GetNextFreeSubPartIndex (bool mergeXml = false);

        /// <summary>
        /// Applies the updates gathered by PrepareSubPartsInsideUndo. Call it with that method's
        /// result, so the prepare step runs first and the update step second.
        /// </summary>
        void UpdateSubPartsInsideUndo(List<IXmlPartBase> subPartsToUpdate);
        #endregion
        #region software unit interface

        /// <summary>
        /// Extension parts keyed by their CLR type, so each extension type has at most one entry.
        /// </summary>
        PEDictionary<Type, XmlExtensionPart> ExtensionParts { get; }

        /// <summary>
        /// Walks the extension parts of type T and returns the first one the predicate accepts.
        /// storagePath is passed by reference and can be rewritten during the walk.
        /// includeLocalPart controls whether this root's own part is considered as well, checkLibBlocks
        /// whether the parts of external types that come from a library are.
        /// </summary>
        T IterateExtensionParts<T>(ref string storagePath, Func<T, string, bool> predicate, bool includeLocalPart = true, bool checkLibBlocks = true)
            where T : XmlExtensionPart;


        /// <summary>
        /// Gets the extension part.
        /// </summary>
        /// <typeparam name="T">type of the extension part to get</typeparam>
        /// <param name="createIfNotExisting">if there is currently no suitable object and if true a new instance of the given type is create and added to extension list.</param>
        /// <returns>Returns the InnerVersion SUT or null</returns>
        T GetExtensionPart<T>(bool createIfNotExisting = true) where T : XmlExtensionPart;

        /// <summary>
        /// isReference picks between the reference manager and the instance manager, matching
        /// ExternalTypeReferenceManager and ExternalTypeInstanceManager on the base interface.
        /// </summary>
        IExternalTypeManager GetExternalTypeManager(bool isReference);

        /// <summary>
        /// Manager for the structural constants declared on this interface.
        /// </summary>
        StructuralConstantManager StructuralConstantManager { get; }

        /// <summary>
        /// Reads the Interface context based on the Storage InterfaceContext Parts
        /// </summary>
        InterfaceContext InterfaceContext { get; }

        #endregion
        #endregion
        
        #region offset

        /// <summary>
        /// With a null declaration the initialisation works without a declaration context. The
        /// returned bool reports the outcome to the caller.
        /// </summary>
        bool InitExtensionMemory(IDeclaration decl = null);

        /// <summary>
        /// Checks whether the current offsets of an interface are valid concerning 
        /// the instance db type. An instance db has topset type NatOrd (and symbolOrigin Ali), 
        /// while a source block may have NatOrd,DBOrd or DBOrdSrc.
        /// </summary>
        /// <param name="isInstanceDB">true, if type flags of the instance DB should be checked</param>
        /// <returns>true, if offsets match to type flags</returns>
        bool GetOffsetsValidByTypeFlags(bool isInstanceDB);
        #endregion
        #region setpoint
        /// <summary>
        /// Returns true if there is any setpoint on this block or any member of this block.
        /// 
        /// Hiding or showing an existing PointType, SetPointName or any SetPoint value, or adding a new 
        /// setpoint on this Interface part modifies the structure (version) but not the syntax version of the interface. 
        /// 
        /// - existing instances are not modified. 
        /// 
        /// The version is determined by the count of changes on any setpoint of this interface.
        /// 
        /// This means in detail:
        /// - all instances copy the advanced symbolics tokens of the source during initialization 
        ///   things like: SetPointName,SetPoint,DataType,Retain and UserHidden
        /// - AliasDefinitions are not changed, 
        ///   the only change that they could have, is the number and sequence of data blocks 
        ///   if the source data block of an interface SD structure itself is created from an UDT with SD members.
        /// - resulting changes on the sourceblock are neglectable, 
        ///   they are not importend to uplevel blocks, cause the sat does not change.
        /// - same is similar for the changes of the header of a DB source block.
        ///
        /// </summary>
        bool HasSetPoint { get; }

        /// <summary>
        /// Determines how many changes have been done on the set point tokens of this interface 
        /// This information goes into the interface syntax version guid of this block.
        /// </summary>
        int SetPointCount { get; set; }

        /// <summary>
        /// Determines how many changes have been done on the header (attributes) 
        /// of a structure used as type. 
        /// This information goes into the interface syntax version guid of this block.
        /// </summary>
        int SubTypeVersChangeCount { get; set; }
        
        #endregion
        #region Payload

        /// <summary>
        /// Gets the payload.
        /// </summary>
        /// <typeparam name="T">The type of the requested payload</typeparam>
        /// <param name="line">The owner line which provides the intern storage</param>
        /// <param name="tokenName">Name of the token.</param>
        /// <param name="createToken">if token does not exists and (createToken == true) than create a new token</param>
        /// <returns>the stored payload an or null</returns>
        T GetPayload<T>(IXmlPartLine line, string tokenName, bool createToken = false) where T : class, new();

        /// <summary>
        /// Sets the payload.
        /// </summary>
        /// <param name="line">The owner line which provides the intern storage</param>
        /// <param name="tokenName">Name of the token.</param>
        /// <param name="data">The payload for further use in IDE.</param>
        void SetPayload(IXmlPartLine line, string tokenName, object data);

        #endregion
        #region Creation

        /// <summary>
        /// Creates the structure.
        /// </summary>
        /// <param name="line">The line.</param>
        void CreateStructure(IXmlPartLine line);

        /// <summary>
        /// Clears the library reference. Call it when the interface stops being tied to a library
        /// block.
        /// </summary>
        void ResetLibRef();

        #endregion
        /// <summary>
        /// Undoes extension parts that were only added virtually, such as ones created on demand by
        /// GetExtensionPart.
        /// </summary>
        void UndoVirtualExtensionParts();

        /// <summary>
        /// Collects e.g. the inserted blocks and/or the updated XML root for undo
        /// </summary>
        /// <param name="changeParts"></param>
        /// <returns></returns>
        List<IXmlPartBase> PrepareSubPartsInsideUndo(List<ICoreObject> changeParts);

        /// <summary>
        /// Readies the part for reading. Call it before members are accessed through a reader.
        /// </summary>
        void PrepareRead();

        /// <summary>
        /// Initialises the part's state once the part exists.
        /// </summary>
        void InitPart();
    }
}
