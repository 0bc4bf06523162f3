/*
 * Wraps the stored data of a know-how-protected block's functional signature and keeps that data
 * written back to storage. The constructor loads the data and subscribes to its ObjectChanged
 * event, so each change notification stores the changed object. Assigning Data moves the
 * subscription to the new object and stores it at once. Remove deletes the stored entry and then
 * disposes the wrapper. Dispose runs once: it unsubscribes, disposes the data, clears both
 * references and raises ObjectDisposed. The wrapper also recalculates the external references
 * system signature of plain source blocks, using a calculator chosen by the data version.
 */
using System;
using System.Text;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.KhpData
{
    internal class KnowHowProtectedFunctionalSignature : IKnowHowProtectedFunctionalSignature, IDisposable
    {
        private IStorage<IKnowHowProtectedFunctionalSignatureData> m_FunctionalSignatureStorage;
        private readonly IBlockSignatureSupplementInternal m_Block;
        private IKnowHowProtectedFunctionalSignatureData m_FunctionalSignatureData;
        private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;

        private bool m_Disposed;


        public KnowHowProtectedFunctionalSignature(IBlockSignatureSupplementInternal block,
            IStorage<IKnowHowProtectedFunctionalSignatureData> functionalSignatureStorage,
            IFunctionalSignatureFactory functionalSignatureFactory)
        {
            m_Block = block;
            m_FunctionalSignatureStorage = functionalSignatureStorage;
            m_FunctionalSignatureFactory = functionalSignatureFactory;

            // The cast on the next line throws InvalidCastException unless the storage returns a
            // KnowHowProtectedFunctionalSignatureData.
            m_FunctionalSignatureData = m_FunctionalSignatureStorage.Load();

            ((KnowHowProtectedFunctionalSignatureData)m_FunctionalSignatureData).ObjectChanged += KnowHowProtectedFunctionalSignature_ObjectChanged;
        }
        
        public IKnowHowProtectedFunctionalSignatureData Data
        {
            get
            {
                // After Dispose, reading or assigning Data throws ObjectDisposedException, and so
                // does every method that goes through Data.
                CheckForDisposed();
                return m_FunctionalSignatureData;
            }
            set
            {
                CheckForDisposed();
                ((KnowHowProtectedFunctionalSignatureData)m_FunctionalSignatureData).ObjectChanged -= KnowHowProtectedFunctionalSignature_ObjectChanged;
                m_FunctionalSignatureData = value ?? throw new ArgumentNullException(nameof(value));
                ((KnowHowProtectedFunctionalSignatureData)m_FunctionalSignatureData).ObjectChanged += KnowHowProtectedFunctionalSignature_ObjectChanged;
                // The new object is stored directly. From then on, its own change notifications
                // reach storage through the handler.
                m_FunctionalSignatureStorage.Store(value);
            }
        }

        public void Remove()
        {
            CheckForDisposed();
            m_FunctionalSignatureStorage.Remove();
            // Dispose comes last because it clears the storage reference that the Remove call on
            // the line before still needs.
            Dispose();
        }
        
        public event EventHandler ObjectDisposed;

        /// <summary>
        /// Throws InvalidOperationException for blocks whose extension is not an
        /// IFPlainSourceBlock. The factory picks the calculator according to Data.Version, so data
        /// of different versions can give different results for the same block.
        /// </summary>
        public uint GetRecalculatedExternalReferencesSystemSignature(IDiverseModuleBitAddresses diverseModuleBitAddresses, StringBuilder debugStringBuilder = null)
        {
            if (!(m_Block.FObject.FBlockExtension is IFPlainSourceBlock fSourceBlock))
            {
                throw new InvalidOperationException("Recalculation can only be done with Plain Source Block");
            }

            return m_FunctionalSignatureFactory.CreateSystemSignatureExternalDependencyCalculator(diverseModuleBitAddresses, Data.Version)
                .Calculate(fSourceBlock, debugStringBuilder);
        }

        public void UpdateRecalculatedExternalReferencesSystemSignatureWithDebug(
            IDiverseModuleBitAddresses diverseModuleBitAddresses)
        {
            // The calculator fills this builder, and its text is kept alongside the signature
            // value.
            var debugStringBuilder = new StringBuilder();
            Data.ExternalReferencesSystemSignature =
                GetRecalculatedExternalReferencesSystemSignature(diverseModuleBitAddresses, debugStringBuilder);
            Data.ReferenceSystemSignatureImpactDebugString = debugStringBuilder.ToString();
        }

        public void ReconfigureFalseVersionAssumption(
            KnowHowProtectedFunctionalSignatureDataVersion fromVersion)
        {
            // The version changes only when the data says V1 and the argument is Undefined, and
            // then it becomes Undefined. Every other combination leaves the version as it is.
            if (Data.Version == KnowHowProtectedFunctionalSignatureDataVersion.V1 &&
                fromVersion == KnowHowProtectedFunctionalSignatureDataVersion.Undefined)
            {
                Data.Version = fromVersion;
            }
        }

        public void Dispose()
        {
            if (!m_Disposed)
            {
                // The flag is set before anything else, so a nested Dispose call made from an
                // ObjectDisposed handler returns immediately.
                m_Disposed = true;
                ((KnowHowProtectedFunctionalSignatureData)m_FunctionalSignatureData).ObjectChanged -= KnowHowProtectedFunctionalSignature_ObjectChanged;
                (m_FunctionalSignatureData as IDisposable)?.Dispose();
                m_FunctionalSignatureData = null;
                m_FunctionalSignatureStorage = null;
                // Subscribers are notified only after both references are cleared, so any use of
                // Data from a handler throws.
                ObjectDisposed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void CheckForDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException("KnowHowProtectedFunctionalSignature has been disposed!");
            }
        }

        private void KnowHowProtectedFunctionalSignature_ObjectChanged(object sender, EventArgs e)
        {
            // The sender is the data object that raised the change, and it is stored as a whole.
            m_FunctionalSignatureStorage.Store((IKnowHowProtectedFunctionalSignatureData)sender);
        }
    }
}
