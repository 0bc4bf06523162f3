using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.ServiceContainer.Storages;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Helpers the DLCs of the safety parts share.
    /// </summary>
    internal static class CommonUtilities
    {
        /// <summary>
        /// The service container of a DLC, for the working context it is attached to.
        /// </summary>
        public static IServiceContainer CreateServiceContainer(IWorkingContext workingContext)
            => new ServiceContainerImp(new StorageFactory(), workingContext);

        /// <summary>
        /// The subtype of the object's core attributes; empty for no object or no attributes.
        /// </summary>
        public static string GetSubtype(ICoreObject coreObject)
            => coreObject?.GetCoreAttributes(false)?.Subtype ?? string.Empty;

        /// <summary>
        /// The subtype of the failsafe object's core object.
        /// </summary>
        public static string GetSubtype(FOM.IFObject fObject)
            => GetSubtype(fObject?.ExtractEncapsulatedCoreObject());

        /// <summary>
        /// Whether the object's subtype carries the safety mark ".Safety", which 075's SafetySubtypeSwitcher appends
        /// to make an object failsafe and removes to make it standard again.
        /// </summary>
        public static bool IsSafetySubtype(this ICoreObject coreObject)
            => GetSubtype(coreObject).Contains(".Safety");

        /// <summary>
        /// Whether the failsafe object's core object has the safety subtype.
        /// </summary>
        public static bool IsSafetySubtype(FOM.IFObject fObject)
            => IsSafetySubtype(fObject?.ExtractEncapsulatedCoreObject());

        /// <summary>
        /// Whether the object is a safety cyclic interrupt OB (subtype "OB.CyclicInterrupt.Safety", as 060 compares it).
        /// </summary>
        public static bool IsSafetyCyclicInterrupt(ICoreObject coreObject)
            => GetSubtype(coreObject) == "OB.CyclicInterrupt.Safety";

        /// <summary>
        /// Whether the object is a safety program cycle OB (subtype "OB.ProgramCycle.Safety").
        /// </summary>
        public static bool IsSafetyProgramCycle(ICoreObject coreObject)
            => GetSubtype(coreObject) == "OB.ProgramCycle.Safety";

        /// <summary>
        /// Whether the object is a safety synchronous cycle OB (subtype "OB.SynchronousCycle.Safety").
        /// </summary>
        public static bool IsSafetySynchronousCycle(ICoreObject coreObject)
            => GetSubtype(coreObject) == "OB.SynchronousCycle.Safety";

        /// <summary>
        /// Whether the object lies in a safety IO data blocks system folder: its folder has the subtype
        /// "SafetyIODataBlocksFolder", the identifier of that system folder below the safety resources folder (as
        /// 073's ProgramFolder names it; the PLC languages tell the resources folder by its subtype alike), which the
        /// folder has below the device and below a software unit.
        /// </summary>
        public static bool IsInSafetySystemIoBlockFolder(ICoreObject coreObject)
            => GetSubtype(coreObject?.GetParent()) == "SafetyIODataBlocksFolder";

        /// <summary>
        /// The working context of the object, as the PLC languages' CoreExtensions give it.
        /// </summary>
        public static IWorkingContext GetWorkingContext(ICoreObject coreObject)
            => Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CoreExtensions.GetWorkingContext(coreObject);

        /// <summary>
        /// Whether the program runs as the application that creates the system library (its application id
        /// "CreateSysLib", as the PLC languages' DLCs test it).
        /// </summary>
        public static bool IsInsideCreateSysLib(IWorkingContext workingContext)
            => workingContext != null && workingContext.ApplicationId as string == "CreateSysLib";

        public static bool IsInsideCreateSysLib(ICoreObject coreObject)
            => IsInsideCreateSysLib(GetWorkingContext(coreObject));

        /// <summary>
        /// Every object of the type in the context (a query on the type, as the consistency check's readers build theirs).
        /// </summary>
        public static ICoreObjectCollection GetAllCoreObjectsOfType(Siemens.Automation.ObjectFrame.Meta.TypeId typeId, ICoreContext coreContext, bool searchOnlyContextLocally = false, CollectionFlag collectionFlag = 0)
        {
            var typeIterator = new Siemens.Automation.ObjectFrame.Filter.TypeIterator(coreContext.Meta.GetObjectType(typeId), true, false);
            var query = coreContext.CreateObjectQuery(new Siemens.Automation.ObjectFrame.Filter.ObjectReferenceExpression(typeIterator), typeIterator, null, null);
            return coreContext.GetCoreObjectCollection(query, null, collectionFlag);
        }

        /// <summary>Every object of the type in the core context of the working context.</summary>
        public static ICoreObjectCollection GetAllCoreObjectsOfType(Siemens.Automation.ObjectFrame.Meta.TypeId typeId, IWorkingContext workingContext, bool searchOnlyContextLocally = false, CollectionFlag collectionFlag = 0)
            => GetAllCoreObjectsOfType(typeId, (ICoreContext)workingContext.DlcManager.Load(Dlcs.CoreContext, true), searchOnlyContextLocally, collectionFlag);

        /// <summary>
        /// The version a version text names, as the safety system versions ("V2.1") and display versions are written:
        /// a leading "V" is skipped; a text that names no version gives 0.0.
        /// </summary>
        public static System.Version ToVersion(string versionString)
        {
            string text = (versionString ?? string.Empty).Trim().TrimStart('V', 'v');
            if (text.IndexOf('.') < 0)
            {
                text += ".0";
            }
            return System.Version.TryParse(text, out System.Version version) ? version : new System.Version(0, 0);
        }

        /// <summary>
        /// Whether the ident is called, not only referenced: one of its cross-reference locations is a call (CALL, UC
        /// or CC), as 073's main safety ident container tells a call ident.
        /// </summary>
        public static bool IsCallIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
            => ident != null && System.Linq.Enumerable.Any(ident.Locations, t =>
                t.AccessKind == Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Call
                || t.AccessKind == Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.UC
                || t.AccessKind == Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.CC);

        /// <summary>
        /// The F-objects a folder holds, in it and in its sub folders (its aggregated elements, deep), without the
        /// folders themselves (as 073's master copy naming counts a folder's content).
        /// </summary>
        public static System.Collections.Generic.IEnumerable<FOM.IFObject> GetFolderContentElementsOnly(FOM.IFObject folder)
            => folder == null
                ? System.Linq.Enumerable.Empty<FOM.IFObject>()
                : System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(folder.GetAggregatedElements<FOM.IFObject>(true), t => !(t is FOM.IFolder)));

        /// <summary>
        /// The objects of the folder's content (GetFolderContentElementsOnly of its F-object).
        /// </summary>
        public static System.Collections.Generic.IEnumerable<ICoreObject> GetFolderContentObjectsOnly(ICoreObject folder, FOM.IFailsafeObjectFactory failsafeObjectFactory)
            => System.Linq.Enumerable.Select(GetFolderContentElementsOnly(failsafeObjectFactory.Create<FOM.IFObject>(folder)), t => t.ExtractEncapsulatedCoreObject());

        /// <summary>
        /// The password of a classic F-program as the controller gives it (an online version below V11): its
        /// decryption is not in the tree and no key is made, so it stands in and refuses (NotSupportedException).
        /// </summary>
        public static byte[] DecryptClassicPasswordBuffer(byte[] passwordBuffer)
            => throw new System.NotSupportedException("The decryption of a classic F-program's password is not in the build.");
    }
}
