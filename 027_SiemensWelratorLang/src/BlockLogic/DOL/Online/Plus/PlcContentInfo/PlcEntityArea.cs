/*
 * Keeps the six controller areas named by the attribute constants as property containers on a PLC
 * entity and moves them to and from XML. The constructor seeds every area with zero RIDs, minimum
 * timestamps and zero remanence. CreateInstance then fills in values from the project's tag
 * service and device description and drops areas the device lacks. WriteDestinationData emits one
 * child element per area carrying only non-default attributes, and ReadDestinationData rebuilds
 * the areas from such an element, so the two form a round trip through an element named
 * ControllerAreas.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    internal class PlcEntityArea: VelvoTroEntityProvider<XElement>, VelvoTroEntityProvider
    {
        #region Constants

        /// <summary>
        /// Name this provider answers to; both WriteDestinationData and ReadDestinationData reject
        /// any element with a different name.
        /// </summary>
        private const string ControllerAreaId = "ControllerAreas";
        private const string RidAttribute = "Rid";
        public const string IAreaAttribute = "IArea";
        public const string QAreaAttribute = "QArea";
        public const string MAreaAttribute = "MArea";
        public const string CAreaAttribute = "S7Counter";
        public const string TAreaAttribute = "S7Timer";
        public const string ConstantsAttribute = "ConstantsGlobal";
        public const string LastModifiedAttribute = "LastModified";
        private const string RemanenceAttribute = "Remanence";
        private const string LastUserModifiedAttribute = "LUM";

        #endregion

        #region Properties

        /// <summary>
        /// The entity whose properties this instance fills and serializes; WriteDestinationData
        /// reads from it, not from its plcEntity argument.
        /// </summary>
        private VelvoTroEntityInfo PlcEntity { get;  set; }

        #endregion

        #region Constructor

        public PlcEntityArea(VelvoTroEntityInfo plcEntity)
        {
            PlcEntity = plcEntity;

            PlcEntity.AddProperty(new PlcEntityProperty<EntityInstanceId>(RidAttribute) { Value = new EntityInstanceRid(0) });

            string[] areas = {IAreaAttribute, QAreaAttribute, MAreaAttribute, TAreaAttribute, CAreaAttribute, ConstantsAttribute};

            // Every area gets the same four properties set to 0 or DateTime.MinValue, values the
            // serializers treat as defaults, so an area left untouched writes out with no Rid or
            // Remanence attribute.
            foreach (var areaName in areas)
            {
                PlcEntityProperty<PlcPropertyContainer> area = new PlcEntityProperty<PlcPropertyContainer>(areaName);
                PlcPropertyContainer propertyContainer = new PlcPropertyContainer();
                propertyContainer.AddProperty(new PlcEntityProperty<EntityInstanceId>(RidAttribute) { Value = new EntityInstanceRid(0)});
                propertyContainer.AddProperty(new PlcEntityProperty<DateTime>(LastModifiedAttribute) { Value = DateTime.MinValue });
                propertyContainer.AddProperty(new PlcEntityProperty<DateTime>(LastUserModifiedAttribute) { Value = DateTime.MinValue });
                propertyContainer.AddProperty(new PlcEntityProperty<int>(RemanenceAttribute) { Value = 0 });
                area.Value = propertyContainer;

                PlcEntity.AddProperty(area);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds an area entity for a project target, or returns null when the target has no tag
        /// service; a null target throws.
        /// </summary>
        public static VelvoTroEntityProvider CreateInstance(VelvoTroEntityInfo plcEntity, ICoreObject target)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            // The tag service is loaded by name; without it no area times or sizes can be read, so
            // the caller gets null instead of an entity.
            ITagService tagAccess = target.TryLoadDlc<ITagService>("Siemens.Automation.DomainServices.TagService");
            if (tagAccess == null)
                return null;

            ITargetInfoContainer targetInfo = target.GetTargetInfo();

            IMDDService mmdService = targetInfo.MDD;

            plcEntity.AddProperty(new PlcEntityProperty<EntityInstanceId>(RidAttribute){Value = new EntityInstanceRid(0)});
            var entity = new PlcEntityArea(plcEntity);

            var propertyContainer = entity.PlcEntity.GetPropertyValue<PlcPropertyContainer>(IAreaAttribute);
            propertyContainer.SetPropertyValue<EntityInstanceId>(RidAttribute, (EntityInstanceRid)80u);
            propertyContainer.SetPropertyValue(LastModifiedAttribute, tagAccess.GetLoadRelevantModifiedTime(target, SimaticAddressRange.IArea));

            propertyContainer = entity.PlcEntity.GetPropertyValue<PlcPropertyContainer>(QAreaAttribute);
            propertyContainer.SetPropertyValue<EntityInstanceId>(RidAttribute, (EntityInstanceRid)81u);
            propertyContainer.SetPropertyValue(LastModifiedAttribute, tagAccess.GetLoadRelevantModifiedTime(target, SimaticAddressRange.QArea));

            propertyContainer = entity.PlcEntity.GetPropertyValue<PlcPropertyContainer>(MAreaAttribute);
            propertyContainer.SetPropertyValue<EntityInstanceId>(RidAttribute, (EntityInstanceRid)82u);
            propertyContainer.SetPropertyValue(RemanenceAttribute, tagAccess.GetRetainMemorySize(target, SimaticAddressRange.MArea));
            propertyContainer.SetPropertyValue(LastModifiedAttribute, tagAccess.GetLoadRelevantModifiedTime(target, SimaticAddressRange.MArea));

            // The timer area stays only when the device's edit attributes are the Plus kind and
            // report MaxT above zero; otherwise it is removed and will not be written out. The
            // counter block below follows the same rule with MaxC.
            if (mmdService.EditAttributes is IMDDPlusServiceEdit && ((IMDDPlusServiceEdit)mmdService.EditAttributes).MaxT > 0)
            {
                propertyContainer = entity.PlcEntity.GetPropertyValue<PlcPropertyContainer>(TAreaAttribute);
                propertyContainer.SetPropertyValue<EntityInstanceId>(RidAttribute, (EntityInstanceRid)84u);
                propertyContainer.SetPropertyValue(RemanenceAttribute, tagAccess.GetRetainMemorySize(target, SimaticAddressRange.TArea));
                propertyContainer.SetPropertyValue(LastModifiedAttribute, tagAccess.GetLoadRelevantModifiedTime(target, SimaticAddressRange.TArea));
            }
            else
            {
                entity.PlcEntity.RemoveProperty(entity.PlcEntity.GetProperty<PlcPropertyContainer>(TAreaAttribute));
            }

            if (mmdService.EditAttributes is IMDDPlusServiceEdit && ((IMDDPlusServiceEdit)mmdService.EditAttributes).MaxC > 0)
            {
                propertyContainer = entity.PlcEntity.GetPropertyValue<PlcPropertyContainer>(CAreaAttribute);
                propertyContainer.SetPropertyValue<EntityInstanceId>(RidAttribute, (EntityInstanceRid)83u);
                propertyContainer.SetPropertyValue(RemanenceAttribute, tagAccess.GetRetainMemorySize(target, SimaticAddressRange.CArea));
                propertyContainer.SetPropertyValue(LastModifiedAttribute, tagAccess.GetLoadRelevantModifiedTime(target, SimaticAddressRange.CArea));
            }
            else
            {
                entity.PlcEntity.RemoveProperty(entity.PlcEntity.GetProperty<PlcPropertyContainer>(CAreaAttribute));
            }

            // The constants area needs Plus download attributes with ConstantObjects set; its RID
            // comes from the feature-set RID service instead of a fixed number, and it gets no
            // remanence.
            if (mmdService.DownloadAttributes is IMDDPlusServiceDownload && ((IMDDPlusServiceDownload)mmdService.DownloadAttributes).ConstantObjects)
            {
                propertyContainer = entity.PlcEntity.GetPropertyValue<PlcPropertyContainer>(ConstantsAttribute); 
                propertyContainer.SetPropertyValue<EntityInstanceId>(RidAttribute, ((OnlineID)new RidServiceFactory().GetRidService(targetInfo.FeatureSetProvider).GetEsInfoRid(EsSourceInfoShape.Default)).ToEntityInstanceId());
                propertyContainer.SetPropertyValue(LastModifiedAttribute, tagAccess.GetLoadRelevantModifiedTimeForConstants(target));
            }
            else
            {
                entity.PlcEntity.RemoveProperty(entity.PlcEntity.GetProperty<PlcPropertyContainer>(ConstantsAttribute));
            }

            return entity;

        }
        #endregion

        #region VelvoTroEntityProvider Members

        public string ProviderId
        {
            get { return ControllerAreaId; }
        }

        /// <summary>
        /// Appends one child per area currently on PlcEntity, so areas removed in CreateInstance
        /// produce no element; returns false without writing when the element has a different name.
        /// </summary>
        public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (plcEntity == null)
                throw new ArgumentNullException("plcEntity");
            if (destinationData == null)
                throw new ArgumentNullException("destinationData");
            if (destinationData.Name.ToString() != ProviderId)
                return false;

            foreach (var area in PlcEntity.GetProperties<PlcPropertyContainer>())
            {
                // The serializers return null for default values and XElement.Add ignores null
                // content, so each attribute appears only when it carries a non-default value.
                destinationData.Add(new XElement(area.Name,
                    SerializeProperty<EntityInstanceId>(area.Value, RidAttribute, new EntityInstanceRid(0)),
                    SerializeDateTimeProperty(area.Value, LastModifiedAttribute),
                    SerializeDateTimeProperty(area.Value, LastUserModifiedAttribute),
                    SerializeProperty(area.Value, RemanenceAttribute, 0)));
            }

            return true;
        }

        /// <summary>
        /// Replaces all six areas with those found as children of the element; returns false when
        /// the element has a different name, leaving the areas unchanged.
        /// </summary>
        public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
        {
            if (plcEntity == null)
                throw new ArgumentNullException("plcEntity");
            if (destinationData == null)
                throw new ArgumentNullException("destinationData");
            if (destinationData.Name.ToString() != ProviderId)
                return false;

            var areaNames = new List<string> {IAreaAttribute, QAreaAttribute, MAreaAttribute, TAreaAttribute, CAreaAttribute, ConstantsAttribute};

            foreach (var areaName in areaNames)
            {
                // Clearing every area first means an area absent from the XML stays absent rather
                // than keeping a constructor default.
                PlcEntity.RemoveProperty(PlcEntity.GetProperty<PlcPropertyContainer>(areaName));
            }

            foreach (var xElement in destinationData.Elements())
            {
                string name = xElement.Name.ToString();
                // Children with any other name are skipped.
                if (areaNames.Contains(name))
                {
                    PlcEntityProperty<PlcPropertyContainer> area = new PlcEntityProperty<PlcPropertyContainer>(name);
                    PlcPropertyContainer propertyContainer = new PlcPropertyContainer();
                    propertyContainer.AddProperty(new PlcEntityProperty<EntityInstanceId>(RidAttribute));
                    // A missing attribute casts to a null uint?, so it reads back as RID 0; the
                    // lines below likewise give default(DateTime) and 0, the same values
                    // WriteDestinationData omits.
                    propertyContainer.SetPropertyValue<EntityInstanceId>(RidAttribute, (EntityInstanceRid)((uint?)xElement.Attribute(RidAttribute)).GetValueOrDefault());
                    propertyContainer.AddProperty(new PlcEntityProperty<DateTime>(LastModifiedAttribute));
                    propertyContainer.SetPropertyValue(LastModifiedAttribute, ((DateTime?)xElement.Attribute(LastModifiedAttribute)).GetValueOrDefault());
                    propertyContainer.AddProperty(new PlcEntityProperty<DateTime>(LastUserModifiedAttribute));
                    propertyContainer.SetPropertyValue(LastUserModifiedAttribute, ((DateTime?)xElement.Attribute(LastUserModifiedAttribute)).GetValueOrDefault());
                    propertyContainer.AddProperty(new PlcEntityProperty<int>(RemanenceAttribute));
                    propertyContainer.SetPropertyValue(RemanenceAttribute, ((int?)xElement.Attribute(RemanenceAttribute)).GetValueOrDefault());
                    area.Value = propertyContainer;

                    PlcEntity.AddProperty(area);    
                }
            }

            return true;
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Returns an attribute for the property, or null when its value equals defaultValue so the
        /// caller leaves it out; for example, Remanence 0 with default 0 yields null.
        /// </summary>
        private XAttribute SerializeProperty<T>(VelvoTroPropertyContainer plcEntity, string propertyId, T defaultValue)
        {
            T value = plcEntity.GetPropertyValue<T>(propertyId);
            if (defaultValue == null)
                defaultValue = default(T);

            if (value.Equals(defaultValue))
                return null;

            return new XAttribute(propertyId, value);
        }

        /// <summary>
        /// Works like SerializeProperty for DateTime, but uses IsDefault instead of an explicit
        /// default to decide when the value is left out.
        /// </summary>
        private XAttribute SerializeDateTimeProperty(VelvoTroPropertyContainer plcEntity, string propertyId)
        {
            DateTime value = plcEntity.GetPropertyValue<DateTime>(propertyId);
            if (value.IsDefault())
                return null;

            return new XAttribute(propertyId, value);
        }

        #endregion

    }
}
