/*
 * Represents a code block that lives on a controller and fills its data on demand through online
 * reads. Reads and regenerations are run through an online command invoker: LoadableBinary,
 * LocalClassicDataLength and the open checks call Read, which converts the controller block with a
 * Transformator and applies it under a timestamp lockout. Interface and body regeneration are
 * gated by comparing two stored expando timestamps, LastInterfaceRegeneration and
 * LastRegeneration, against InterfaceModified and CodeModified, and m_StateRegenerating stops a
 * regeneration from starting again while one runs. Deletion of the online core object is forwarded
 * as a BlockDeleted event.
 */
using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
using static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClassConversion;
using System;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;

using Siemens.Automation.Opns.Parameters;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Classic.Transform;
using Siemens.Welrator.Lang.CrossReference.Workflow;
using Siemens.Welrator.Lang.Load.DOLExternal.Context;
using Siemens.Welrator.Lang.Load.DOLExternal.ObjectFrameBinding;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic.Transform;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

using DomainModel = Siemens.Automation.DomainModel;
using OnlineInterface = Siemens.Automation.OnlineAccess.OnlineInterface;
using Types = Siemens.Welrator.Lang.Types;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic
{
    using DomainServices = Siemens.Automation.DomainServices;
    using Model = Siemens.Welrator.Lang.Model;
    /// <summary>
    /// S7 Block object.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal sealed partial class OnlineClassicCodeBlock : CodeBlockBase, IClassicOnlineBlockInternal, IOnlineBlock, IOnlineBlockInitializer
    {
        /// <summary>
        /// Name of the DLC that provides the online command invoker.
        /// </summary>
        private const string OnlineCommandInvokeDlcName = "Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke";

        /// <summary>
        /// Referencing data structure used to exchange binary code information between a Opns_BlockObject and other layers.
        /// </summary>
        private ClassicLoadableBinary m_LoadableBinary;

        /// <summary>Initializer for header information initialization lazy.</summary>
        private bool m_HeaderInitialized;

        /// <summary>
        /// Flag whether this instance is registered for the deletion event of its core object.
        /// </summary>
        private bool m_RegisteredForObjectDeleted;

        /// <summary>
        /// Local data length.
        /// </summary>
        private uint m_LocalClassicDataLength;

        #region Expandos

        /// <summary>
        /// Expando attributes of the block object.
        /// </summary>
        /// <returns>Created collection of expando attributes.</returns>
        protected override ExpandoAttributeSet InitExpandInformation()
        {
            // The base set is extended with the protection and password attributes, type safety
            // and interface version, plus Checksum with default 0 and PLCMemoryLocation with
            // default empty string; Checksum is later written by both UpdateLibraryInstance
            // overloads.
            ExpandoAttributeSet set = base.InitExpandInformation();
            set.AddAttribute(BlockAttribute.Neutral_ReadProtectionPassword);
            set.AddAttribute(BlockAttribute.AldeDor_NonKnowHowProtection);
            set.AddAttribute(BlockAttribute.AldeDor_ReadWriteProtection);
            set.AddAttribute(BlockAttribute.AldeDor_ReadWriteProtectionPassword);
            set.AddAttribute(BlockAttribute.AldeDor_UploadProtectionPassword);
            set.AddAttribute(BlockAttribute.TypeSafetyEnabled);
            set.AddAttribute(BlockAttribute.InterfaceVersion);
            set.AddAttribute("Checksum", typeof(int), 0);
            set.AddAttribute("PLCMemoryLocation", typeof(string), string.Empty);
            return set;
        }

        #endregion Expandos

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineClassicCodeBlock"/> class.
        /// </summary>
        /// <param name="coreObject">The Opns_BlockObject this block belongs to.</param>
        /// <param name="serviceCookie">The cookie that allows access to Frame Services.</param>
        public OnlineClassicCodeBlock(ICoreObject coreObject, int serviceCookie)
            : base(coreObject, serviceCookie, true)
        {
        }

        /// <summary>
        /// Helps to get properly disposed. Releases unmanaged resources and optionally releases managed resources.
        /// </summary>
        /// <param name="disposing">If set to <c>true</c>, managed resources will be released as well as unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The binary is disposed and cleared before the base cleanup, so HasLoadableBinary
            // reports false afterwards and any later GetOrCreateLoadableBinary builds a new
            // instance.
            m_LoadableBinary?.Dispose();
            m_LoadableBinary = null;

            // Base disposal runs last, after the block's own binary is released.
            base.Dispose(disposing);
        }

        #region IOnlineBlockInitializer members

        /// <summary>
        /// Initializes this instance from loadable binary.
        /// </summary>
        /// <param name="loadableBinary">The loadable binary.</param>
        /// <returns>True if object could be initialized; otherwise false.</returns>
        bool IOnlineBlockInitializer.InitializeFromLoadableBinary(byte[] loadableBinary)
        {
            // A null array throws; apart from that the method returns true even when the binary is
            // not valid or SetBinaryData rejects the data, and returns false only when the header
            // cast below fails.
            if (loadableBinary == null)
                throw new ArgumentNullException(nameof(loadableBinary));

            // An existing binary object is reused, so repeated calls feed new data into the same
            // instance.
            if (m_LoadableBinary == null)
                m_LoadableBinary = new ClassicLoadableBinary(this, true);

            // Don't update timestamps
            using (TimeStamps.LockoutChanges())
            {
                // This flag is cleared before the binary is checked, so it ends up false even when
                // the data is rejected.
                this.GeneralBlockSourceData.OnlySymbolicAccess = false;

                // Because of the short-circuit, SetBinaryData is only called on a valid binary;
                // when either fails, no header field is touched and m_HeaderInitialized stays as
                // it was.
                if (m_LoadableBinary.IsValid && m_LoadableBinary.SetBinaryData(loadableBinary))
                {
                    // CompileArtifacts is set to Library both here and again after the header
                    // fields, with the same value both times.
                    this.GeneralBlockSourceData.CompileArtifacts = Model.Blocks.CompileNeededFor.Library;

                    // The header is taken from the LoadableBinary property rather than from
                    // m_LoadableBinary; that getter runs a full Read(0) through the online command
                    // invoker whenever CurrentChangeState is not ReadFromPlc.
                    IClassicBlockHeader header = this.LoadableBinary as IClassicBlockHeader;

                    // Returning here leaves the earlier assignments in place (OnlySymbolicAccess
                    // false, CompileArtifacts Library) while the header-derived fields stay
                    // unchanged.
                    if (header == null)
                        return false;

                    // Block identity is copied from the header: language and type are converted to
                    // model values, the number is taken as is, and the target group is fixed.
                    this.GeneralBlockSourceData.AutoNumber = false;
                    this.GeneralBlockSourceData.BlockLanguage = header.Language.ToModelLanguage();
                    // The binary's compile time gets the same last-modified value that is later
                    // written to the code timestamps.
                    m_LoadableBinary.CompileTime = header.LastModified;
                    this.GeneralBlockSourceData.BlockType = header.Type.ToBlockType();
                    this.GeneralBlockSourceData.Number = header.Number;
                    this.GeneralBlockSourceData.TargetGroup = Model.Blocks.TargetGroup.SE71;

                    // CoreAttributes supply the core object's name and subtype, which are set from
                    // the header type below.
                    var co = this.CoreAttributes;

                    // Set CoreObject protection level if KH protected
                    if ((header.Password & 0x3) == 3)
                        this.SetProtection(ProtectionMode.ReadProtected, null);

                    // The name is the header type text followed directly by the decimal number
                    // with no separator, matching the naming in InitFromOfflineCoreObject.
                    co.Name = header.Type.ToString() + header.Number.ToString();
                    co.Subtype = header.Type.ToString();

                    // Each header string is cut at its first NUL character: a value of "AB"
                    // followed by NULs becomes "AB", a value starting with NUL becomes empty, and
                    // a value without NUL is kept whole.
                    PlcHeaderData.HeaderAuthor = GetZeroTerminatedString(header.HeaderAuthor.ToString());
                    PlcHeaderData.HeaderFamily = GetZeroTerminatedString(header.HeaderFamily.ToString());
                    PlcHeaderData.HeaderName = GetZeroTerminatedString(header.HeaderName.ToString());
                    PlcHeaderData.HeaderVersion = header.HeaderVersion;

                    // All code-related timestamps get the header's LastModified; Regenerate later
                    // compares CodeModified against LastRegenerationTS to decide whether the body
                    // must be rebuilt.
                    this.TimestampData.CodeModified = header.LastModified;
                    this.TimestampData.LoadRelevantModified = header.LastModified;
                    this.TimestampData.Modified = header.LastModified;

                    // All interface-related timestamps get LastModifiedInterface; a change here
                    // makes the next CanOpen or Regenerate see a mismatch against
                    // LastInterfaceRegenerationTS and regenerate the interface.
                    this.TimestampData.InterfaceModified = header.LastModifiedInterface;
                    this.TimestampData.ParameterModified = header.LastModifiedInterface;
                    this.TimestampData.StructureModified = header.LastModifiedInterface;
                    this.TimestampData.OffsetRelevantModified = header.LastModifiedInterface;

                    this.GeneralBlockSourceData.CompileArtifacts = Model.Blocks.CompileNeededFor.Library;

                    // Check if it is STL protected
                    if ((loadableBinary[7] & 1) == 0)
                        this.ExpandoInformation.SetAttribute(BlockAttribute.NonKnowHowProtection.AsString(), true);

                    // Marking the header as loaded stops LoadHeaderOnline from issuing a separate
                    // header-only read later.
                    m_HeaderInitialized = true;
                }

            }

            // Reached on both the accepted and the rejected binary path.
            return true;
        }

        #endregion

        #region IOnlineBlock Members

        /// <summary>
        /// Regenerate the interface.
        /// </summary>
        /// <returns><see langword="false"/> on failed regeneration, otherwise <see langword="true"/>.</returns>
        /// <remarks>This method is not thread save. Workflow classes should call InvokeCommand of OnlineCommandInvoke to execute this method in the correct thread context.</remarks>
        private bool RegenerateInterface()
        {
            // Defaults to true, so a call made while a regeneration is running, or with the
            // interface already up to date, reports success without doing any work.
            bool innerRetVal = true;

            // Re-entry guard: while a regeneration runs, timestamp notifications can call back
            // into this block, and those nested calls fall through to the return below.
            if (!m_StateRegenerating)
            {
                // The LoadableBinary getter may itself run an online read when the block has not
                // been read from the controller yet.
                var loadableBinary = this.LoadableBinary as IClassicLoadableBinary;

                // This return happens before m_StateRegenerating is set, so the flag is not left
                // raised.
                if ((loadableBinary == null) || (!loadableBinary.IsValid))
                    return false;

                // Regeneration only runs when the stored interface regeneration time differs from
                // InterfaceModified.
                if (this.LastInterfaceRegenerationTS != this.TimestampData.InterfaceModified)
                {
                    // The flag is raised for the whole regeneration and lowered again after the
                    // timestamp block.
                    m_StateRegenerating = true;
                    using (this.TimeStamps.LockoutChanges())
                    {
                        // The ident manager registration with OverrideName lasts for the deletion
                        // and the regeneration and is released when the using block ends.
                        using (this.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.OverrideName))
                        {
                            // Year 1 is DateTime.MinValue, which the getter returns when the
                            // expando attribute is unset, so a block that was never regenerated
                            // skips clearing the old compile units and children.
                            if (this.LastInterfaceRegenerationTS.Year != 0x1)
                            {
                                // Old compile units are removed before the child objects, so the
                                // regeneration starts from an empty body.
                                this.CompileUnits.DeleteAll();

                                // The loop runs from the last index down, which keeps the indices
                                // of entries not yet visited valid if deleting a child removes it
                                // from the list.
                                using (var children = this.CoreObject.GetLinkedObjects(Model.Blocks.CodeBlockData.Children, GetLinkedObjectsFlags.ContainerOnly))
                                {
                                    for (int i = children.Count - 1; i >= 0; i--)
                                    {
                                        // Children already deleted or being deleted, loadable
                                        // software object data and TRef objects are kept; every
                                        // other container child is deleted.
                                        if (!children[i].IsDeleted
                                            && !children[i].IsDeleting
                                            && !children[i].GetObjectType().IsTypeOf(DomainModel.LoadableSWObjectS7Data.FullName)
                                            && !children[i].IsTRef)
                                        {
                                            children[i].Delete();
                                            // Moving LastRegenerationTS back by 1000 ticks (0.1
                                            // ms) makes it differ from CodeModified, so the next
                                            // Regenerate rebuilds the body too; the Year check
                                            // avoids subtracting from MinValue, which would throw
                                            // ArgumentOutOfRangeException, and the shift is
                                            // repeated for each deleted child.
                                            if (this.LastRegenerationTS.Year != 0x1)
                                                this.LastRegenerationTS -= new TimeSpan(1000);
                                        }
                                    }
                                }
                            }
                            // The helper is created lazily by the RegenerateClassicBlock property
                            // and does the actual interface rebuild.
                            innerRetVal = RegenerateClassicBlock.RegenerateInterface();
                            // The timestamp is recorded even on failure and then moved back: with
                            // InterfaceModified at 10:00:00.0000 a failed run stores
                            // 09:59:59.9999, so the values still differ and the next call retries.
                            this.LastInterfaceRegenerationTS = this.TimestampData.InterfaceModified;
                            if (!innerRetVal)
                            {
                                this.LastInterfaceRegenerationTS -= new TimeSpan(1000);
                            }
                        }
                    }
                }
                // Lowered on every path that got past the binary check, including when no
                // regeneration was needed.
                m_StateRegenerating = false;
            }
            return innerRetVal;
        }

        /// <summary>
        /// Regenerates the code and/or symbolic information of the block.
        /// </summary>
        /// <returns><see langword="false"/> on failed regeneration, otherwise <see langword="true"/>.</returns>
        /// <remarks>This method is not thread save. Workflow classes should call InvokeCommand of OnlineCommandInvoke to execute this method in the correct thread context.</remarks>
        bool IOnlineBlock.Regenerate()
        {
            // Blocks linked through IsDerivedFrom are never regenerated and always report success;
            // this is checked before the re-entry guard.
            if (this.CoreObject.GetLinkedObject(DomainModel.SWObjectData.IsDerivedFrom) != null)
                return true;
            // A nested call during a running regeneration reports success without touching
            // anything.
            if (m_StateRegenerating)
                return true;

            // Defaults to false; it only becomes true through a successful interface regeneration,
            // and the body step runs only on that result.
            bool innerRetVal = false;
            // The early returns inside this block leave the lockout scope before
            // m_StateRegenerating is raised, so the flag is not left set.
            using (this.TimeStamps.LockoutChanges())
            {
                // Get the loadable binary.
                var loadableBinary = this.LoadableBinary as IClassicLoadableBinary;

                if ((loadableBinary == null) || (!loadableBinary.IsValid))
                    return false;

                // Once the early return below has passed, at least one of the two timestamps
                // differs, so clear always ends up true.
                bool clear = false;

                // Check timestamps
                if ((this.LastRegenerationTS == this.TimestampData.CodeModified)
                 && (this.LastInterfaceRegenerationTS == this.TimestampData.InterfaceModified))
                {
                    //Nothing changed, should never happen
                    return true;
                }

                // An interface change alone forces the clearing of compile units and children.
                if (this.LastInterfaceRegenerationTS != this.TimestampData.InterfaceModified)
                    clear = true;

                // A code change alone also forces clearing; because clearing moves the interface
                // timestamp back, the interface is then rebuilt as well.
                if (this.LastRegenerationTS != this.TimestampData.CodeModified)
                    clear = true;

                // Raised only after every early return, and lowered after the lockout scope ends.
                m_StateRegenerating = true;

                var identManager = this.IdentManager;
                // The registration cookie is disposed by hand after the transaction, still inside
                // the timestamp lockout, instead of by a using block.
                var identManagerCookie = identManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.OverrideName);

                if (clear)
                {
                    // Compile units are deleted before the ident manager transaction opens, while
                    // child objects are deleted inside it.
                    this.CompileUnits.DeleteAll();
                }

                // Re-read IdentManager database from the block.
                using (identManager.OpenTransaction())
                {
                    if (clear)
                    {

                        // Unlike RegenerateInterface, this pass also keeps ident containers, so
                        // the identifiers the ident manager reads back survive the clearing.
                        using (var children = this.CoreObject.GetLinkedObjects(Model.Blocks.CodeBlockData.Children, GetLinkedObjectsFlags.ContainerOnly))
                        {
                            for (int i = children.Count - 1; i >= 0; i--)
                            {
                                if (!children[i].IsDeleted
                                    && !children[i].IsDeleting
                                    && !children[i].GetObjectType().IsTypeOf(DomainModel.LoadableSWObjectS7Data.FullName)
                                    && !children[i].GetObjectType().IsTypeOf(Model.Idents.IdentContainerData.FullName)
                                    && !children[i].IsTRef)

                                    children[i].Delete();
                            }
                        }

                        // Moving the interface timestamp back by 1000 ticks forces the interface
                        // step below even when only the code changed; for example a changed
                        // CodeModified with an unchanged InterfaceModified still yields both an
                        // interface and a body rebuild.
                        if (this.LastInterfaceRegenerationTS.Year != 0x1)
                            this.LastInterfaceRegenerationTS -= new TimeSpan(1000);

                    }

                    // The ident manager is prepared after the clearing and before either
                    // regeneration step.
                    identManager.PrepareIdentManagerForUpload();

                    // 1) Symbolic information, symbolic comments and inline comments.

                    if (this.LastInterfaceRegenerationTS != this.TimestampData.InterfaceModified)
                    {
                        // Failure is handled like in RegenerateInterface: the timestamp is
                        // recorded and then moved back 0.1 ms so the next call retries.
                        innerRetVal = RegenerateClassicBlock.RegenerateInterface();
                        this.LastInterfaceRegenerationTS = this.TimestampData.InterfaceModified;
                        if (!innerRetVal)
                        {
                            this.LastInterfaceRegenerationTS -= new TimeSpan(1000);
                        }
                    }

                    // Regenerate body if interface regeneration was successful and the block does not have one of the
                    // languages DB, BRIVOBEX, VAT or ScriptCode.
                    if (innerRetVal &&
                        (this.Language != ProgrammingLanguage.DB &&
                        this.Language != ProgrammingLanguage.BRIVOBEX &&
                        this.Language != ProgrammingLanguage.VAT &&
                        this.Language != ProgrammingLanguage.ScriptCode))
                    {
                        // 2) The code itself.
                        innerRetVal = RegenerateClassicBlock.RegenerateBody(loadableBinary);
                        // The code timestamp is recorded even on failure and then moved back 1000
                        // ticks, so a failed body rebuild is retried on the next Regenerate.
                        this.LastRegenerationTS = this.TimestampData.CodeModified;
                        if (!innerRetVal)
                        {
                            this.LastRegenerationTS -= new TimeSpan(1000);
                        }
                    }
                }

                // Released after the transaction closes and before the timestamp lockout ends.
                identManagerCookie.Dispose();
            }

            // Lowered outside the lockout, after all timestamp writes are done.
            m_StateRegenerating = false;

            // True only when the interface step succeeded and, for languages that have a body, the
            // body step succeeded too.
            return innerRetVal;
        }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        void IOnlineBlock.Reload()
        {
            // Clearing the flag makes the next LocalClassicDataLength read issue a header-only
            // online read, and CompileArtifacts is switched to Code.
            m_HeaderInitialized = false;
            this.GeneralBlockSourceData.CompileArtifacts = Model.Blocks.CompileNeededFor.Code;
        }

        #endregion

        #region IBlock Members

        /// <summary>
        /// Converts the block to another language.
        /// </summary>
        /// <param name="language">New programming language.</param>
        /// <returns>Info: Not supported for online block.</returns>
        public override bool ConvertTo(ProgrammingLanguage language)
        {
            // Online blocks always reject language conversion.
            throw new NotSupportedException("ConvertTo is not supported for online blocks");
        }

        /// <summary>
        /// Gets the local data length.
        /// </summary>
        /// <value>Local data length.</value>
        public override uint LocalClassicDataLength
        {
            get
            {
                // Ensures the header was read from the controller at least once before the stored
                // length is returned.
                this.LoadHeaderOnline();

                return m_LocalClassicDataLength;
            }
            // The setter only stores the value and triggers no online access.
            set => m_LocalClassicDataLength = value;
        }

        /// <summary>
        /// Gets the local type-safe data length.
        /// </summary>
        /// <value>Local type-safe data length.</value>
        public override uint LocalTypesafeDataLength { get; set; }

        #endregion

        #region IClassicOnlineBlockInternal implementation

        /// <summary>
        /// Updates the library instance.
        /// </summary>
        /// <param name="postponedBlock">The postponed block.</param>
        void IClassicOnlineBlockInternal.UpdateLibraryInstance(IInitializationData postponedBlock)
        {
            // The three required attributes are read from the initialization data, and a missing
            // one throws BlockLogicException before anything is changed.
            if (postponedBlock == null)
                throw new ArgumentNullException(nameof(postponedBlock));

            DateTime lastModified;
            int booksize;
            int crc;

            // booksize receives the block number from the general block source data.
            if (!postponedBlock.GetAttributeValue(typeof(Model.Blocks.IGeneralBlockSourceData), "Number", out booksize))
                throw new BlockLogicException("Block number is missing in online block InitializationData");

            if (!postponedBlock.GetAttributeValue(typeof(Model.Blocks.IExpandoInformationData), "Checksum", out crc))
                throw new BlockLogicException("Block CRC is missing in online block InitializationData");

            if (!postponedBlock.GetAttributeValue(typeof(Model.Structures.ITimestampData), "CodeModified", out lastModified))
                throw new BlockLogicException("Block code modified timestamp is missing in online block InitializationData");

            // The number is assigned only when it differs from the current value.
            if (this.GeneralBlockSourceData.Number != booksize)
                this.GeneralBlockSourceData.Number = booksize;
            // Only the code timestamp is updated here, unlike the OAM overload, which also sets
            // the interface timestamp.
            this.TimestampData.CodeModified = lastModified;
            this.SetExpandoBlockAttribute("Checksum", crc);
            // The binary is created or replaced only when the block has already been read from the
            // controller; GetOrCreateLoadableBinary replaces a missing or invalid one.
            if (this.CurrentChangeState == ChangeState.ReadFromPlc)
                GetOrCreateLoadableBinary();
        }

        /// <summary>
        /// Updates the library instance.
        /// </summary>
        /// <param name="oamBlock">The OAM block.</param>
        void IClassicOnlineBlockInternal.UpdateLibraryInstance(OnlineInterface.IOamBlock oamBlock)
        {
            if (this.GeneralBlockSourceData.Number != oamBlock.Number)
                this.GeneralBlockSourceData.Number = oamBlock.Number;
            // Timestamp1 of the controller header becomes CodeModified and Timestamp2 becomes
            // InterfaceModified, both converted from the controller time format.
            this.TimestampData.CodeModified = TimestampConverter.ClassicTimeToDateTime(oamBlock.Header.Timestamp1, false);
            this.TimestampData.InterfaceModified = TimestampConverter.ClassicTimeToDateTime(oamBlock.Header.Timestamp2, false);
            this.SetExpandoBlockAttribute("Checksum", oamBlock.ExtHeader.CheckSum);
            // State is tested first, so the LoadableBinary getter is only reached in ReadFromPlc
            // state, where it does not start an online read.
            if (this.CurrentChangeState == ChangeState.ReadFromPlc && this.LoadableBinary == null) GetOrCreateLoadableBinary();
        }

        /// <summary>
        /// Updates the instance.
        /// </summary>
        /// <param name="oamBlock">The OAM block.</param>
        void IClassicOnlineBlockInternal.UpdateInstance(OnlineInterface.IOamBlock oamBlock)
        {
            if (oamBlock == null)
                throw new ArgumentNullException(nameof(oamBlock));

            // Write notifications stay suspended while the controller data is applied, and are
            // resumed on both the early-return path and the normal end.
            this.SuspendWriteNotifications = true;

            // A Transformator without a connection converts the OAM block into initialization
            // data, which ApplyInitializerData then writes under a timestamp lockout.
            var transformator = new Transformator((OnlineInterface.ISPS7Connection)null, this.ControllerTarget);
            IInitializationData initData = new InitializationData();
            ((ITransform)transformator).AStoES(oamBlock, initData);

            ApplyInitializerData(this, initData);

            // A header in the controller data counts as loaded, so no separate header-only read
            // follows.
            if (oamBlock.Header != null)
                m_HeaderInitialized = true;

            // Check if we need to delete the body
            if (this.LastRegenerationTS.Year != 0x1)
            {
                // If the body was regenerated from the current code timestamp, nothing is
                // invalidated and the method returns without firing the deletion event or changing
                // CreationId.
                if (this.LastRegenerationTS == this.TimestampData.CodeModified)
                {
                    this.SuspendWriteNotifications = false;
                    return;
                }
                else
                {
                    // A body built from older code is reported as deleted; a block that was never
                    // regenerated (Year 1) skips this event but still gets a new CreationId.
                    this.FireBlockDeletedEvent();
                }
            }

            // Update creation ID
            this.GeneralBlockSourceData.CreationId = DateTimeExtensions.EnhancedUtcNow.Ticks;

            // CreationId, taken from the current UTC ticks, is written while notifications are
            // still suspended.
            this.SuspendWriteNotifications = false;
        }

        /// <summary>
        /// Reads the specified block from the controller.
        /// </summary>
        /// <param name="oamReadFlags">The OAM read flags.</param>
        /// <returns>0 if block was read successfully, otherwise negative error code.</returns>
        int IClassicOnlineBlockInternal.Read(OnlineInterface.OamBlockReadFlags oamReadFlags)
        {
            // Both a missing block service and a failed read yield -1; 0 means the block was read
            // and applied.
            var blockService = this.GetLanguageService<IOnlineBlockService>();
            if (blockService == null)
                return -1;

            // The block is looked up by controller target, converted block type and number; a
            // result that is not an IOamBlock is treated as a failed read.
            var oamBlock = blockService.ReadBlock(this.ControllerTarget, this.GeneralBlockSourceData.BlockType.ToOamBlockType(), this.GeneralBlockSourceData.Number, oamReadFlags) as OnlineInterface.IOamBlock;

            if (oamBlock == null)
                return -1;

            // GetOrCreateLoadableBinary replaces a missing or invalid binary, and CompileArtifacts
            // becomes Library only when the new binary data is accepted.
            if (((ClassicLoadableBinary)this.GetOrCreateLoadableBinary()).SetBinaryData(oamBlock.LoadableBinary))
                this.GeneralBlockSourceData.CompileArtifacts = Model.Blocks.CompileNeededFor.Library;

            // The same conversion as in UpdateInstance is applied, but here write notifications
            // are not suspended.
            var transformator = new Transformator((OnlineInterface.ISPS7Connection)null, this.ControllerTarget);
            IInitializationData initData = new InitializationData();
            ((ITransform)transformator).AStoES(oamBlock, initData);
            ApplyInitializerData(this, initData);

            if (oamBlock.Header != null)
                m_HeaderInitialized = true;

            // Every successful read, including a header-only read, resets the compare state to
            // NotCompared.
            this.ResetCompareState();
            return 0;
        }

        public void ResetCompareState()
        {
            // The online object data attribute set is fetched once and cached by the
            // OnlineObjectData property.
            this.OnlineObjectData.OwnCompareState = DomainModel.OnlineCompareState.NotCompared;
        }

        #endregion IClassicOnlineBlockInternal implementation

        protected override OpenModeProviderBase CreateOpenModeProvider()
        {
            // The ident consistency manager is loaded from the DLC manager each time a provider is
            // created.
            IIdentConsistencyManager identConsistencyManager = this.BlockWorkingContext.DlcManager.LoadByDlcId<IIdentConsistencyManager>(DlcIds.Iecpl.Frame.IdentConsistencyManager);
            return new OnlineClassicCodeBlockOpenModeProvider(this, identConsistencyManager);
        }

        public override Types.DOLExternal.RuntimeId.RId2 RId
        {
            get
            {
                // Both the block class and the number are cast to ushort, so in an unchecked
                // context only their low 16 bits go into the runtime id.
                return new Types.DOLExternal.RuntimeId.RId2((ushort)(int)this.Blocktype, (ushort)Number);
            }
        }

        #region Block deletion handling

        /// <summary>
        /// Occurs when the block has been deleted.
        /// </summary>
        public override event BlockDeleted BlockDeleted
        {
            add
            {
                // Every handler is added to the base event, but the core-object deletion event is
                // hooked only once and only for the two target environments tested.
                base.BlockDeleted += value;
                if (!m_RegisteredForObjectDeleted && (PLC.Environment == TargetEnvironment.S7300 || PLC.Environment == TargetEnvironment.S7400))
                {
                    var coreObjectEvents = this.CoreObject as ICoreObjectEvents;
                    if (coreObjectEvents != null)
                        coreObjectEvents.ObjectDeletedEvent += new CoreObjectEventHandler(OnlineObjectDeletedEvent);
                    // The flag is set even when the core object does not expose ICoreObjectEvents,
                    // so no later add retries the hookup.
                    m_RegisteredForObjectDeleted = true;
                }
            }
            remove
            {
                // Removing any handler unhooks the core-object event, however many BlockDeleted
                // handlers remain; a new delegate instance still removes the old one because
                // delegates compare equal by target and method.
                base.BlockDeleted -= value;
                if (m_RegisteredForObjectDeleted)
                {
                    m_RegisteredForObjectDeleted = false;
                    var coreObjectEvents = this.CoreObject as ICoreObjectEvents;
                    if (coreObjectEvents != null)
                        coreObjectEvents.ObjectDeletedEvent -= new CoreObjectEventHandler(OnlineObjectDeletedEvent);
                }
            }
        }

        /// <summary>
        /// Forwards the deletion of the online core object as block deletion.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnlineObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            // Turns deletion of the online core object into the block's own BlockDeleted
            // notification.
            this.FireBlockDeletedEvent();
        }

        #endregion Block deletion handling

        /// <summary>
        /// Checks whether the block can be opened and regenerates its interface if required.
        /// </summary>
        /// <returns><see langword="true"/> if the block can be opened; otherwise <see langword="false"/>.</returns>
        public override bool CanOpen()
        {
            // Stays false when the connection fails, since the interface is then never
            // regenerated.
            bool canOpen = false;

            // Derived blocks can always be opened without contacting the controller.
            if (this.CoreObject.GetLinkedObject(DomainModel.SWObjectData.IsDerivedFrom) != null)
                return true;

            // System function blocks cannot be opened online; their absence is reported by
            // throwing.
            if (Blocktype == Types.DOLExternal.TypeSystem.BlockClass.SFB || Blocktype == Types.DOLExternal.TypeSystem.BlockClass.SFC)
                throw new BlockLogicException("Referenced system function block '" + Blocktype + Number + "' not found in library!");

            // An interface already regenerated for the current InterfaceModified opens without any
            // connection.
            if (this.LastInterfaceRegenerationTS == this.TimestampData.InterfaceModified)
                return true;

            var onlineServices = this.GetLanguageService<IOnlineBlockService>();

            if (onlineServices == null)
                throw new BlockLogicException("Fatal: Could not load ONLINE block service");

            // A read-only connection is enough to regenerate the interface, and Disconnect is only
            // called after a successful connect.
            if (onlineServices.Connect(this.ControllerTarget, DomainServices.NeededProtectionLevel.ReadOnly, true).IsSuccess)
            {
                var onlineCommandInvoke = (DomainServices.IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load(OnlineCommandInvokeDlcName);
                // The regeneration runs through the invoker's Invoke, and its result is passed
                // back through the captured canOpen variable.
                onlineCommandInvoke.Invoke(() =>
                {
                    canOpen = RegenerateInterface();
                });
                onlineServices.Disconnect(this.ControllerTarget);
            }

            return canOpen;
        }

        #region OnlineBlockData handling

        private DomainModel.IOnlineObjectData OnlineObjectData
        {
            get
            {
                // Fetched once from the core object and cached in m_IOnlineObjectData.
                return m_IOnlineObjectData ?? (m_IOnlineObjectData = this.CoreObject.GetAttributeSet<DomainModel.IOnlineObjectData>());
            }
        }

        private DomainModel.IOnlineObjectData m_IOnlineObjectData;

        #endregion OnlineBlockData handling

        #region State regeneration handling

        private DateTime LastInterfaceRegenerationTS
        {
            get
            {
                // An unset LastInterfaceRegeneration attribute reads as DateTime.MinValue, whose
                // year is 1, and that is what the Year != 1 checks test for; a stored value must
                // be a DateTime for the cast to succeed.
                var value = this.GetExpandoBlockAttribute("LastInterfaceRegeneration");
                var result = DateTime.MinValue;
                if (value != null)
                    result = (DateTime)value;
                return result;
            }
            set
            {
                this.SetExpandoBlockAttribute("LastInterfaceRegeneration", value);
            }
        }
        private DateTime LastRegenerationTS
        {
            get
            {
                // Same scheme for the body: an unset LastRegeneration attribute reads as
                // DateTime.MinValue.
                var value = this.GetExpandoBlockAttribute("LastRegeneration");
                var result = DateTime.MinValue;
                if (value != null)
                    result = (DateTime)value;
                return result;
            }
            set
            {
                this.SetExpandoBlockAttribute("LastRegeneration", value);
            }
        }

        /// <summary>
        /// Flag to detect whether the current instance has already invoked a regeneration of or not.
        /// <para>
        /// In case of a regeneration the instance subscribes to timestamp notifications
        /// for the whole tree, which would lead to a "self" notification and furthermore
        /// another regeneration: to prevent this the current running regeneration will be queued up.
        /// </para>
        /// </summary>
        private bool m_StateRegenerating;

        #endregion State regeneration handling

        #region IBlock Members

        private IRegenerateClassicBlock m_RegenerateClassicBlock;

        /// <summary>
        /// The helper is created on first use and also handed out by GetLanguageService, so both
        /// paths share one instance.
        /// </summary>
        private IRegenerateClassicBlock RegenerateClassicBlock => m_RegenerateClassicBlock ?? (m_RegenerateClassicBlock = new RegenerateClassicBlock(this));

        #endregion

        /// <summary>
        /// A null result means the block can be opened; otherwise the logged message explains why
        /// not.
        /// </summary>
        public override IMessageCell CanOpen(bool readOnly)
        {
            // An already open block needs no further checks or controller access.
            if (IsOpen)
                return null;

            var onlineServices = this.GetLanguageService<IOnlineBlockService>();

            if (onlineServices == null)
                throw new BlockLogicException("Fatal: Could not load ONLINE block service");

            // A block-specific feedback context is preferred, with the feedback service's default
            // context as fallback.
            var feedbackContext = this.FeedbackContext ?? this.GetCommonService<IFeedbackService>(this.BlockWorkingContext).DefaultContext;

            IMessageCell errorMessage = null;

            DomainServices.NeededProtectionLevel neededProtectionLevel = DomainServices.NeededProtectionLevel.ReadOnly;

            // Opening for writing asks for a change of protection level instead of read-only
            // access.
            if (!readOnly)
                neededProtectionLevel = DomainServices.NeededProtectionLevel.ChangeProtectionLevel;

            var connectResult = onlineServices.Connect(this.ControllerTarget, neededProtectionLevel, true);

            if (!connectResult.IsSuccess)
            {
                // The connection's own message is returned when present; otherwise a generic
                // message is logged, and no Disconnect is needed because no connection was made.
                errorMessage = connectResult.Message ?? feedbackContext.Log("140", "16662", DisplayStrategy.RemoteOnly);
                return errorMessage;
            }

            // Non-derived blocks are re-read from the controller and regenerated, which also
            // recovers a block whose local data was deleted.
            if (this.CoreObject.GetLinkedObject(DomainModel.SWObjectData.IsDerivedFrom) == null)
            {
                // Recover deleted block by re-reading the block!

                // SFC and SFC attribute may not be read! Information via exception!
                if (Blocktype == Types.DOLExternal.TypeSystem.BlockClass.SFB || Blocktype == Types.DOLExternal.TypeSystem.BlockClass.SFC)
                {
                    // The connection is closed before the throw, since the normal Disconnect below
                    // would be skipped.
                    onlineServices.Disconnect(ControllerTarget);
                    throw new BlockLogicException("Referenced system function block '" + Blocktype + Number + "' not found in library!");
                }

                // Read(0) reads the whole block, not just the header; any non-zero result is
                // reported as a missing block.
                if (((IClassicOnlineBlockInternal)this).Read(0) != 0)
                    errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_BLOCK_MISSING", DisplayStrategy.RemoteOnly);
                else
                {
                    var onlineCommandInvoke = (DomainServices.IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load(OnlineCommandInvokeDlcName);
                    // Regeneration runs through the command invoker, and a failure is logged with
                    // the block name as parameter.
                    onlineCommandInvoke.Invoke(() =>
                    {
                        if (!((IOnlineBlock)this).Regenerate())
                            errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_REGENERATE_BLOCK_FAILED", DisplayStrategy.RemoteOnly, new MessageCellParameters(null, this.Name));
                    });
                }
            }
            else
            {
                // Referenced blocks (extends and derived from) are deleted from the online block pool when the project is closed
                // We have to check if the PLC still holds the same block. There are also projects out there that hold: deleted referenced blocks
                if (onlineServices.GetBlockObject(ControllerTarget, Blocktype, Number) == null)
                {
                    // For derived blocks only the presence of the block on the controller is
                    // checked; no read or regeneration takes place.
                    errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_BLOCK_MISSING", DisplayStrategy.RemoteOnly);
                }
            }

            // Reached on every path after a successful connect except the system-block throw,
            // which disconnects first.
            onlineServices.Disconnect(ControllerTarget);

            if (errorMessage == null)
            {
                // The unsupported marker is only checked when everything else succeeded, and only
                // blocks in the BRIVOBEX language are refused because of it.
                object notSupported = GetExpandoBlockAttribute("NotSupportedAfterUpload");

                // BRIVOBEX blocks marked as unsupported after upload cannot be opened even when
                // everything else succeeded.
                if (notSupported != null && (bool)notSupported && Language == ProgrammingLanguage.BRIVOBEX)
                    errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_OPEN", DisplayStrategy.RemoteOnly);
            }

            return errorMessage;
        }

        #region LoadableBinary

        /// <inheritdoc/>
        public override IBaseLoadableBinary LoadableBinary
        {
            get
            {
                // Every read of this property while the state is not ReadFromPlc runs a full
                // Read(0), and the result is not checked, so the returned binary can still be
                // null.
                if (this.CurrentChangeState != ChangeState.ReadFromPlc)
                {
                    IClassicOnlineBlockInternal onlineBlock = this;
                    // Here the invoker comes from the common services, while the other online
                    // calls load it by DLC name.
                    var onlineCommandInvoke = this.GetCommonService<DomainServices.IOnlineCommandInvoke>(BlockWorkingContext);
                    onlineCommandInvoke.Invoke(() =>
                    {
                        onlineBlock.Read(0);
                    });
                }

                return m_LoadableBinary;
            }
        }

        /// <summary>
        /// Indicates whether LoadableBinary is accessible (not null) and has been read from the PLC.
        /// Does not trigger online reading!
        /// </summary>
        public override bool HasLoadableBinary
        {
            get
            {
                // Reports the current state only and never starts a read.
                return m_LoadableBinary != null && CurrentChangeState == ChangeState.ReadFromPlc;
            }
        }

        public override IBaseLoadableBinary GetOrCreateLoadableBinary()
        {
            // A missing or invalid binary is replaced by a new one, so callers always get an
            // instance, though not necessarily one that holds data.
            if (m_LoadableBinary == null || !m_LoadableBinary.IsValid)
                m_LoadableBinary = new ClassicLoadableBinary(this, true);

            return m_LoadableBinary;
        }
        #endregion LoadableBinary

        public override object GetLanguageService(string serviceName)
        {
            // Requests are matched by the full type name of IRegenerateClassicBlock; all other
            // names go to the base lookup.
            if (serviceName == typeof(IRegenerateClassicBlock).FullName)
                return RegenerateClassicBlock;

            return base.GetLanguageService(serviceName);
        }

        #region System-Methods

        protected override void DoBlockPreparationForPvc()
        {
            // Preparation is a full online read through the command invoker, and its result code
            // is ignored.
            IClassicOnlineBlockInternal onlineBlock = this;
            var onlineCommandInvoke = (DomainServices.IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load(OnlineCommandInvokeDlcName);
            onlineCommandInvoke.Invoke(() =>
            {
                onlineBlock.Read(0);
            });
        }
        #endregion

        #region Header handling

        /// <summary>
        /// Loads the header online.
        /// </summary>
        private void LoadHeaderOnline()
        {
            // Only a successful header-only read sets the flag, so a failed read is tried again on
            // the next access, and Reload clears it to force a new read.
            if (!m_HeaderInitialized)
            {
                IClassicOnlineBlockInternal onlineBlock = this;
                var onlineCommandInvoke = (DomainServices.IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load(OnlineCommandInvokeDlcName);
                onlineCommandInvoke.Invoke(() =>
                {
                    if (onlineBlock.Read(OnlineInterface.OamBlockReadFlags.OnlyHeader) == 0)
                        // Header is loaded
                        m_HeaderInitialized = true;
                });
            }
        }
        #endregion Header handling

        #region Internal and Helper methodes

        internal static void ApplyInitializerData(IBlock block, IInitializationData initData)
        {
            // The initialization data is applied to the block's core object inside a timestamp
            // lockout, the same way for UpdateInstance and Read.
            using (block.TimeStamps.LockoutChanges())
            {
                initData.ApplyInitializerData(block.CoreObject);
            }
        }

        #endregion
    }
}
