/*
 * Supplies the fixed answers of a flat grid row, so that derived assignment rows override only
 * what varies. Every row reports itself as a root with no parent or children, unstructured, not
 * read-only and with error state 0; SetAttribute, SetStringAttribute, SetTooltip and Delete do
 * nothing. The virtual getters give neutral defaults (Id null, GetAttribute and GetStringAttribute
 * the empty string, GetAttributeState -1, GetTooltip null), and each subclass must supply
 * GetCascadedTooltip. The only state is the Mnemonic passed to the constructor and the ViewPolicy
 * set later.
 */
using System;
using System.Collections;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal abstract class AssignmentGridObjectBase : IDomainGridObject, IDomainGridObjectEvents
    {
        protected AssignmentGridObjectBase(Mnemonic mnemonic)
        {
            Mnemonic = mnemonic;
        }

        internal Mnemonic Mnemonic { get; set; }

        internal string ViewPolicy { get; set; }

        #region IDomainGridObject members

        public bool IsStructureReadOnly => false;

        public bool IsReadOnly => false;

        public virtual object Id => null;

        public bool IsStructured => false;

        public IDomainGridObject ParentItem => null;

        public bool IsRoot => true;

        public long ErrorState => 0;

        public virtual string GetTooltip(string attributeId)
        {
            return null;
        }
       
        public void SetTooltip(string attributeId, string toolTipText)
        {
        }

        public virtual void SetAttributeState(string attributeId, long state)
        {
        }

        public virtual long GetAttributeState(string attributeId)
        {
            // -1 is the base answer for every attribute; a row that keeps cell states overrides
            // this together with SetAttributeState, which is a no-op here.
            return -1;
        }

        public virtual object GetAttribute(string attributeId)
        {
            return string.Empty;
        }
        
        public bool IsAttributeSupported(string attributeId)
        {
            // Every attribute id counts as supported, yet GetAttributeType and
            // GetSupportedAttributeValues return null for each of them.
            return true;
        }

        public IList GetSupportedAttributeValues(string attributeId)
        {
            return null;
        }

        public virtual string GetStringAttribute(string attributeId)
        {
            return string.Empty;
        }

        public void SetAttribute(string attributeId, object value)
        {
        }

        public void Delete()
        {
        }

        public IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext collContext)
        {
            return null;
        }

        public bool IsAttributeReadOnly(string attributeId)
        {
            return false;
        }

        public void SetStringAttribute(string attributeId, string value)
        {
        }

        public Type GetAttributeType(string attributeId)
        {
            return null;
        }

        public bool IsCategory => false;

        public bool IsEmptyRow => false;

        #endregion

        #region IDomainGridObjectEvents Implementation

        public virtual event Automation.DomainServices.DomainGridObjectEventHandler ObjectChangedEvent;

        public virtual event Automation.DomainServices.DomainGridObjectEventHandler ObjectDeletedEvent;

        public virtual void ResumeEvents()
        {
            _ = ObjectDeletedEvent;
        }

        public virtual void SuspendEvents()
        {
            _ = ObjectChangedEvent;
        }

        #endregion

        /// <summary>
        /// Does nothing by default; on a row that doesn't override it, a state passed here is
        /// dropped.
        /// </summary>
        internal virtual void SetOperandStates(int state)
        {
        }

        public abstract string GetCascadedTooltip(string attributeId);
    }
}
