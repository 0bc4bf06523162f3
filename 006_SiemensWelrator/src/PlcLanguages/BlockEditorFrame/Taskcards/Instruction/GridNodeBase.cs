using System;
using System.Collections;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// A read-only node of the instruction grid (section, library, folder or element) below its parent. The
    /// nodes give their id, children and attributes; everything else a grid object offers stays unchanged.
    /// </summary>
    internal abstract class GridNodeBase : IDomainGridObject
    {
        protected GridNodeBase(IDomainGridObject parent, VersionService versionService)
        {
            Parent = parent;
            VersionService = versionService;
        }

        /// <summary>Raised when a value the node shows changed (e.g. the version of an element).</summary>
        public event EventHandler<DomainGridObjectEventArgs> ObjectChanged;

        protected void OnObjectChanged(DomainGridObjectEventArgs e)
        {
            ObjectChanged?.Invoke(this, e);
        }

        /// <summary>The node this one is shown below; null for a root.</summary>
        public IDomainGridObject Parent { get; }

        /// <summary>The versions of the instructions the grid shows.</summary>
        protected VersionService VersionService { get; }

        public abstract object Id { get; }

        public abstract bool IsStructured { get; }

        public virtual bool IsCategory => false;

        public virtual bool IsRoot => Parent == null;

        public IDomainGridObject ParentItem => Parent;

        public virtual long ErrorState => 0;

        public bool IsReadOnly => true;

        public bool IsStructureReadOnly => true;

        public bool IsEmptyRow => false;

        public virtual IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return null;
        }

        /// <summary>The attribute's value; null for an attribute the node does not show.</summary>
        public virtual object GetAttribute(string attributeId)
        {
            return null;
        }

        public virtual string GetStringAttribute(string attributeId)
        {
            return GetAttribute(attributeId)?.ToString();
        }

        public bool IsAttributeSupported(string attributeId)
        {
            return true;
        }

        public bool IsAttributeReadOnly(string attributeId)
        {
            return true;
        }

        public virtual Type GetAttributeType(string attributeId)
        {
            return GetAttribute(attributeId)?.GetType() ?? typeof(object);
        }

        public virtual IList GetSupportedAttributeValues(string attributeId)
        {
            return null;
        }

        public virtual long GetAttributeState(string attributeId)
        {
            return 0;
        }

        public virtual string GetTooltip(string attributeId)
        {
            return null;
        }

        public string GetCascadedTooltip(string attributeId)
        {
            return null;
        }

        // The grid is read-only: nothing is deleted or written.
        public void Delete()
        {
        }

        public void SetAttribute(string attributeId, object value)
        {
        }

        public void SetStringAttribute(string attributeId, string value)
        {
        }

        public void SetAttributeState(string attributeId, long state)
        {
        }

        public void SetTooltip(string attributeId, string tooltipText)
        {
        }
    }
}
