/*
 * Adds Openness navigation between a PLC core object and a PlcSoftwareBrowsable wrapper around it.
 * GetRelatedObjects follows the "SoftwareTarget" relation by wrapping the given core object, and
 * the "Parent" relation by unwrapping back to the core object. GetChildren returns the current
 * object's parent, wrapped only when its base unit data marks a controller target. The class holds
 * no instance state, so Clone only creates and attaches a fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Automation.Basics.Extension;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.Basics.Properties;
using SC = Siemens.Welrator.PlcLanguages.StringDefs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    [CLSCompliant(true)]
    [SuppressMessage("Maintainability", "CPB004:Class name and folder do not match", Justification = "Will be cleaned up with the renaming from Openness to Engineering.")]
    [SuppressMessage("Maintainability", "CPB003:C# file name and class name do not match", Justification = "Will be cleaned up with the renaming from Openness to Engineering.")]
    class PlcSoftwareNavigationExtensionProvider : DlcBase, IHwcnOpennessNavigationExtension, IGenericBrowserBrowsingExtension
    {
        private const string s_Navigator_SoftwareTarget = "SoftwareTarget";
        private const string s_Navigator_Parent = "Parent";

        protected override IDlc Clone(IWorkingContext workingContext)
        {
            IDlc clone = new PlcSoftwareNavigationExtensionProvider();
            clone.Attach(workingContext);
            return clone;
        }

        public IBrowsableCollection GetRelatedObjects(
            IBrowsable parent,
            string browsableTypeName,
            string relationName,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            BrowsableCollectionBehavior collectionBehavior)
        {
            IBrowsableCollection browsableCollection = null;

            // Relation names match exactly; any other name, including null, returns null rather
            // than an empty collection. Each case casts parent to the type it expects, so a parent
            // of the other kind throws InvalidCastException.
            switch(relationName)
            {
                case s_Navigator_SoftwareTarget:
                    browsableCollection = new BrowsableCollection(new List<IBrowsable>{ new PlcSoftwareBrowsable((ICoreObject)parent) }, sorter, filter, collectionBehavior);
                    break;
                case s_Navigator_Parent:
                    browsableCollection = new BrowsableCollection(new List<IBrowsable> { ((PlcSoftwareBrowsable)parent).CoreObject }, sorter, filter, collectionBehavior);
                    break;

            }

            return browsableCollection;
        }

        /// <summary>
        /// Always throws, whatever the arguments.
        /// </summary>
        public IBrowsableCollection GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, IBrowsableCollection targetCollection)
        {
            throw new NotSupportedException("Not supported by EOM-BLMO");
        }

        public IBrowsableCollection GetChildren(
            IBrowsable currentBrowsable,
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            BrowsableCollectionBehavior collectionBehavior)
        {
            IBrowsableCollection browsableCollection = null;
            if (currentBrowsable == null)
            {
                throw new ArgumentNullException("currentBrowsable");
            }
            if (relationNames == null)
            {
                throw new ArgumentNullException("relationNames");
            }
            ICoreObject co = currentBrowsable as ICoreObject;
            if (co == null)
            {
                throw new ArgumentException("Supposed to be called with a core object.", "currentBrowsable");
            }
            // Exactly one relation name is required, but its value is never examined; every
            // accepted call returns co's parent.
            if (relationNames.Length != 1)
            {
                throw new ArgumentException("Supposed to be called with exactly one relation name.", "relationNames");
            }

            // The controller check uses co's own base unit data, yet both branches return co's
            // parent. For a controller target the parent is wrapped in a PlcSoftwareBrowsable;
            // otherwise it is returned as the bare core object.
            var isControllerTarget = InternalUtilities.IsControllerTarget(CoreExtensionFacade.Instance.GetBaseUnitData(co));
            if (isControllerTarget)
            {
                browsableCollection = new BrowsableCollection(new List<IBrowsable> { new PlcSoftwareBrowsable(co.GetParent()) }, sorter, filter, collectionBehavior);
            }
            else
            {
                return new BrowsableCollection(new ICoreObject[] { co.GetParent() }, sorter, filter, collectionBehavior);
            }

            return browsableCollection;
        }

        /// <summary>
        /// False, matching GetChildren's rejection of more than one relation name.
        /// </summary>
        public bool SupportsMultiRelationQuery { get { return false; } }
    }
}
