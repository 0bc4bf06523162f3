#region namespaces and assembly references
using System;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.KhpData;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.IFEnums;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Utilities;

#endregion

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Class that implements the <see cref="IBlockSignatureSupplement"/> and the <see cref="IBlockSignatureSupplementInternal"/> interface. 
    /// </summary>
    internal class BlockSignatureSupplement : FailsafeSupplementObjectBase<IFBlock>, IBlockSignatureSupplementInternal
    {
        #region members

        private readonly IFBlock m_FBlock;

        private IStorage<IKnowHowProtectedFunctionalSignatureData> m_FunctionalSignatureKhpStorage;
        private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;
        private IKnowHowProtectedFunctionalSignature m_KnowHowProtectedFunctionalSignature;

        private readonly IStorage<IFunctionalSignatureCompensationData> m_FunctionalSignatureCompensationStorage;
        private IFunctionalSignatureCompensation m_FunctionalSignatureCompensation;

        #endregion

        #region construction and destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockSignatureSupplement"/> class.
        /// </summary>
        /// <param name="fBlock">The FOM object managing the functional signature.</param>
        /// <param name="functionalSignatureKhpStorage">The storage object to handle the know how protected functional signature data.</param>
        /// <param name="functionalSignatureCompensationStorage">The storage object to handle the functional signature compensation data.</param>
        /// <param name="functionalSignatureFactory">The functional signature factory.</param>
        public BlockSignatureSupplement(IFBlock fBlock, IStorage<IKnowHowProtectedFunctionalSignatureData> functionalSignatureKhpStorage,
            IStorage<IFunctionalSignatureCompensationData> functionalSignatureCompensationStorage, 
            IFunctionalSignatureFactory functionalSignatureFactory)
            :base(fBlock)
        {
            m_FBlock = fBlock;
            m_FunctionalSignatureKhpStorage = functionalSignatureKhpStorage ?? throw new ArgumentNullException(nameof(functionalSignatureKhpStorage));
            m_FunctionalSignatureCompensationStorage = functionalSignatureCompensationStorage ?? throw new ArgumentNullException(nameof(functionalSignatureCompensationStorage));
            m_FunctionalSignatureFactory = functionalSignatureFactory ?? throw new ArgumentNullException(nameof(functionalSignatureFactory));

            // The stored signature is read as int and cast to uint here; in SetFuncSigAndSync it
            // is cast back to int, so the bit pattern survives the round trip, e.g. 0xFFFFFFFF is
            // stored as -1.
            FunctionalSignature = new FSignatureValue<uint>((uint)fBlock.GetFBlockInfoExtension().FunctionalSignature);
            // Handlers are attached after the initial values are set, so loading from the block
            // does not write back or trigger a checksum sync.
            FunctionalSignature.ValueChanged += FunctionalSignature_ValueChanged;
            FunctionalSignature64 = new FSignatureValue<UInt64>(fBlock.GetFBlockInfoExtension().FunctionalSignature64);
            FunctionalSignature64.ValueChanged += FunctionalSignature64_ValueChanged;
        }

        /// <summary>
        /// Gets or sets the functional signature.
        /// </summary>
        /// <value>
        /// The functional signature value.
        /// </value>
        public IFSignatureValue<uint> FunctionalSignature { get; set; }

        /// <summary>
        /// Gets the extended 64bit functional signature.
        /// </summary>
        /// <value>
        /// The functional signature value.
        /// </value>
        public IFSignatureValue<UInt64> FunctionalSignature64 { get; }

        #endregion

        #region interface IBlockSignatureSupplementInternal

        /// <summary>
        /// Gets the create functional signature compensation.
        /// </summary>
        /// <returns>Get the newly or already created compensation object.</returns>
        public IFunctionalSignatureCompensation GetOrCreateFunctionalSignatureCompensation() 
        {
            if (m_FunctionalSignatureCompensation != null)
                return m_FunctionalSignatureCompensation;

            // An empty storage entry is created first, so the Try call below finds storage and
            // builds the wrapper.
            if( m_FunctionalSignatureCompensationStorage.Has == false)
                m_FunctionalSignatureCompensationStorage.Store(m_FunctionalSignatureCompensationStorage.CreateNew());

            IFunctionalSignatureCompensation securitySourceSignatureData;
            if (TryGetFunctionalSignatureCompensation(out securitySourceSignatureData) == false)
                throw new InvalidOperationException("This block " + FObject.Name + " has no FunctionalSignatureCompensation!");

            return securitySourceSignatureData;
        }

        /// <summary>
        /// Tries the get the functional signature compensation.
        /// </summary>
        /// <param name="functionalSignatureCompensation">The functional signature compensation.</param>
        /// <returns>true if the object could be set, false otherwise.</returns>
        public bool TryGetFunctionalSignatureCompensation( out IFunctionalSignatureCompensation functionalSignatureCompensation)
        {
            // The wrapper is built lazily, once, and cached until it reports disposal.
            if (m_FunctionalSignatureCompensation == null && m_FunctionalSignatureCompensationStorage.Has)
            {
                m_FunctionalSignatureCompensation =
                    new FunctionalSignatureCompensation(m_FunctionalSignatureCompensationStorage.Load(),
                        m_FunctionalSignatureCompensationStorage);
                m_FunctionalSignatureCompensation.ObjectDisposed += FunctionalSignatureCompensationOnObjectDisposed;
            }

            functionalSignatureCompensation = m_FunctionalSignatureCompensation;

            return functionalSignatureCompensation != null;
        }

        /// <summary>
        /// Tries the get the know how protected part of the functional signature.
        /// </summary>
        /// <param name="knowHowProtectedFunctionalSignature">The know how protected functional signature .</param>
        /// <returns>true if the object could be set, false otherwise.</returns>
        public bool TryGetKnowHowProtectedFunctionalSignature(out IKnowHowProtectedFunctionalSignature knowHowProtectedFunctionalSignature)
        {
            if (m_KnowHowProtectedFunctionalSignature == null && 
                m_FunctionalSignatureKhpStorage.Has )
            {
                // Built at most once; the disposal handler clears the cache so that the next call
                // builds a new one.
                m_KnowHowProtectedFunctionalSignature = new KnowHowProtectedFunctionalSignature(this, m_FunctionalSignatureKhpStorage, m_FunctionalSignatureFactory);
                m_KnowHowProtectedFunctionalSignature.ObjectDisposed += KnowHowProtectedFunctionalSignatureOnObjectDisposed;
            }

            knowHowProtectedFunctionalSignature = m_KnowHowProtectedFunctionalSignature;

            return knowHowProtectedFunctionalSignature != null;
        }

        /// <summary>
        /// Gets the know how protected part of the functional signature.
        /// </summary>
        /// <returns>Get the newly or already created know how protected object.</returns>
        public IKnowHowProtectedFunctionalSignature GetOrCreateKnowHowProtectedFunctionalSignature()
        {
            if (m_KnowHowProtectedFunctionalSignature != null)
                return m_KnowHowProtectedFunctionalSignature;

            // Storing a new entry makes Has true, so GetKnowHowProtectedFunctionalSignature below
            // finds the entry and does not throw.
            if (m_FunctionalSignatureKhpStorage.Has == false)
                m_FunctionalSignatureKhpStorage.Store(m_FunctionalSignatureKhpStorage.CreateNew());

            return GetKnowHowProtectedFunctionalSignature();
        }

        /// <summary>
        /// Gets the know how protected part of the functional signature.
        /// </summary>
        /// <returns>the know how protected object.</returns>
        public IKnowHowProtectedFunctionalSignature GetKnowHowProtectedFunctionalSignature()
        {
            IKnowHowProtectedFunctionalSignature result;
            if( TryGetKnowHowProtectedFunctionalSignature(out result) == false)
                throw new InvalidOperationException("This block " + FObject.Name + " has no KnowHowProtectedFunctionalSignature!");

            return result;
        }

        #endregion

        #region overrides of FailsafeSupplementObjectBase

        /// <summary>
        /// Releases the supplement object.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            // Unsubscribing stops later value changes from writing to a disposed block.
            FunctionalSignature.ValueChanged -= FunctionalSignature_ValueChanged;
            FunctionalSignature64.ValueChanged -= FunctionalSignature64_ValueChanged;

            // The compensation storage and its wrapper are not released here, only the
            // know-how-protected ones.
            var disposable = m_FunctionalSignatureKhpStorage as IDisposable;
            if (disposable != null)
                disposable.Dispose();

            var disposable2 = m_KnowHowProtectedFunctionalSignature as IDisposable;
            if (disposable2 != null)
                disposable2.Dispose();

            m_FunctionalSignatureKhpStorage = null;
            m_KnowHowProtectedFunctionalSignature = null;
        }

        #endregion

        #region handling of signature value changed

        private void FunctionalSignature64_ValueChanged(object sender, EventArgs e)
        {
            m_FBlock.GetFBlockInfoExtension().FunctionalSignature64 = FunctionalSignature64.Value;
        }

        private void FunctionalSignature_ValueChanged(object sender, EventArgs e)
        {
            SetFuncSigAndSync((int)FunctionalSignature.Value);
        }

        private void KnowHowProtectedFunctionalSignatureOnObjectDisposed(object sender, EventArgs e)
        {
            // The handler unsubscribes from the cached wrapper itself, so it assumes the sender is
            // the cached instance.
            m_KnowHowProtectedFunctionalSignature.ObjectDisposed -= KnowHowProtectedFunctionalSignatureOnObjectDisposed;
            m_KnowHowProtectedFunctionalSignature = null;
        }

        private void FunctionalSignatureCompensationOnObjectDisposed(object sender, EventArgs e)
        {
            m_FunctionalSignatureCompensation.ObjectDisposed -= FunctionalSignatureCompensationOnObjectDisposed;
            m_FunctionalSignatureCompensation = null;
        }

        private void SetFuncSigAndSync(int value)
        {

            // Validity is checked before any write to the block.
            CheckForIsValid();

            FObject.GetFBlockInfoExtension().FunctionalSignature = value;
			
            // The checksum is only synced inside system library creation or for block-extension
            // blocks other than CheckPLCSaveFailsafe.
            if (CommonUtilities.IsInsideCreateSysLib(CoreObject) || IsCompareRelevantBlock)
                SynchronizeSplChecksumWithFunctionalSignature(value);
        }

        private bool IsCompareRelevantBlock
        {
            get
            {
                return FObject.HasBlockExtension && FObject.FBlockExtension.BlockName != Interface.FOM.FBlockExtensions.BlockName.CheckPLCSaveFailsafe;
            }
        }

        private void SynchronizeSplChecksumWithFunctionalSignature(int functionalSignature)
        {
            // Writing only on a difference avoids needless property changes; an unreadable
            // checksum counts as 0, so a signature of 0 is never written to it.
            if (IecplBlockCheckSumValue != functionalSignature)
            {
                // The value is written without a command, so it is not recorded as an undoable
                // user action.
                GetIecplBlockChecksumAdapter(FObject.ExtractEncapsulatedCoreObject()).SetValueWithoutCommand(functionalSignature);
            }
        }

        private int IecplBlockCheckSumValue {
            get {                
                object checksumObject = GetIecplBlockChecksumAdapter(FObject.ExtractEncapsulatedCoreObject()).PropertyValue;
                
                // The checksum text is parsed as hexadecimal, e.g. "1A2B" gives 6699; a null value
                // or "n.a." in any letter case gives 0.
                return checksumObject != null && checksumObject.ToString().ToLower(CultureInfo.InvariantCulture) != "n.a." ? Convert.ToInt32(checksumObject.ToString(), 16) : 0;
            }
        }

        #endregion

        /// <summary>
        /// Gets the PropertyAdapter that is responsible the block checksum.
        /// </summary>
        /// <param name="coreObject">The CoreObject of an IecplBlock.</param>
        /// <returns>The PropertyAdapter that is responsible the block checksum.</returns>
        internal static Siemens.Automation.Basics.DataBinding.IPropertyAdapter GetIecplBlockChecksumAdapter(ICoreObject coreObject)
        {
            // The adapter is looked up by property name; TryGet suggests it can return null for
            // objects without that property.
            return coreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.Block.BlockChecksum");
        }
    }
}
