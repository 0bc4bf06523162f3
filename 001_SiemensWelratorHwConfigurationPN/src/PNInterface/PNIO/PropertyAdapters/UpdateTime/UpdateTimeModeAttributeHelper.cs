/*
 * Reads and writes a byte-valued update time mode on a connector under an attribute name given at
 * construction, so one class serves several attribute names. Reading throws ConfigException when
 * access does not succeed; writing stores the value as persistent expando data.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    public class UpdateTimeModeAttributeHelper : IUpdateTimeModeAttributeHelper
    {
        private readonly string m_AttributeName;

        public UpdateTimeModeAttributeHelper( string attribute )
        {
            if (string.IsNullOrEmpty( attribute ))
            {
                throw new ArgumentNullException( "attribute" );
            }

            m_AttributeName = attribute;
        }

        public byte GetUpdateTimeMode( ICoreObject connector )
        {
            if (connector == null)
            {
                throw new ArgumentNullException( "connector" );
            }

            byte value;
            // Any result other than Success, including an absent attribute, leads to the exception
            // below.
            var getPropRes = CoreAttributeAccess.GetAttribute( connector, m_AttributeName, null, out value );
            if (getPropRes != CoreAttributeAccess.AccessCode.Success)
            {
                throw new ConfigException( "Given connector does not contain UpdateTimeMode attribute." );
            }

            return value;
        }

        public void SetUpdateTimeMode( ICoreObject connector, byte value )
        {
            if (connector == null)
            {
                throw new ArgumentNullException( "connector" );
            }
            // The access code that SetAttribute returns is not checked.
            CoreAttributeAccess.SetAttribute( connector, m_AttributeName, typeof( IPersistentExpandoData ).FullName, value );
        }
    }
}
