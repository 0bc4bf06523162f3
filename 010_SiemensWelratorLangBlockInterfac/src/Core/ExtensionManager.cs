using Siemens.Automation.Basics;
// The member flags a line holds (ILine.MemberFlags), as the name validation tests them.
using IPMemberFlags = Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members.MemberFlags;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.Lang.Components;
using Siemens.Welrator.Lang.Components.Interface;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.NamedValue.Types;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.InterfaceImplementations.Bootstrapping;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
    // This class contains the mechanism for calling extensions that might be plugged into
    // the Block Interface.
    internal sealed class ExtensionManager : IExtensionManager
    {
        #region Fields

        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// Stays null when no extension applies; read it only through Extensions, which turns null
        /// into an empty sequence.
        /// </summary>
        private BlockInterfaceExtensions[] m_Extensions;

        #endregion

        #region Base
        private IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }
        #endregion // Base

        #region IExtensionManager

        #region Extensions

        /// <summary>
        /// Provides the extensions accessible within this working context.
        /// </summary>
        /// <value>The extensions for this working context.</value>
        public IEnumerable<IBlockInterfaceExtensions> Extensions
        {
            get
            {
                // Copied to a local so the null check and the return see the same array.
                var extensions = m_Extensions;
                return extensions ?? Enumerable.Empty<IBlockInterfaceExtensions>();
            }
        }

        #endregion

        #region UDA Extensions

        private IEnumerable<IUdaExtension> UdaExtensions
        {
            get
            {
                // Cached in the working context's disposing bag under this key, so the extensions
                // load once per context; SetExtension(IUdaExtension) overwrites the same entry.
                return LoadAndCacheDlcs<IUdaExtension>("UDAextensions");
            }
        }

        /// <summary>
        /// Sets the UDA extension.
        /// </summary>
        /// <param name="extension">The UDA extension.</param>
        public void SetExtension(IUdaExtension extension)
        {
            PEDictionary<string, object> dictionary = WorkingContextExtensionFacade.Instance.GetCommonService<IBlockInterfaceCompileSupport>(WorkingContext).DisposingBag;
            // Replaces any cached or loaded UDA extensions with just this one, for every later
            // UdaExtensions read in this working context.
            dictionary["UDAextensions"] = new IUdaExtension[] { extension };
        }

        #endregion

        #region Extension Factories

        private IEnumerable<IBlockInterfaceExtensionFactory> ExtensionFactories
        {
            get
            {
                return LoadAndCacheDlcs<IBlockInterfaceExtensionFactory>("ExtensionFactories");
            }
        }

        /// <summary>
        /// Load Dlcs for the given interface type and store them in the working context.
        /// </summary>
        /// <typeparam name="T">The Dlc type.</typeparam>
        /// <param name="cacheKey">The cache key, could have more than one per type</param>
        /// <returns>The loaded Dlcs.</returns>
        public T[] LoadAndCacheDlcs<T>(string cacheKey) where T : class
        {
            PEDictionary<string, object> dictionary
                = WorkingContextExtensionFacade.Instance.GetCommonService<IBlockInterfaceCompileSupport>(WorkingContext).DisposingBag;
            object dlcObject;
            // A cached entry is cast to T[], so each key must be used with only one element type;
            // the same key with another T throws an invalid cast.
            if (dictionary.TryGetValue(cacheKey, out dlcObject))
                return (T[])dlcObject;

            T[] dlcs = WorkingContextExtensionFacade.Instance.LoadDlcs<T>(WorkingContext).ToArray();
            // Add, not indexer: the entry must not exist yet, which the TryGetValue above ensures.
            dictionary.Add(cacheKey, dlcs);
            return dlcs;
        }

        #endregion

        internal ExtensionManager(IDeclaration decl)
        {
            if (decl == null)
                throw new ArgumentNullException("decl");

            // Set before any early return, so the working context is available even when the
            // manager holds no extensions.
            m_WorkingContext = decl.WorkingContext;

            // We have no extensions for certain declarations
            if (decl.IsDB)
            {
                if (decl.IsInstanceDB)
                {
                    if (!decl.IsLibraryBlockOrIDB)
                        return;
                }
                else if (!decl.IsFailsafe)
                    return;
            }

            // Extensions only apply to offline-scope declarations, and never while the system
            // library is being created.
            if (!decl.IsScopeOffline || BlockInterfaceContext.IsCreateSysLibActive)
                return;

            // Read-only contexts get no extensions, so nothing can change the block.
            if (decl.CoreObject.Context.IsReadOnly)
                return;

            // A language service factory wins outright: when one exists, the loaded
            // ExtensionFactories are never asked, even if it returns null.
            var extensionFactory = InternalUtilities.GetLanguageService<IBlockInterfaceExtensionFactory>(decl.BlockLogicObject);
            if (extensionFactory != null)
            {
                var extensions = extensionFactory.GetExtensions(decl.CoreObject);
                if (extensions != null)
                    m_Extensions = new[] { extensions };

                return; // ENDE
            }

            var extensionList = new List<BlockInterfaceExtensions>();
            foreach (var extensionFactoryInLoop in ExtensionFactories)
            {
                var extensions = extensionFactoryInLoop.GetExtensions(decl.CoreObject);
                if (extensions != null)
                    extensionList.Add(extensions);
            }

            // With no results m_Extensions stays null instead of holding an empty array.
            if (extensionList.Count > 0)
                m_Extensions = extensionList.ToArray();
        }

        /// <summary>
        /// Sets the extensions manager.
        /// </summary>
        /// <param name="extension">The extensions manager.</param>
        /// <remarks>
        ///		This method is only active when BlockInterface is tested.
        /// In other cases InvalidOperationException is thrown.
        /// </remarks>
        public void SetExtension(BlockInterfaceExtensions extension)
        {
            // Outside of unit tests this always throws, so production extensions come only from
            // the constructor.
            if (!BlockInterfaceContext.NUnitTest)
                throw new InvalidOperationException("SetExtension is a test helper function; never use outside of tests.");
            m_Extensions = new[] { extension };
        }

        /// <summary>
        /// Executes the type restriction extension.
        /// </summary>
        /// <param name="restrictedTypes">The initial type list which will be modified via the extensions.</param>
        /// <param name="member">A member element to get meta data.</param>
        /// <param name="restrictForArrayType">if set to <c>true</c> [restrict for array type].</param>
        /// <returns>
        ///		The executes type restriction extension.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">member</exception>
        public IEnumerable<ISupportedType> ExecuteTypeRestrictionExtensions(IEnumerable<ISupportedType> restrictedTypes, IMemberContainer member, bool restrictForArrayType)
        {
            if (member == null)
                throw new ArgumentNullException("member");
            // A null input yields an empty list, not null, so callers can enumerate the result
            // directly.
            if (restrictedTypes == null)
                return new List<ISupportedType>();

            IEnumerable<ISupportedType> result = restrictedTypes;
            // Every restriction sees the same full input copy, not the output of the one before;
            // the results are combined by intersection. For example, input {A,B,C}, one extension
            // keeps {A,B}, another {B,C}: the result is {B}.
            var intermediateResultHolder = new List<ISupportedType>(restrictedTypes);
            foreach (var typeRestriction in TypeRestrictions)
            {
                var curr = typeRestriction.RestrictTypes(intermediateResultHolder, member, restrictForArrayType);
                // Intersect is deferred and removes duplicates; the chain runs only when the
                // caller enumerates the result.
                result = result.Intersect(curr);
            }
            return result;
        }

        private IEnumerable<ITypeRestrictionExtension> TypeRestrictions
        {
            get
            {
                return Extensions.Where(e => e.TypeRestrictionExtension != null).Select(e => e.TypeRestrictionExtension).ToArray();
            }
        }

        /// <summary>
        /// Gets the validation extensions.
        /// </summary>
        /// <returns>An array of validation extensions, in no specific order.</returns>
        public IValidationExtension[] GetValidationExtensions()
        {
            return Extensions.Where(e => e.ValidationExtension != null).Select(e => e.ValidationExtension).ToArray();
        }

        /// <summary>
        /// Gets the import interceptors.
        /// </summary>
        /// <returns>
        /// an array of mixed interceptors, in no specific order.
        /// </returns>
        public IEnumerable<IAldeDorImportInterceptor> GetImportInterceptors()
        {
            return Extensions.Where(e => e.AldeDorImportInterceptor != null).Select(e => e.AldeDorImportInterceptor).ToArray();
        }

        /// <summary>
        /// Gets the value extension.
        /// </summary>
        /// <returns>
        /// an value extension, or <c>null</c>
        /// </returns>
        public IValueExtension GetValueExtension()
        {
            // The first extension that has a value extension wins; later ones are ignored.
            foreach (var ex in Extensions)
            {
                var result = ex.ValueExtension;
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Returns true, if no extensions is attached or all declare no adverse.
        /// </summary>
        public bool GetIsAtConstructSupported()
        {
            foreach (var ex in Extensions)
            {
                // One extension that does not support the AT construct is enough to turn it off
                // for the whole block.
                if (ex.TypeRestrictionExtension != null && !ex.TypeRestrictionExtension.IsAtConstructSupported)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Executes the validation extensions.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public ClientInfo ExecuteNameValidationExtensions(IMember member, string name)
        {
            if (member == null)
                return null;

            foreach (var extension in Extensions)
            {
                var validation = extension.ValidationExtension;
                ClientInfo info = validation?.ValidateName(member, name);
                // Only a result with status Exception stops the loop; other results are dropped
                // and the next extension is asked.
                if (info != null && info.Status == ExtensionReturnCode.Exception)
                    return info;
            }
            return null;
        }

        /// <summary>
        /// Validate and Error-Set the name of a line
        /// </summary>
        /// <param name="line">The line to validate the name</param>
        /// <returns>Indicates if the name was valid</returns>
        public bool ValidateName(ILine line)
        {
            if (line == null)
                return false;

            // Library property lines and lines with neither name nor type flags are not validated
            // here and report false.
            if (line.MemberFlags.HasFlagFast(IPMemberFlags.LibraryPropertyFlag))
                return false;

            if (!line.MemberFlags.HasFlagFast(IPMemberFlags.IsNameFlag | IPMemberFlags.IsTypeFlag))
                return false;

            foreach (var extension in Extensions)
            {
                var validation = extension.ValidationExtension;
                if (validation == null)
                    continue;

                // The view is rebuilt for every extension that validates; it must hold all
                // children because extensions may look up parents and other members.
                var decl = line.Declaration;

                var view = decl.CreateStructuralView(ViewElements.AllChildrenViewElements);
                var member = view.Find(line.MemberID);

                // Extension may need names of members (eg. parents) so view must be set!
                ClientInfo info = validation.ValidateName(member, line.Name);

                CompilerMessage error = null;
                if (info != null && info.Status == ExtensionReturnCode.Exception)
                    error = new CompilerMessage(info);

                // void non-error by IP is there, to override faults of the former validation extensions
                decl.SetError(line.MemberID, MemberProperty.Name, error);
                // True means an error was set; the remaining extensions are then skipped.
                if (error != null)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Executes the UI member creation interceptor extension.
        /// </summary>
        /// <param name="parent">The parent container in which the new element will be created.</param>
        /// <param name="index">The index (relatively to the parent) in which the new element will be created.</param>
        /// <param name="cps">The creation parameters to be passed to the service.</param>
        /// <returns>
        ///   <c>null</c> if no service has intercepted the creation, otherwise the result of the service.
        /// </returns>
        public ClientInfo ExecuteUIMemberCreationInterceptorExtension(IMemberContainer parent, int index, CreationParameters cps)
        {
            foreach (var extension in Extensions)
            {
                var structureChangeInterceptor = extension.StructureInterceptorExtension;
                if (structureChangeInterceptor == null)
                    continue;

                // An empty type is filled in from the previous sibling, or BOOL if that sibling
                // has no valid type, before the interceptor sees it. At index 0 the type stays
                // empty.
                if (cps.Type.IsEmpty() && 0 < index)
                {
                    var before = parent.Children[index - 1];
                    // This changes cps for the caller and for any later interceptor.
                    cps.Type = before != null && before.TypeData.IsValid ? before.TypeName : OperandTypeUtilites.AsString(TypeClass.BOOL);
                }
                var info = structureChangeInterceptor.InterceptMemberCreation(parent, index, cps);
                // A null result or OK_NO_MORE_EXTENSIONS lets the next interceptor run; any other
                // result is returned at once.
                if (info != null && info.Status != ExtensionReturnCode.OK_NO_MORE_EXTENSIONS)
                    return info;
            }
            return null;
        }

        /// <summary>
        /// Executes the datablock synchronization extensions.
        /// </summary>
        /// <param name="dataBlock">The data block.</param>
        public void ExecuteDatablockSynchronizationExtensions(ICoreObject dataBlock)
        {
            foreach (var extension in Extensions)
            {
                if (extension.DatablockSyncExtension != null)
                    extension.DatablockSyncExtension.Synchronize(dataBlock);
            }
        }

        /// <summary>
        ///   Executes the extensions which indicate if the block interface is updatable.
        /// </summary>
        /// <returns>The updatable extensions.</returns>
        public IEnumerable<IBlockInterfaceUpdateExtension> ExecuteUpdatingBlockInterface()
        {
            // Only extensions that agreed to the update are collected; the caller passes this list
            // back to ExecuteUpdatedBlockInterface once the update is done.
            var updatableExtensions = new List<IBlockInterfaceUpdateExtension>();
            foreach (var extension in Extensions)
            {
                var blockInterfaceUpdate = extension.BlockInterfaceUpdateExtension;
                if (blockInterfaceUpdate != null && blockInterfaceUpdate.UpdatingBlockInterface())
                    updatableExtensions.Add(blockInterfaceUpdate);
            }
            return updatableExtensions;
        }

        /// <summary>
        ///   Executes the extensions after the block interface is updated.
        /// </summary>
        /// <param name="extensions">The extensions.</param>
        public void ExecuteUpdatedBlockInterface(IEnumerable<IBlockInterfaceUpdateExtension> extensions)
        {
            foreach (var extension in extensions)
                extension.BlockInterfaceUpdated();
        }

        /// <summary>
        /// Executes the AldeDorExportExtensions.
        /// </summary>
        /// <param name="member">Member.</param>
        public AldeDorExportOptions ExecuteAldeDorExportExtensions(IMember member)
        {

            AldeDorExportOptions ret = null;
            foreach (var extension in Extensions)
            {
                if (extension.AldeDorExportInterceptor != null)
                {
                    // A second extension with an export interceptor throws, but only after the
                    // first one has already run.
                    if (ret != null)
                        throw new InvalidOperationException("Only one export extension allowed");

                    ret = extension.AldeDorExportInterceptor.InterceptMemberExport(member);
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets the extension attributes
        /// </summary>
        /// <returns> the extension attributes.</returns>
        public List<UDA> GetUDAs(IMember member)
        {
            List<UDA> udasMergedList = new List<UDA>();

            // UDA names must be unique across all UDA extensions; a clash throws
            // BlockInterfaceException.
            foreach (var udaExtension in UdaExtensions)
                MergeUdas(udaExtension.GetAttributes(member), udasMergedList);

            return udasMergedList;
        }

        /// <summary>
        /// Gets the extension attributes and default values for these as a dictionary
        /// </summary>
        /// <returns> the extension attributes and default values for these.</returns>
        public PEDictionary<string, string> GetUdaDefaultValues()
        {
            PEDictionary<string, string> uDADictionary = new PEDictionary<string, string>();
            foreach (var udaExtension in UdaExtensions)
                foreach (UDA uda in udaExtension.GetAttributes())
                    uDADictionary.Add(uda.Name, uda.DefaultValue);
            return uDADictionary;
        }

        /// <summary>
        /// Names are matched case-sensitively and the list is searched linearly for each UDA, so
        /// the cost is quadratic in the number of UDAs.
        /// </summary>
        private static void MergeUdas(IList<UDA> udas, IList<UDA> udasMergedList)
        {
            foreach (var uda in udas)
            {
                if (IsUdaAvailable(uda.Name, udasMergedList))
                    throw new BlockInterfaceException("The UDA " + uda.Name + " is already used!");

                udasMergedList.Add(uda);
            }
        }

        private static bool IsUdaAvailable(string udaName, IList<UDA> udas)
        {
            foreach (UDA uda in udas)
            {
                if (uda.Name == udaName)
                    return true;
            }

            return false;
        }

        #endregion IExtensionManager
    }
}
