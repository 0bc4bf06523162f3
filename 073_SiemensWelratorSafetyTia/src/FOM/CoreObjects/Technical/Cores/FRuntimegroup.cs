/*
 * Wraps a runtime-group core object and exposes its stored attributes, links and derived names
 * through IFRuntimegroup. Most scalar properties read and write fields of the IRuntimegroupInfo
 * attribute set on the wrapped object, each after a CheckForIsValid call. Linked objects are found
 * by relation ids on that same object: the communication block, the split blocks and the
 * main-safety blocks. They are wrapped again through the failsafe object factory. Compile-related
 * members depend on the F-program reached through the injected CPU holder, so Compiled must be
 * true before CompileTime or OverallSignature are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using IFSynchronousInterruptOrganisationBlock = global::Siemens.Welrator.Safety.Tia.FOM.Export.IFSynchronousInterruptOrganisationBlock;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    // Offline representation of the 'fRuntimeGroup' Technical Core Object.
    internal class FRuntimegroup :
        FailsafeObjectBase, IFRuntimegroup
    {
        public FRuntimegroup(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IHasFcpu hasFcpu, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory, IClassifier classifier)
            : base(coreObject, failsafeObjectFactory)
        {
            // Only the three extra dependencies are checked here; coreObject and the object
            // factory are handed to the base constructor.
            if (hasFcpu == null) throw new ArgumentNullException("hasFcpu");
            if (fomTechnicalCoreObjectsBlFactory == null) throw new ArgumentNullException("fomTechnicalCoreObjectsBlFactory");
            if (classifier == null) throw new ArgumentNullException("classifier");

            m_HasFcpu = hasFcpu;
            m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
            m_Classifier = classifier;
        }
        #region Added functionality
        // implemented of IFRuntimegroup

        public IFCpu FCpu
        {
            get
            {
                CheckForIsValid();
                // The CPU comes from the injected holder, not from the core object; FProgram and
                // the sys-ack uniqueness check both reach the F-program through this property.
                return m_HasFcpu.FCpu;
            }
        }
        /// <summary>
        /// True exactly when GetCommunicationBlock finds a usable linked object, so reading it also
        /// runs that method's validity check and link lookup.
        /// </summary>
        public bool HasCommunication { get { return (GetCommunicationBlock() != null); } }

        public int WarningCycletime
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().WarningCycletime;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().WarningCycletime = value;
            }
        }

        public IFRuntimegroupCommunication Communication
        {
            get
            {
                // The getter throws instead of returning null; callers that may meet a group
                // without a communication link should test HasCommunication first.
                var communicationBlock = GetCommunicationBlock();

                if (communicationBlock == null)
                {
                    throw new InvalidOperationException(
                        "This runtimegroup hasn´t got nodeCo valid communication object connected.");
                }
                return communicationBlock;
            }
            set
            {
                CheckForIsValid();

                // remove existing relation
                var existingRtgCom = CoreObject.GetLinkedObjects(
                    RuntimegroupInfo.RuntimegroupInfoToRuntimegroupCommunicationInfo,
                    (GetLinkedObjectsFlags)3)
                    .ToListAndDispose();

                // A null result from the lookup is rejected before any link is removed or added.
                if (existingRtgCom == null)
                    throw new ArgumentException("rtgComEnum");

                // remove existing relation
                if (existingRtgCom.Count() == 1)
                {
                    // A link is removed only when the lookup returns exactly one object; with zero
                    // there is nothing to remove.
                    CoreObject.RemoveLink(RuntimegroupInfo.RuntimegroupInfoToRuntimegroupCommunicationInfo, existingRtgCom.ElementAt(0));
                }

                // add new relation
                if ((value != null) && value.IsValid)
                {
                    // Setting null or an object whose IsValid is false therefore only clears the
                    // old relation and leaves the group without communication.
                    CoreObject.AddLink(
                        RuntimegroupInfo.RuntimegroupInfoToRuntimegroupCommunicationInfo,
                        value.ExtractEncapsulatedCoreObject());
                }
            }
        }

        public IFRuntimegroupMainBlocks MainBlocks
        {
            // Each read asks the factory again with this group; no block-collection instance is
            // cached in this class.
            get { return m_FomTechnicalCoreObjectsBlFactory.CreateRuntimegroupMainBlocks(this); }
        }

        public IFRuntimegroupControlBlocks ControlBlocks
        {
            get { return m_FomTechnicalCoreObjectsBlFactory.CreateRuntimegroupControlBlocks(this); }
        }

        public IFRuntimegroupFrameLogicBlocks FrameLogicBlocks
        {
            get { return m_FomTechnicalCoreObjectsBlFactory.CreateRuntimegroupFrameLogicBlocks(this); }
        }

        private IFRuntimegroupCommunication GetCommunicationBlock()
        {
            CheckForIsValid();
            // Only the first linked object is considered. If it is a TRef, being deleted or
            // already deleted, the method returns null, the same as having no link.
            var communicationInfo = CoreObject.GetLinkedObjects(RuntimegroupInfo.RuntimegroupInfoToRuntimegroupCommunicationInfo).ToListAndDispose();
            if (communicationInfo.Any())
            {
                var communicationObject = communicationInfo.ElementAt(0);

                if (!communicationObject.IsTRef && !communicationObject.IsDeleting && !communicationObject.IsDeleted)
                {
                    return FailsafeObjectFactory.Create<IFRuntimegroupCommunication>(communicationObject);
                }
            }
            return null;
        }

        public int MaximumCycletime
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().MaxCycleTime;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().MaxCycleTime = value;
            }
        }

        public bool HasOverallSignature
        {
            // No separate signature flag is read; a group counts as having an overall signature
            // whenever its F-program has compilation info.
            get { return Compiled; }
        }

        public void RemoveFob()
        {
            if (MainBlocks.HasSafetyMainCaller)
            {
                // The wrapper is kept in a local before the link is cleared, so its core object
                // can still be extracted and deleted after the relation is gone.
                var switchPluginMainPou = MainBlocks.SafetyMainCaller;
                MainBlocks.SafetyMainCaller = null;

                ICoreObject fob = switchPluginMainPou.ExtractEncapsulatedCoreObject();
                if (fob != null && fob.IsDeleted == false)
                {
                    fob.Delete();
                }
            }
        }

        public int LocaldataMissing
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().LocaldataMissing;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().LocaldataMissing = value;
            }
        }

        public int RuntimegroupDbNumber
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().RuntimegroupDB;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().RuntimegroupDB = value;
            }
        }
        public int CallBlockNumber
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().CallBlockNumber;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().CallBlockNumber = value;
            }
        }

        public bool HasValidFailsafeInfo
        {
            get
            {
                var failsafeInfo = FailsafeInfo;
                // Unlike most members this does not call CheckForIsValid itself; a missing
                // failsafe info link yields false instead of an exception.
                return failsafeInfo != null && failsafeInfo.IsValidNoRef();
            }
        }
        // The related IFFailsafeInfo object.
        public ICoreObject FailsafeInfo
        {
            get { return CoreObject.GetLinkedObject(RuntimegroupInfo.RuntimegroupInfoToFailsafeInfo); }
        }

        public int SysAckOpAckId
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().SysAckOpAckId;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().SysAckOpAckId = value;
            }
        }

        public void RandomUpdateSystemAckOpAckIdIfOutOfRange()
        {
            CheckForIsValid();
            // Keeps drawing until the id lies in 30001..32767 and no other runtime group of the
            // same F-program uses it. Random.Next excludes its upper bound, so drawn values run
            // from 30001 to 32766. Example: a stored id of 0 fails the range test and is replaced,
            // and a drawn 31000 that another group already holds is drawn again.
            while (this.SysAckOpAckId < 30001 || this.SysAckOpAckId > 32767 || this.EqualsSysAckIdOfOtherRuntimegroup())
            {
                this.SysAckOpAckId = m_Random.Next(30001, 32767);
            }
        }

        public int Ctrl1Number
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().Ctrl1Number;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().Ctrl1Number = value;
            }
        }

        public int Ctrl2Number
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().Ctrl2Number;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().Ctrl2Number = value;
            }
        }

        public string Control1IDBSymbol
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().Control1IDBSymbol;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().Control1IDBSymbol = value;
            }
        }

        // Check if runtime group was compiled.
        public bool Compiled
        {
            get
            {
                CheckForIsValid();
                // Compilation state is read from the F-program reached through FCpu, not from this
                // group's attribute set.
                return this.FProgram.HasCompilationInfo;
            }
        }

        // The compile time of the runtime group.
        public DateTime CompileTime
        {
            get
            {
                // Both accessors throw InvalidOperationException before compilation. TimeLastGen
                // passes through CompileDateTime.ConvertToUtc in both directions, so reads return
                // the converted value, not the raw stored one.
                this.CheckForValidCompiled();

                return CompileDateTime
                    .ConvertToUtc(CoreObject.GetAttributeSet<IRuntimegroupInfo>().TimeLastGen);
            }
            set
            {
                this.CheckForValidCompiled();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().TimeLastGen =
                    CompileDateTime.ConvertToUtc(value);
            }
        }

        // The overall signature value. It is recommended to ask
        // for HasOverallSignature first.
        public uint OverallSignature
        {
            get
            {
                this.CheckForValidCompiledAndHasOverallSignature();
                // The stored attribute is a signed int, and the unchecked casts keep its 32-bit
                // pattern. For example, a stored -1 reads as 4294967295, and writing 4294967295
                // stores -1.
                return unchecked((uint)CoreObject.GetAttributeSet<IRuntimegroupInfo>().OverallSignature);
            }
            set
            {
                this.CheckForValidCompiledAndHasOverallSignature();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().OverallSignature = unchecked((int)value);
            }
        }

        // Calculates the fcc value of the failsafe program.
        public uint CalculateFccValue(IFailsafeSignatureService failsafeSignatureService)
        {
            // Goes through FCpu, so its validity check runs, but Compiled is not checked here.
            return FProgram.CalculateFccValue(failsafeSignatureService);
        }

        private void CheckForValidCompiledAndHasOverallSignature()
        {
            // The compiled check runs first, so an uncompiled group gets the not-compiled message.
            // Because HasOverallSignature returns Compiled, the second check passes whenever the
            // first does, unless compilation state changes between the two reads.
            this.CheckForValidCompiled();
            if (!this.HasOverallSignature)
            {
                throw new InvalidOperationException(
                    "This runtimegroup has no overall signature. Please aks HasOverallSignatureFirst!");
            }
        }

        private void CheckForValidCompiled()
        {
            if (!this.Compiled)
            {
                throw new InvalidOperationException(
                    "The fRuntimeGroup has not been compiled yet. Please ask for Compiled!");
            }
        }
        private bool EqualsSysAckIdOfOtherRuntimegroup()
        {
            // This group is excluded before comparing, so its own id never counts as a collision;
            // any other group of the same F-program with an equal id does.
            return this
                .FCpu
                .FailsafeProgram
                .Runtimegroups
                .Exclude(this)
                .Any(t => t.SysAckOpAckId == this.SysAckOpAckId);
        }

        public string RuntimegroupExtendedName
        {
            get { return this.GetRuntimegroupExtendedName(); }
        }

        public string RuntimegroupName
        {
            get { return this.GetRuntimegroupName(); }
        }

        public string RuntimegroupToken
        {
            get { return this.GetRuntimegroupToken(); }
        }

        public int RuntimegroupID
        {
            get
            {
                CheckForIsValid();
                return CoreObject.GetAttributeSet<IRuntimegroupInfo>().RuntimegroupID;
            }
            set
            {
                CheckForIsValid();
                CoreObject.GetAttributeSet<IRuntimegroupInfo>().RuntimegroupID = value;
            }
        }

        /// <summary>
        /// Joins the name, a space and the bracketed token; for example, name "RTG1", acronym text
        /// "X" and id 1 give "RTG1 [X1]".
        /// </summary>
        private string GetRuntimegroupExtendedName()
        {
            var builder = new StringBuilder();
            builder.Append(this.GetRuntimegroupName());
            builder.Append(" ");
            builder.Append(this.GetRuntimegroupBracket());

            return builder.ToString();
        }

        private string GetRuntimegroupName()
        {
            return this.Name;
        }

        private string GetRuntimegroupBracket()
        {
            var builder = new StringBuilder();
            builder.Append("[");
            builder.Append(this.GetRuntimegroupToken());
            builder.Append("]");

            return builder.ToString();
        }

        private string GetRuntimegroupToken()
        {
            var builder = new StringBuilder();
            builder.Append(this.RuntimegroupAcronym);
            // The id is appended as text directly after the acronym, with no separator.
            builder.Append(this.RuntimegroupID);

            return builder.ToString();
        }

        private string RuntimegroupAcronym
        {
            get
            {
                // A new MultiLanguageString is built on every read and its ToString supplies the
                // acronym, so nothing is cached in this class.
                var builder = new MultiLanguageString(
                    "MsgRuntimegroupExtension",
                    "Siemens.Simatic.Safety.Core",
                    "Siemens.Simatic.Safety.Core.RuntimegroupLogic");
                return builder.ToString();
            }
        }

        public bool HasValidFob
        {
            get
            {
                // All three HasValid checks share HasValidBlock and differ only in the relation
                // they follow.
                return this.HasValidBlock(RuntimegroupInfo.RuntimegroupInfoToMainSafetyCallers);
            }
        }

        public bool HasValidMainSafety
        {
            get
            {
                return this.HasValidBlock(RuntimegroupInfo.RuntimegroupInfoToMainSafety);
            }
        }

        public bool HasValidMainSafetyIdb
        {
            get
            {
                return this.HasValidBlock(RuntimegroupInfo.RuntimegroupInfoToMainSafetyInstanceDataBlocks);
            }
        }

        public IEnumerable<IFBlock> AssociatedFobSplits
        {
            get
            {
                // Each linked split object is wrapped as an IFBlock through the factory; unlike
                // HasValidBlock, no deleted or domain check is applied.
                return this.GetStoredFobSplitObjects().Select(this.FailsafeObjectFactory.Create<IFBlock>);
            }
        }

        public void StoreAssociatedFobSplits(IEnumerable<IFBlock> fobSplits)
        {
            if (fobSplits == null)
            {
                throw new ArgumentNullException("fobSplits");
            }

            // Each block is linked on its own, and existing split links are not removed first, so
            // repeated calls add to the stored set.
            foreach (var item in fobSplits)
            {
                this.StoreFobSplits(item);
            }
        }

        public bool HasValidFobSplits
        {
            get
            {
                // True as soon as any split link exists, whatever the state of the linked object.
                return this.GetStoredFobSplitObjects().Any();
            }
        }

        public bool HasSynchronousCycleFob
        {
            get
            {
                // The short-circuit keeps SafetyMainCaller from being read when no caller exists.
                // The type test uses the export IFSynchronousInterruptOrganisationBlock alias
                // declared in the usings.
                return this.MainBlocks.HasSafetyMainCaller &&
                    this.MainBlocks.SafetyMainCaller is IFSynchronousInterruptOrganisationBlock;
            }
        }

        private IEnumerable<ICoreObject> GetStoredFobSplitObjects()
        {
            return this.CoreObject
                       .GetLinkedObjects(RuntimegroupInfo.RuntimegroupInfoToSplitFobs).ToListAndDispose();
        }

        private bool HasValidBlock(RelationId relationId)
        {
            // Only the first linked object counts. It is valid if present, not deleted and
            // classified IsInDomain by the injected classifier.
            var block = this.CoreObject
                           .GetLinkedObjects(relationId, GetLinkedObjectsFlags.NestedInstances).ToListAndDispose()
                           .FirstOrDefault();

            return block != null && !block.IsDeleted && m_Classifier.IsInDomain(block) == ClassifierResult.IsInDomain;
        }

        private void StoreFobSplits(IFBlock fobSplitBlock)
        {
            this.CoreObject.AddLink(RuntimegroupInfo.RuntimegroupInfoToSplitFobs, fobSplitBlock.ExtractEncapsulatedCoreObject());
        }
        #endregion

        #region Private Fields
        private readonly IHasFcpu m_HasFcpu;
        private readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;
        private readonly IClassifier m_Classifier;
        /// <summary>
        /// One Random per group instance, used only when redrawing the sys-ack id.
        /// </summary>
        private readonly Random m_Random = new Random();

        private IFProgram FProgram
        {
            // Resolves through FCpu on every access, so the validity check there also guards
            // Compiled and CalculateFccValue.
            get { return FCpu.FailsafeProgram; }
        }
        #endregion

    }
}
