/*
 * Exposes an "ExtraIcon" image property owned by the fail-safe info object, taking the image from
 * a map keyed by access right that the caller supplies. The adapter is hidden, disabled and
 * read-only. AccessRightState starts at its default value and is set only by derived adapters, and
 * it is the key for the image lookup.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.AccessControl;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.UI.DataBinding;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.UI
{
    internal class SafetyDefaultExtraIconAdapter : BaseAdapter, IAuthorizationTarget
    {
        protected Dictionary<AccessRight, ImageResource> IconList { get; }

        protected ICoreObject FailsafeInfoObject { get; }

        protected AccessRight AccessRightState { get; set; }

        public SafetyDefaultExtraIconAdapter(ICoreObject failsafeInfoObject, Dictionary<AccessRight, ImageResource> iconList)
        {
            FailsafeInfoObject = failsafeInfoObject ?? throw new ArgumentNullException(nameof(failsafeInfoObject));
            IconList = iconList;
        }

        protected override bool Browsable
        {
            get { return false; }
        }

        protected override bool Enable
        {
            get { return false; }
        }

        protected override string PropertyName
        {
            get { return "ExtraIcon"; }
        }

        protected override object PropertyOwner
        {
            get { return FailsafeInfoObject; }
        }

        protected override Type PropertyType
        {
            get { return typeof(ImageResource); }
        }

        protected override object PropertyValue
        {
            // The map is indexed with the current access right, so a right missing from the map
            // throws KeyNotFoundException on read; writes are silently dropped.
            get { return IconList[AccessRightState]; }
            set { ; }
        }

        protected override bool ReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Explicit interface member that gives the authorization target the same info object that
        /// owns the property.
        /// </summary>
        ICoreObject IAuthorizationTarget.FailsafeInfo
        {
            get { return FailsafeInfoObject; }
        }
    }
}
