/*
 * Shared base for typed model services that supplies the Name property, the core ID and a visitor
 * hook. It announces Name as a behavioral property and binds it to a getter that reads the core
 * Name attribute. Accept is left empty for subclasses to override.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
    internal abstract class TypedModelObjectBaseBL : BLServiceBase, ITypedModelObjectBase, ITypedModelObjectVisitable
    {
        protected TypedModelObjectBaseBL(string blServiceName, IConfigBase configObject)
            : base(blServiceName, configObject)
        {
        }

        protected TypedModelObjectBaseBL(string blServiceName, ICoreObject coreObject)
            : base(blServiceName, coreObject)
        {
        }

        protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
        {
            if (behavioralPropertyNames == null) return;
            behavioralPropertyNames.Add("Name");
        }

        protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
        {
            // Only Name is handled; any other name is ignored here and is not passed to the base
            // class.
            if (blPropertyName == "Name")
            {
                BehaviorManager.RegisterBLProperty<string>("Name", GetNameBLP, null, true, false, null);
                return;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region ITypedModelObjectBase Members

        public string Name
        {
            get { return GetBLProperty<string>("Name").PropertyValue; }
        }

        public ObjectId CoreID
        {
            // Re-exposes the base class's identifier publicly to satisfy ITypedModelObjectBase.
            get { return base.CoreID; }
        }

        #endregion

        #region Try to retrieve BL-values

        private string GetNameBLP(AttributeAccessCode ac)
        {
            // Read from the core object's ICoreAttributes, falling back to an empty string.
            return GetCoreAttributeValue<string>("Name", ac, typeof(ICoreAttributes), string.Empty);
        }

        #endregion

        #region ITypedModelObjectVisitable Members

        /// <summary>
        /// Does nothing unless a subclass overrides it, so visiting a service without an override
        /// has no effect.
        /// </summary>
        public virtual void Accept(ITypedObjectModelVisitor visitor)
        {
        }

        #endregion
    }
}
