/*
 * Exposes one user-defined attribute of a member as a string property adapter. The adapter keeps
 * the full prefixed name as its property name and uses the stripped name with the
 * IUserAttributeService. That service is looked up from the member on first use and cached. Every
 * property-changed event drops the cached service, so the next access looks it up again.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding {
    using System;
    using System.CodeDom;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Library;
    using Siemens.Automation.CommonServices.Library.Interfaces;
    using Siemens.Automation.DomainServices.Interfaces;
    using Siemens.Automation.XRef;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.BlockInterface;
    using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
    using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
    using Siemens.Welrator.Lang.BlockInterface.Data.XmlInterface;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
    using Siemens.Welrator.Lang.Common.Interfaces;
    using Siemens.Welrator.Lang.Debug.Interfaces;
    using Siemens.Welrator.Lang.Infrastructure.Bootstrap;
    using Siemens.Welrator.Lang.IPI.Language;
    using Siemens.Welrator.Lang.MC7plus.Plus;
    using Siemens.Welrator.Lang.Model;
    using Siemens.Welrator.Lang.Model.OM;
    using Siemens.Welrator.Lang.NamedValueTypes.Inconsistency;
    using Siemens.Welrator.Lang.Platform.Interfaces;
    using Siemens.Welrator.Lang.PLInternal;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.PLInternal.Serialization;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.Lang.Toolbox.ObjectModel;
    using Siemens.Welrator.Lang.Types.Internal;
    using Siemens.Welrator.Lang.Types.Interfaces;
    using Siemens.Welrator.Lang.Utilities;
    using Siemens.Welrator.PlcLanguages.Public;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
    using Siemens.Welrator.PlcLanguages.Utilities;
    
    
    internal class UserAttributeProperty : MemberPropertyAdapter<string> {
        
        private readonly string m_PropertyAdapterName;
        
        private readonly string m_UserAttributeName;
        
        /// <summary>
        /// Cached service; null until first needed and again after each FirePropertyChangedEvent.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.Public.BlockInterface.IUserAttributeService m_AttributeService;
        
        public string PropertyAdapterName {
            get {
                return this.m_PropertyAdapterName;
            }
        }
        
        public string UserAttributeName {
            get {
                return this.m_UserAttributeName;
            }
        }
        
        /// <summary>
        /// False when no service is found, no attribute name is set or the service doesn't support
        /// the attribute.
        /// </summary>
        protected bool IsAttributeSupported {
            get {
                return ((this.AttributeService != null) 
                            && ((this.UserAttributeName != null) 
                            && this.AttributeService.IsAttributeSupported(this.UserAttributeName)));
            }
        }
        
        /// <summary>
        /// The member is queried only while the cache is empty; a null lookup result leaves it
        /// empty, so the next access tries again.
        /// </summary>
        protected Siemens.Welrator.PlcLanguages.Public.BlockInterface.IUserAttributeService AttributeService {
            get {
                return (this.m_AttributeService 
                            ?? (this.m_AttributeService = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcExtensions.GetService<Siemens.Welrator.PlcLanguages.Public.BlockInterface.IUserAttributeService>(this.Member)));
            }
        }
        
        /// <summary>
        /// Property 0 and no getter or setter go to the base, because value access goes through the
        /// overrides below. The attribute name is propertyName with the attribute prefix removed.
        /// </summary>
        public UserAttributeProperty(UiObjectMember member, string propertyName) : 
                base(member, 0, null, null) {
            this.m_PropertyAdapterName = propertyName;
            this.m_UserAttributeName = propertyName.Replace("Siemens.Simatic.Lang.BlockInterface.UserDefinedAttribute.", "");
        }
        
        public override string PropertyNameString {
            get {
                return this.PropertyAdapterName;
            }
        }
        
        /// <summary>
        /// Reads return null for unsupported attributes; writes pass the value's string form, or
        /// null for a null value.
        /// </summary>
        public override object PropertyValue {
            get {
                if (!this.IsAttributeSupported) {
                    return null;
                }
                return this.AttributeService.GetAttributeValue(this.UserAttributeName);
            }
            set {
                this.AttributeService.SetAttributeValue(this.UserAttributeName, ((value == null) ? null : (value.ToString())));
            }
        }
        
        /// <summary>
        /// Editable only when a service and a name exist, the declaration is offline, not read-only
        /// and not know-how protected, and the attribute is supported and not read-only; every
        /// other case reports read-only.
        /// </summary>
        public override bool ReadOnly {
            get {
                Siemens.Welrator.PlcLanguages.Public.BlockInterface.IUserAttributeService svc = this.AttributeService;
                if (((svc != null) 
                            && (this.UserAttributeName != null))) {
                    IDeclaration decl = this.Member.Declaration;
                    if (((!decl.IsScopeOffline 
                                || decl.IsReadOnly) 
                                || decl.IsKnowHowProtected)) {
                        return true;
                    }
                    if ((svc.IsAttributeSupported(this.UserAttributeName) 
                                && !svc.IsAttributeReadOnly(this.UserAttributeName))) {
                        return false;
                    }
                }
                return true;
            }
        }
        
        /// <summary>
        /// The cache is cleared before notifying, so listeners that read the value afterwards go
        /// through a freshly looked-up service.
        /// </summary>
        public override void FirePropertyChangedEvent(PropertyChangedReason reason) {
            this.m_AttributeService = null;
            base.FirePropertyChangedEvent(reason);
        }
    }
}
