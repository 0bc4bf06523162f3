/*
 * Exposes, as a string property named "AssignedProDiagFB", the name of the supervision function
 * block assigned to a data block, readable and writable through both the property-adapter and the
 * data-exchange attribute interfaces. The getter and setter resolve the owner to an IDataBlock and
 * work through a lazily loaded ISupervisionManager DLC. Below ProjectVersionConstants.V15_00 the
 * getter reads the FB of the first instance supervision; otherwise it asks the manager for the
 * assigned FB core object. The setter looks the name up as an FB in the PLC, validates it when
 * Openness mode is active, may create instance supervisions, and then assigns it.
 * IsDynamicAttribute decides whether the attribute applies to the owner, and GetService hands out
 * the adapter itself or a UI facade factory loaded on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Openness.ProDiag;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// One object implements both the adapter and the attribute interfaces, so the generic
    /// GetService&lt;T&gt; can satisfy any of them by returning itself.
    /// </summary>
    internal sealed class PropertyAdapterAssignedProDiagFBForOpns : IPropertyAdapter, IServiceProvider, IDynamicAttribute,
        IAttributeSimple, IAttributePropertyAdapter, IAttribute, IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes,
        IAttributeServiceProvider, IAttributeDataExchangeService, IAttributeService, IDataExchangeTypeConverter
    {
        private readonly ICoreObject m_PropertyOwner;
        private readonly string m_PropertyName;
        private readonly string m_AccessPrefix;
        
        /// <summary>
        /// Filled on first access to SupervisionManager and reused afterwards.
        /// </summary>
        private ISupervisionManager m_SupervisionManager;
        /// <summary>
        /// Set only through SetTypeConverter and returned only by
        /// IDataExchangeTypeConverter.TypeConverter. The IPropertyAdapter TypeConverter is built
        /// separately from PropertyType.
        /// </summary>
        private TypeConverter m_TypeConverter;
        private ICustomFacadeFactory m_CustomFacadeFactory;

        public PropertyAdapterAssignedProDiagFBForOpns(ICoreObject propertyOwner)
        {
            // A null owner is rejected here because nearly every member dereferences
            // m_PropertyOwner without further checks.
            m_PropertyOwner = propertyOwner ?? throw new ArgumentNullException("propertyOwner");
            m_PropertyName = "AssignedProDiagFB";
            m_AccessPrefix = "PlcLanguages.BlockLogic.Block";
        }

        #region IPropertyAdapter Members

        public bool Browsable => true;

        /// <summary>
        /// Evaluated on every call against the owner's PLC feature set, and ReadOnly depends on it,
        /// so read-only state follows the target's current capabilities.
        /// </summary>
        public bool Enable => m_PropertyOwner.GetIECPLObject().PLC.GetFeatureSet<IProDiagFeatureSet>().IsProDiagAvailableOnTarget();

        public string PropertyName => m_PropertyName;

        public object PropertyOwner => m_PropertyOwner;

        public Type PropertyType => typeof(string);

        /// <summary>
        /// Changes the value of the property without adding a corresponding command to the undo stack.
        /// </summary>
        /// <param name="value"> The new value.</param>
        public void SetValueWithoutCommand(object value)
        {
            // Goes straight through the property setter, so all its validation, exceptions and
            // supervision side effects apply here too.
            PropertyValue = value;
        }

        public object PropertyValue
        {
            get
            {
                // Owners that are not data blocks have no assigned FB, so the getter yields null
                // for them.
                var dataBlock = m_PropertyOwner.GetIECPLObject() as IDataBlock;
                if (dataBlock == null)
                {
                    return null;
                }

                var currentVersion = EngineeringVersion.GetCurrentVersion();
                // A null current version skips this branch and uses the newer lookup path below.
                if (currentVersion is not null && currentVersion.CompareTo(ProjectVersionConstants.V15_00) < 0)
                {
                    var opnsSupervisionHandling = new OpnsSupervisionHandling(m_PropertyOwner);
                    if (!opnsSupervisionHandling.HasInstanceSupervisions(dataBlock))
                    {
                        return null;
                    }

                    var instanceSupervisions = SupervisionManager.GetAllBlockInstSupervisionsOfDataBlock(dataBlock);
                    // Only the first instance supervision is consulted; an empty result gives
                    // null, which returns null below.
                    var firstInstance = instanceSupervisions.FirstOrDefault();

                    var supervisionFb = firstInstance?.AssignedSupervisionFB;
                    if (supervisionFb == null)
                    {
                        return null;
                    }

                    // Quotes are stripped from the display string, so a display string of
                    // "\"FB_Diag\"" is returned as FB_Diag.
                    return supervisionFb.DisplayString.Replace("\"", "");
                }

                var supervisionFunctionBlock = SupervisionManager.GetAssignedSupervisionFbCoreObject(dataBlock);
                if (supervisionFunctionBlock == null)
                {
                    return null;
                }

                // The newer path returns the core object's Name attribute as it is, with no quote
                // handling.
                return supervisionFunctionBlock.GetCoreAttributes().Name;
            }
            set
            {
                var dataBlock = m_PropertyOwner.GetIECPLObject() as IDataBlock;
                if (dataBlock == null)
                {
                    return;
                }

                // A null value becomes an empty string, which reaches the manager as a null FB
                // below; a non-string value fails this cast with InvalidCastException.
                string functionBlockName = (string)value ?? string.Empty;

                OpnsStaticHelper.CheckForName(functionBlockName, "AssignedProDiagFB");

                // Only FB-class blocks are searched; a missing name, or a result that is not an
                // ICodeBlock, leaves this null.
                var searchedProDiagFunctionBlock = dataBlock.PLC.Lookup.FindBlockByName(null, functionBlockName,
                    BlockClass.FB) as ICodeBlock;

                // Validation happens only in Openness mode; otherwise any name, even an unknown
                // one, goes on to the assignment with a null block.
                if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
                {
                    // A found block must pass the name and language checks. A non-empty name with
                    // no matching FB throws. An empty name passes and leads to a null assignment.
                    if (PropertyOwner != null && searchedProDiagFunctionBlock != null)
                    {
                        CheckValidAssignProDiagFB(dataBlock, searchedProDiagFunctionBlock);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(functionBlockName) && searchedProDiagFunctionBlock == null)
                        {
                            throw new UserException("FeedbackOpenness", "Opns_BlockNameError",
                                functionBlockName, "the current block doesn't exist in the given project");
                        }
                    }
                }

                // When the recreation toggle is off, the data block's instance supervisions are
                // created before the FB is assigned to it.
                if (!FeatureProDiag.IsInstSupervisionRecreationEnabled())
                {
                    SupervisionManager.CreateAllInstSupervisionsOfDataBlock(dataBlock);
                }

                // An unresolved or empty name passes null as the FB core object.
                SupervisionManager.SetSupervisionFbOfInstance(searchedProDiagFunctionBlock?.CoreObject, dataBlock);
            }
        }

        /// <summary>
        /// True when the owner is read-only or the feature is unavailable on the target.
        /// </summary>
        public bool ReadOnly => m_PropertyOwner.IsReadOnly || !Enable;

        /// <summary>
        /// A fresh converter for string is obtained on each access.
        /// </summary>
        public TypeConverter TypeConverter => TypeDescriptor.GetConverter(PropertyType);

        public object TypeEditor => null;

        /// <summary>
        /// Both accessors discard the handler, so subscribers are never stored and this adapter
        /// raises no change notifications.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        #endregion

        #region IServiceProvider

        /// <summary>
        /// Returns the adapter for IPropertyAdapter and the lazily loaded facade factory for
        /// ICustomFacadeFactory. Any other type gets null, and so does the factory when its DLC did
        /// not load.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            if (serviceType == typeof(ICustomFacadeFactory))
            {
                return FacadeFactory;
            }

            return null;
        }

        #endregion

        #region ISupervisionProperty optional service

        /// <summary>
        /// Only necessary for the access on properties with DynamicAttributes.
        /// </summary>
        public string DynamicAttributeNameWithPrefix => m_AccessPrefix + '.' + m_PropertyName;

        /// <summary>
        /// Returns false when the feature is missing on the target, and also outside Openness mode.
        /// In Openness mode it is true only for DB owners, and below V15_00 only if that DB already
        /// has instance supervisions.
        /// </summary>
        public bool IsDynamicAttribute(string attributeName)
        {
            if (!OpnsSupervisionHandling.IsProDiagAvailableOnTarget(m_PropertyOwner))
            {
                return false;
            }

            bool isDataBlock = false;
            if (OpnsStaticHelper.IsOpennessModeActive(WorkingContext))
            {
                var iecplObject = m_PropertyOwner.GetIECPLObject();
                isDataBlock = iecplObject.Blocktype == BlockClass.DB;

                var currentVersion = EngineeringVersion.GetCurrentVersion();
                if (isDataBlock && currentVersion.CompareTo(ProjectVersionConstants.V15_00) < 0)
                {
                    var opnsSupervisionHandling = new OpnsSupervisionHandling(m_PropertyOwner);
                    return opnsSupervisionHandling.HasInstanceSupervisions((IDataBlock)iecplObject);
                }
            }

            return isDataBlock;
        }

        /// <summary>
        /// Stores the converter handed out through IDataExchangeTypeConverter.
        /// </summary>
        public void SetTypeConverter(TypeConverter typeConverter)
        {
            m_TypeConverter = typeConverter;
        }

        #endregion

        #region Attribute access

        /// <summary>
        /// Evaluates to "PlcLanguages.BlockLogic.Block.AssignedProDiagFB", combining the prefix and
        /// property name set in the constructor.
        /// </summary>
        public string PropertyAdapterName => DynamicAttributeNameWithPrefix;
        public string Name => "AssignedProDiagFB";
        public bool Protected => false;

        /// <summary>
        /// Reading, writing and creating all use the same published data-exchange provider.
        /// </summary>
        public IPublicationProvider ReadPublicationProvider => PublicationProvider.PublishedDataExchange;

        public IPublicationProvider WritePublicationProvider => PublicationProvider.PublishedDataExchange;

        public IPublicationProvider CreatePublicationProvider => PublicationProvider.PublishedDataExchange;

        public IEnumerable<Type> SimpleTypes => new[] { PropertyType };

        /// <summary>
        /// Succeeds for any interface this class implements, such as IAttributeReadAccess. Any
        /// other T throws NotSupportedException naming the requested type.
        /// </summary>
        T IAttributeServiceProvider.GetService<T>()
        {
            if (this is not T service)
            {
                throw new NotSupportedException(string.Format("Service '{0}' not supported.", typeof(T)));
            }

            return service;
        }

        /// <summary>
        /// Data exchange may both read and write the attribute, matching the public getter and
        /// setter of PropertyValue.
        /// </summary>
        DataExchangeAttributeAccess IAttributeDataExchangeService.Access
            => DataExchangeAttributeAccess.ReadWrite;

        TypeConverter IDataExchangeTypeConverter.TypeConverter => m_TypeConverter;

        #endregion

        /// <summary>
        /// Loads the manager DLC on first use and caches it. A failed load throws
        /// BlockLogicException, so every getter or setter path that needs the manager fails the
        /// same way.
        /// </summary>
        private ISupervisionManager SupervisionManager
        {
            get
            {
                if (m_SupervisionManager == null)
                {
                    m_SupervisionManager = WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionManager") as ISupervisionManager;
                    if (m_SupervisionManager == null)
                    {
                        throw new BlockLogicException("SupervisionManager DLC could not be loaded.");
                    }
                }

                return m_SupervisionManager;
            }
        }
        
        /// <summary>
        /// Unlike SupervisionManager, a failed load does not throw. It returns null and is retried
        /// on the next access because the cache stays null.
        /// </summary>
        private ICustomFacadeFactory FacadeFactory
        {
            get
            {
                if (m_CustomFacadeFactory == null)
                {
                    m_CustomFacadeFactory =
                        WorkingContext.DlcManager.Load(
                                "Siemens.Simatic.Lang.ProDiagSv.UI.AssignedProDiagFbExtension.AssignedProDiagFbControlFacadeFactory")
                            as ICustomFacadeFactory;
                }

                return m_CustomFacadeFactory;
            }
        }

        /// <summary>
        /// Fetched from the owner on every access rather than cached.
        /// </summary>
        private IWorkingContext WorkingContext => m_PropertyOwner.GetWorkingContext();

        /// <summary>
        /// Both names must pass the Openness name check before the FB's language is compared. Any
        /// language other than ProDiag throws a UserException carrying the attribute name and the
        /// actual language.
        /// </summary>
        private void CheckValidAssignProDiagFB(IDataBlock datablock, ICodeBlock functionBlock)
        {
            OpnsStaticHelper.CheckForName(functionBlock.Name, Name);
            OpnsStaticHelper.CheckForName(datablock.Name, Name);

            const ProgrammingLanguage allowedProgrammingLanguage = ProgrammingLanguage.ProDiag;
            var progLanguage = functionBlock.Language;
            if (allowedProgrammingLanguage != progLanguage)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_LanguageSpecificNotSupportedTagOrAttribute",
                    Name, progLanguage.ToString());
            }
        }
    }
}
