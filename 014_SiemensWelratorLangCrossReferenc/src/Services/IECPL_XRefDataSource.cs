using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Services.Transaction;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// The cross-reference data source of the PLC languages: the locations the idents report are queued in a
    /// transaction (<see cref="IecplXRefDataSourceTransaction"/>) and handed to the framework's cross-reference data
    /// collector when the outermost transaction ends; the change counter of each block whose locations changed
    /// is moved then too (<see cref="IecplXRefChangeCounterTransaction"/>).
    /// </summary>
    internal class IECPL_XRefDataSource : AbstractDlc, IIECPL_XRefDataSourceService
    {
        private IecplXRefDataSourceTransaction m_Transaction;
        private IecplXRefChangeCounterTransaction m_ChangeCounterTransaction;
        private int m_TransactionDepth;

        /// <summary>
        /// Opens a transaction, or joins the running one: only the outermost one commits, when it is disposed. The
        /// collector is asked for as the transaction begins; a transaction that queued nothing never needs it.
        /// </summary>
        public IDisposable GetTransaction()
        {
            if (m_TransactionDepth++ == 0)
            {
                var collector = WorkingContext.DlcManager.LoadByDlcId(DlcIds.Platform.XRef.XRefDataCollector, ThrowOnError.No);
                m_Transaction = new IecplXRefDataSourceTransaction(collector);
                m_ChangeCounterTransaction = new IecplXRefChangeCounterTransaction();
            }
            return OnDispose.Invoke(EndTransaction);
        }

        public IDisposable GetXRefDataSourceTransaction()
        {
            return GetTransaction();
        }

        public void AddLocation(XrefSourceObjectDescription sourceDescription, XrefObjectDescription referenceDescription, XRefRelationType relationType,
            UsageKind usageKind, XRefUpdateContext updateContext)
        {
            using (GetTransaction())
            {
                m_Transaction.AddLocation(CreateSourceObject(sourceDescription, referenceDescription.ObjectType), CreateReferenceObject(referenceDescription),
                    new ReferenceInfo(usageKind, relationType, 0));
                IncrementChangeCounter(sourceDescription.CoreObject);
            }
        }

        public void DeleteLocation(XrefSourceObjectDescription sourceDescription, XrefObjectDescription referenceDescription, XRefRelationType relationType,
            UsageKind usageKind, XRefUpdateContext updateContext)
        {
            using (GetTransaction())
            {
                m_Transaction.DeleteLocation(CreateSourceObject(sourceDescription, referenceDescription.ObjectType), CreateReferenceObject(referenceDescription), relationType);
                IncrementChangeCounter(sourceDescription.CoreObject);
            }
        }

        public void DeleteSourceEntryWithLocation(XrefSourceObjectDescription sourceDescription, XRefObjectType rerferencexr, XRefUpdateContext updateContext)
        {
            using (GetTransaction())
            {
                m_Transaction.DeleteSourceEntryWithLocation(CreateSourceObject(sourceDescription, rerferencexr));
                IncrementChangeCounter(sourceDescription.CoreObject);
            }
        }

        /// <summary>The usages of an object are read from the idents of its ident managers: that scan is not here.</summary>
        public void FillUsages(ICoreObject sourceObject, XrefModelChangeSynchronizeTypes synchronizeTypes)
        {
            throw new NotSupportedException("filling the usages of an object from its idents");
        }

        public void RemoveObject(ICoreObject primaryObject)
        {
            using (GetTransaction())
            {
                m_Transaction.RemoveObject(primaryObject);
            }
        }

        public void RemoveObject(IXRefHierarchyObject sourceObject)
        {
            using (GetTransaction())
            {
                m_Transaction.RemoveObject(sourceObject);
            }
        }

        public void RemoveReferencesOfSourceObject(ICoreObject sourceObject)
        {
            RemoveReferencesOfSourceObject(sourceObject, false);
        }

        public void RemoveReferencesOfSourceObject(ICoreObject sourceObject, bool incrementChangeCounter)
        {
            using (GetTransaction())
            {
                m_Transaction.RemoveReferenceOfParentSourceObject(sourceObject);
                if (incrementChangeCounter)
                {
                    IncrementChangeCounter(sourceObject);
                }
            }
        }

        /// <summary>
        /// The outermost end commits the locations first, then the change counters; both are dropped even where
        /// the commit throws, so the next transaction begins anew.
        /// </summary>
        private void EndTransaction()
        {
            if (--m_TransactionDepth > 0)
            {
                return;
            }
            IecplXRefDataSourceTransaction transaction = m_Transaction;
            IecplXRefChangeCounterTransaction changeCounterTransaction = m_ChangeCounterTransaction;
            m_Transaction = null;
            m_ChangeCounterTransaction = null;
            transaction.Commit();
            changeCounterTransaction.Commit();
        }

        /// <summary>Only a block keeps a cross-reference change counter.</summary>
        private void IncrementChangeCounter(ICoreObject coreObject)
        {
            if (coreObject != null && coreObject.TryGetAttributeSet(typeof(IGeneralBlockSourceData)) != null)
            {
                m_ChangeCounterTransaction.IncrementChangeCounter(coreObject);
            }
        }

        /// <summary>
        /// The source in its controller: its member path as the sub-object, its network and uid as the location
        /// (with the referenced object's type, as <see cref="LocationConverter"/> writes it).
        /// </summary>
        private static IXRefHierarchyObject CreateSourceObject(XrefSourceObjectDescription description, XRefObjectType referenceType)
        {
            Binary location = description.Location.HasValue ? LocationConverter.ToBinaryNetUid(description.Location.Value.NetId, description.Location.Value.UId, referenceType) : Binary.Empty;
            return new PlainHierarchyObject(description.ObjectType, description.Target, description.CoreObject, MemberPath(description), Binary.Empty, location);
        }

        /// <summary>The referenced object in its controller: its member path as the sub-object, its ref id as the binding.</summary>
        private static IXRefHierarchyObject CreateReferenceObject(XrefObjectDescription description)
        {
            Binary binding = description.RefId.HasValue ? LocationConverter.ToBinaryRefId(description.RefId.Value) : Binary.Empty;
            return new PlainHierarchyObject(description.ObjectType, description.Target, description.CoreObject, MemberPath(description), binding, Binary.Empty);
        }

        private static Binary MemberPath(XrefObjectDescription description)
        {
            return description.MemberIdPath == null ? Binary.Empty : LocationConverter.ToBinaryMemberIdPath(description.MemberIdPath);
        }
    }
}
