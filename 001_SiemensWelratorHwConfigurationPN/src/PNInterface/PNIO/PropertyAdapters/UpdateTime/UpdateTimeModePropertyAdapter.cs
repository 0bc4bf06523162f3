/*
 * Exposes a connector's update time mode as a byte-typed property whose getter and setter delegate
 * to IUpdateTimeModeAttributeHelper. The description provider is built once at construction from
 * the connector parent's config object. It produces an undo text made of the update time heading,
 * the PROFINET interface heading and the parent's name. The setter ignores values that are not a
 * PnUpdateTimeMode or a byte that defines one.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal class UpdateTimeModePropertyAdapter : EnableSharedThinPropertyAdapter
    {
        private readonly IUpdateTimeModeAttributeHelper m_AttributeHelper;
        private const string s_ResourceString = "Heading_UpdateTime";

        public UpdateTimeModePropertyAdapter( object owner, ICoreObject connector, IUpdateTimeModeAttributeHelper attributeHelper )
            : base( owner, connector )
        {
            // The base constructor has already received the connector; this check guards the
            // GetParent call below.
            if (connector == null)
            {
                throw new ArgumentNullException( "connector" );
            }

            m_AttributeHelper = attributeHelper ?? throw new ArgumentNullException( "attributeHelper" );
            PropertyType = typeof( byte );
            TypeConverter = TypeDescriptor.GetConverter( PropertyType );
            GetHandler = GetHandlerUpdateTimeMode;
            SetHandler = SetHandlerUpdateTimeMode;
            // The parent config object is captured here, and its name is read each time a
            // description is requested.
            DescriptionProvider = CreateDescriptionProviderCallback( connector.GetParent().GetConfigObject() );
        }

        private DescriptionProviderCallback CreateDescriptionProviderCallback( IConfigBase configObject )
        {
            // The lambda ignores the property adapter and the command; only the captured config
            // object shapes the text.
            return (Siemens.Automation.Basics.DataBinding.IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText) =>
            {
                DescriptionProviderTemplate( configObject, out simpleDescription, out detailedDescription, out tooltipText );
            };
        }

        private static void DescriptionProviderTemplate( IConfigBase configObject, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText )
        {
            simpleDescription = new MultiLanguageString
                                    ("Undo_Modify",
                                     typeof( PNFunctions ),
                                     Utility.GetResourceString( s_ResourceString ),
                                     new MultiLanguageString( "Heading_ProfinetInterface", typeof( PNFunctions ) ),
                                     configObject.GetName());
            // The detailed description and the tooltip are fixed literals and are not localized
            // here.
            detailedDescription = "ReturnDetailedDescription";
            tooltipText = "ReturnTooltipText";
        }

        private object GetHandlerUpdateTimeMode( PropertyAdapterBase info )
        {
            return m_AttributeHelper.GetUpdateTimeMode( CoreObject );
        }

        private void SetHandlerUpdateTimeMode( PropertyAdapterBase info, object value )
        {
            // A byte is accepted only if it is a defined PnUpdateTimeMode; an enum value is
            // accepted without that check. Other types such as int are ignored silently.
            if ((value is byte && Enum.IsDefined( typeof( PnUpdateTimeMode ), (int)(byte)value )) ||
                value is PnUpdateTimeMode)
            {
                m_AttributeHelper.SetUpdateTimeMode( CoreObject, Convert.ToByte( value ) );
            }
        }
    }
}
