// Stands in for the host framework's Siemens.Automation.XRef.Dlcs class XRefDataManagementDlc, the DLC that collects the
// cross-reference data (IXRefDataCollector) into the framework's cross-reference database: here the references are kept
// in memory, per working context, as the data sources hand them in; a reference is its source, its referenced object
// and how the source refers to it.
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Utilities;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.DataSource;

namespace Siemens.Automation.XRef.Dlcs
{
    public class XRefDataManagementDlc : IDlc, IXRefDataCollector
    {
        private readonly List<(IXRefHierarchyObject Source, IXRefHierarchyObject Referenced, ReferenceInfo Info)> m_References =
            new List<(IXRefHierarchyObject, IXRefHierarchyObject, ReferenceInfo)>();

        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        /// <summary>No recreate of the database runs here.</summary>
        public bool RecreateInProgress => false;

        /// <summary>The references held, in the order they came in.</summary>
        public IEnumerable<(IXRefHierarchyObject Source, IXRefHierarchyObject Referenced, ReferenceInfo Info)> References => m_References.ToList();

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            m_References.Clear();
            WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            var clone = new XRefDataManagementDlc();
            return clone.Attach(workingContext) ? clone : null;
        }

        public void AddReference(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
        {
            m_References.Add((sourceObject, referencedObject, referenceInfo));
        }

        public void RemoveReference(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, XRefRelationType relationType)
        {
            m_References.RemoveAll(r => Same(r.Source, sourceObject) && Same(r.Referenced, referencedObject) && r.Info.Relation == relationType);
        }

        public void RemoveReferencesOfSourceObjectWithLocation(IXRefHierarchyObject sourceObject)
        {
            m_References.RemoveAll(r => Same(r.Source, sourceObject));
        }

        public void RemoveReferencesOfParentSourceObject(IBrowsable sourceObject)
        {
            m_References.RemoveAll(r => ReferenceEquals(r.Source.GetPrimaryObject(), sourceObject));
        }

        public void RemoveObject(IXRefHierarchyObject sourceObject)
        {
            m_References.RemoveAll(r => Same(r.Source, sourceObject) || Same(r.Referenced, sourceObject));
        }

        public void RemoveObject(IBrowsable sourceObject)
        {
            m_References.RemoveAll(r => ReferenceEquals(r.Source.GetPrimaryObject(), sourceObject) || ReferenceEquals(r.Referenced.GetPrimaryObject(), sourceObject));
        }

        /// <summary>Two hierarchy objects stand for one entry where their kind, primary object and runs of data are the same.</summary>
        private static bool Same(IXRefHierarchyObject a, IXRefHierarchyObject b)
        {
            return a.GetXRefObjectType() == b.GetXRefObjectType() && ReferenceEquals(a.GetPrimaryObject(), b.GetPrimaryObject())
                && Equal(a.GetSubObject(), b.GetSubObject()) && Equal(a.GetBindingObject(), b.GetBindingObject()) && Equal(a.GetLocation(), b.GetLocation());
        }

        private static bool Equal(Binary a, Binary b)
        {
            return (a?.Bytes ?? new byte[0]).SequenceEqual(b?.Bytes ?? new byte[0]);
        }
    }
}
