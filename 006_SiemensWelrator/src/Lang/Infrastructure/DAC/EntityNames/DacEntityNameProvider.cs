/*
 * Wraps one core object and two facades behind an abstract name-provider base. The constructor
 * rejects nulls, and the helpers then read the object's parent, its library type state and, for
 * units, a name property adapter taken from a base unit. GetPropertyContainer is the shared step
 * that turns any core object into a read-only property container, and
 * GetPropertyAdapterForUnitName uses it with the NamePropertyAdapter key. TypeInWorkExtension is
 * built on first read and cached.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Automation.Basics.General;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Infrastructure.DAC.EntityNames
{
    internal abstract class DacEntityNameProvider : IDacEntityNameProvider
    {
        /// <summary>
        /// Key passed to the property container indexer to fetch the name adapter in
        /// GetPropertyAdapterForUnitName.
        /// </summary>
        protected const string NamePropertyAdapter = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
        protected const string VersionPropertyAdapter = "Siemens.Automation.CommonServices.Library.AdapterExtender.Edit";

        protected ICoreObject CoreObject { get; }

        protected IIecplFacade IecplFacade { get; }

        protected ICoreExtensionFacade CoreExtensionFacade { get; }

        private MultiLanguageString m_TypeInWorkExtension;

        /// <summary>
        /// Lazily created: the first get builds the string, and every later get returns that same
        /// cached instance.
        /// </summary>
        public MultiLanguageString TypeInWorkExtension
        {
            get
            {
                if (m_TypeInWorkExtension == null)
                {
                    m_TypeInWorkExtension = CreateTypeInWorkExtension();
                }

                return m_TypeInWorkExtension;
            }
        }

        /// <summary>
        /// Each argument is checked before it is stored, so the three properties are non-null for
        /// the whole life of the object and the members below use them without checks.
        /// </summary>
        protected DacEntityNameProvider(ICoreObject coreObject, IIecplFacade iecplFacade, ICoreExtensionFacade coreExtensionFacade)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            CoreObject = coreObject;
            if (iecplFacade == null)
            {
                throw new ArgumentNullException("iecplFacade");
            }
            IecplFacade = iecplFacade;
            if (coreExtensionFacade == null)
            {
                throw new ArgumentNullException(nameof(coreExtensionFacade));
            }
            CoreExtensionFacade = coreExtensionFacade;
        }

        
        /// <summary>
        /// Returns null when the object is null, is not an IServiceProvider, or provides no
        /// IPropertyContainer; otherwise the container is wrapped in a ReadOnlyPropertyContainer
        /// before it is handed out.
        /// </summary>
        protected IPropertyContainer GetPropertyContainer(ICoreObject coreObject)
        {
            if (coreObject != null)
            {
                var serviceObject = coreObject as IServiceProvider;
                if (serviceObject != null)
                {
                    var pc = serviceObject.GetService<IPropertyContainer>();
                    if (pc != null)
                    {
                        return new ReadOnlyPropertyContainer(pc);
                    }
                }
            }
            return null;
        }

        public IIECPLObject GetParent()
        {
            return IecplFacade.GetIECPLObject(CoreObject.GetParent());
        }

        public bool IsTypeAndTypeIsInWork()
        {
            var block = IecplFacade.GetIECPLObject(CoreObject);
            return block.LibraryTypeState == CoreLibObjectState.InWork;
        }

        //unit name property from source project, but only if immediate src project is different from base project
        public IPropertyAdapter GetPropertyAdapterForUnitName()
            {
            // Every path that fails one of the checks ends in null: the facade's IsScopeNotOffline
            // returning false, either object missing, or the two objects being equal.
            if (!IecplFacade.IsScopeNotOffline(CoreObject))
            {
                var targetCoreObject = CoreObject.GetTarget();
                var baseSrcCoreObject = CoreExtensionFacade.GetBaseUnitData(CoreObject);    // works here only for units!

            if (targetCoreObject == null || baseSrcCoreObject == null)
            {
                return null;
            }

                if (!targetCoreObject.Equals(baseSrcCoreObject))
            {
                    // The pattern match also yields null when the base object offers no container,
                    // so the indexer is only reached on a real container.
                    if (!(GetPropertyContainer(baseSrcCoreObject) is IPropertyContainer pc))
                    {
                    return null;
                }

                    return pc[NamePropertyAdapter];
                }
            }

            return null;            
        }

        private MultiLanguageString CreateTypeInWorkExtension()
        {
            return new MultiLanguageString("InTestNameExtension", "Siemens.Welrator.Lang.BlockLogic.dll", "Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeHelper");
        }
    }
}
