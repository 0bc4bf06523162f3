/*
 * Classifies the scope of a core object as offline, online or reference project, and hands out
 * property adapters for its version, its name and its target's name. IsOfflineProject and
 * IsOnlineProject make the same first checks: the scope must be a project, and it must not come
 * from a reference project. They then split on IecplFacade.IsScopeNotOffline, so at most one of
 * them returns true. The adapter getters find the property container of a core object and index it
 * with the VersionPropertyAdapter or NamePropertyAdapter key. The PLC-name getter first calls
 * IsOfflineProject.
 */
namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames
{
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Hwcn.Itf;
    using Siemens.Welrator.Lang.Block.Compiler;
    using Siemens.Welrator.Lang.Block.Compiler.Internal;
    using Siemens.Welrator.Lang.ForCompileOnly;
    using Siemens.Welrator.Lang.Infrastructure.DAC.EntityNames;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.ResourceHandling.Internal.Symbols;
    using Siemens.Welrator.PlcLanguages.CompilerAdapter;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using Siemens.Welrator.PlcLanguages.Utilities.Windows.Controls.Download;
    using Siemens.Welrator.Lang.Infrastructure.DAC;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.Internal;


    internal class DacProject : DacEntityNameProvider, IDacProject, Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames.Eventing.IDacSubscriptionService
    {
        #region Fields

        #endregion

        #region Constructor

        /// <summary>
        /// The three arguments go straight to the base constructor, and this class keeps no fields
        /// of its own.
        /// </summary>
        public DacProject(ICoreObject coreObject, IIecplFacade iecplFacade, ICoreExtensionFacade coreExtensionFacade)
            : base(coreObject, iecplFacade, coreExtensionFacade)
        {
        }
        #endregion

        #region public

        public bool IsOfflineProject()
        {
            if (IecplFacade.IsScopeProject(CoreObject))
            {
                // A reference project counts as neither offline nor online, so it is ruled out
                // before the offline test.
                if (IsReferenceProject())
                {
                    return false;
                }

                if (IecplFacade.IsScopeNotOffline(CoreObject))
                {
                    return false;
                }

                // This is reached only for an offline project scope that does not come from a
                // reference project.
                return true;
            }

            return false;
        }

        public bool IsReferenceProject()
        {
            //During opening a new project some checks are triggered. This checks can depend on the valid project
            //if the current scope is not defined, there is no project and the if statements above would be interpreted as true.
            //therefore this additional check.
            if (!CoreExtensionFacade.IsValidObject(CoreObject))
            {
                return false;
            }

            return ProjectStateHelper.IsFromReferenceProject(CoreObject);
        }

        public bool IsOnlineProject()
        {
            if (IecplFacade.IsScopeProject(CoreObject))
            {
                if (IsReferenceProject())
                {
                    return false;
                }

                // This is the same test as in IsOfflineProject with the opposite result, so for a
                // project scope outside a reference project exactly one of the two methods returns
                // true.
                if (IecplFacade.IsScopeNotOffline(CoreObject))
                {
                    return true;
                }
            }

            return false;
        }

        public IPropertyAdapter GetPropertyAdapterForVersionProperty()
        {
            var coreObject = GetVersionObjectOfInstance();
            
            // The null-conditional index gives null when no container is found for the linked
            // version object.
            return GetPropertyContainer(coreObject)?[VersionPropertyAdapter];
        }

        public IPropertyAdapter GetPropertyAdapterForBlockName()
        {
            var propertyContainer = GetPropertyContainer(CoreObject);

            // If the core object has no property container, null is returned instead of an
            // adapter.
            return propertyContainer == null ? null : propertyContainer[NamePropertyAdapter];
        }

        public IPropertyAdapter GetPropertyAdapterForPLCName()
        {
            if (IsOfflineProject())
            {
                // The PLC name is read from the target of the core object, not from the core
                // object itself.
                var coreObject = CoreObject.GetTarget();
                var propertyContainer = GetPropertyContainer(coreObject);
                return propertyContainer[NamePropertyAdapter];
            }

            // Online, reference-project and non-project scopes give no PLC-name adapter.
            return null;
        }

        private ICoreObject GetVersionObjectOfInstance()
        {
            // The version object is the linked object selected with CodeBlockData.IsInstanceOf.
            var versionObject = CoreObject.GetLinkedObject(CodeBlockData.IsInstanceOf);

            return versionObject;
        }
        #endregion

        #region private

        #endregion
    }
}
