/*
 * Builds the PROFINET subslot record for IE/AS-i link submodules by extending the shared subslot
 * creator base. CreateSubslotDataTemplate fills in the subslot number, then the submodule ident
 * number, then the API and finally the submodule I/O data. It relies on the base class and its
 * helper for everything except the ident number and the I/O type. Ident numbers for AS-i address
 * and master submodules are computed here from attributes of the submodule and its parent; AS-i
 * slave submodules yield no subslot, and all others defer to the helper. GetIoType adds a
 * Transparent flag to the stored I/O type under conditions set by the subtype and the parent, so
 * the submodule data is built accordingly.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEASiLink
{
    #region Usings
    using System;
    using Siemens.Welrator.HwConfiguration.AdditionalModules.AS;
    using Siemens.Welrator.HwConfiguration.AdditionalModules.Core;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubmoduleDataCreators;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator;
    using Siemens.Welrator.HwConfiguration.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
    using Siemens.Welrator.HwConfiguration.Basics.Services;
    using Siemens.Automation.CommonServices.Logging;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.AS;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Services;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices.Interfaces;
    using Siemens.Automation.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IEASiLink;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Settings;
    using Siemens.Welrator.HwConfiguration.Basics.Types;
    using Siemens.Welrator.HwConfiguration.Basics.Exceptions;
    #endregion Usings


    /// <summary>
    /// Creates IoSubmodule data for IeAsiLink Submodules
    /// </summary>
    class IeAsiLinkPnDeviceSubslotDataCreator : SubslotDataCreatorBase
    {
        #region Constants

        /// <summary>
        /// Subtype prefix for which SetSubslotIdentNumber returns null, so no subslot is created
        /// for such a submodule.
        /// </summary>
        private const string s_SubTypeASiSlave = "ASi.Slave";
        #endregion Constants

        public IeAsiLinkPnDeviceSubslotDataCreator(ISubslotDataCreatorHelper subslotDataCreatorHelper)
            : base(subslotDataCreatorHelper)
        { }

        protected override ARConfigSubslotStruct CreateSubslotDataTemplate(IConfigBase submodule,  bool dummySubmodule, bool bAPDUController, IConfigObject interfaceSubmodule)
        {
            ARConfigSubslotStruct arConfigSubslot = new ARConfigSubslotStruct();
            arConfigSubslot.SubslotNumber = GetSubslotNumber(submodule, dummySubmodule);

            // A null result means the subtype starts with the slave prefix. Returning null before
            // the API and I/O data are added means the caller gets no subslot for it.
            arConfigSubslot = SetSubslotIdentNumber(submodule, arConfigSubslot);
            if (arConfigSubslot == null)
            {
                return null;
            }
            // Add Api
            arConfigSubslot.api = GetSubslotApi(submodule);

            var ioType = GetIoType(submodule);

            arConfigSubslot = AddSubmoduleDataToSubslot(ioType, arConfigSubslot, submodule, interfaceSubmodule, bAPDUController);

            return arConfigSubslot;
        }

        /// <summary>
        /// Starts from the submodule's own IoType attribute and ORs in Transparent in three cases:
        /// the core object is a packed module, a digital slave submodule has
        /// IsAsiMasterDigitalAddressHandler set, or an analog slave submodule's parent has a
        /// positive IoType. For example, an analog submodule with IoType Input whose parent has any
        /// positive IoType returns Input | Transparent.
        /// </summary>
        protected override IoType GetIoType(IConfigBase submodule)
        {
            var hasAsiMasterDigitalAddressHandlerAttributeValue = false;
            var ioTypeOfSlaveModule = 0;

            if (Subtype.Get(submodule).SystemASiSlaveDigital)
            {
                hasAsiMasterDigitalAddressHandlerAttributeValue = submodule.AttributeAccess.GetAnyAttribute<bool>("IsAsiMasterDigitalAddressHandler", new AttributeAccessCode(), false);
            }
            if (Subtype.Get(submodule).SystemASiSlaveAnalog)
            {
                // The parent is cast directly to IConfigObject, so any other parent type makes
                // this cast throw.
                var parent = submodule.LinkAccess.ParentObject;
                ioTypeOfSlaveModule = ((IConfigObject)parent).AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);
            }

            var attributeAccessCode = new AttributeAccessCode();
            var result = (IoType)submodule.AttributeAccess.GetAnyAttribute<int>("IoType", attributeAccessCode, 0);
            if (AddressUtility.IsPackedModule(submodule.ConfigObject.CoreObject) || hasAsiMasterDigitalAddressHandlerAttributeValue || ioTypeOfSlaveModule > 0)
            {
                result |= IoType.Transparent;
            }

            return result;
        }

        /// <summary>
        /// The checks run in order. A subtype starting with ASi.Address, or an IE/AS-i master, gets
        /// a computed number; a remaining subtype starting with the slave prefix gets null;
        /// everything else takes the helper's number. A missing Subtype reads as empty and falls
        /// through to the helper.
        /// </summary>
        private ARConfigSubslotStruct SetSubslotIdentNumber(IConfigBase submodule, ARConfigSubslotStruct subslot)
        {
            if (submodule.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), "").StartsWith("ASi.Address") || Subtype.Get(submodule).SystemASiIeAsiMaster)
            {
                subslot.SubmoduleIdentNr = CalculatePnSubmoduleIdentNumber(submodule);
            }
            else if (submodule.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), "").StartsWith(s_SubTypeASiSlave))
            {
                return null;
            }
            else
            {
                subslot.SubmoduleIdentNr = SubslotDataCreatorHelper.GetPnSubmoduleIdentNumber(submodule);
            }
            return subslot;
        }

        /// <summary>
        /// All attributes, including the parent's IoType, are read before the subtype is checked,
        /// so the parent must be an IConfigObject even for master submodules. The master test wins
        /// over the slave tests. A digital slave needs a positive IoType of its own, and an analog
        /// or transparent slave needs a positive IoType on itself or its parent; anything else
        /// returns 0.
        /// </summary>
        private uint CalculatePnSubmoduleIdentNumber(IConfigBase submodule)
        {
            var submoduleIdentNumber = 0u;
            uint outAddressRange = (uint)submodule.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", new AttributeAccessCode(), 0);
            uint inAddressRange = (uint)submodule.AttributeAccess.GetAnyAttribute<int>("InAddressRange", new AttributeAccessCode(), 0);
            int ioType = submodule.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);
            int ioTypeOfSlaveModule = ((IConfigObject)submodule.LinkAccess.ParentObject).AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);

            if (Subtype.Get(submodule).SystemASiIeAsiMaster)
            {
                return GetAsiMasterIndentNumber((IConfigObject)submodule);
            }
            else if (Subtype.Get(submodule).SystemASiSlaveDigital && ioType > 0)
            {

                return GetAsiSlaveDigitalIdentNumber(submoduleIdentNumber, ioType, ioTypeOfSlaveModule);
            }
            else if ((Subtype.Get(submodule).SystemASiSlaveAnalog || Subtype.Get(submodule).SystemASiSlaveTransparent) && (ioType > 0 || ioTypeOfSlaveModule > 0))
            {
                return GetAsiSlaveAnalogOrTransparentIndentNumber((IConfigObject)submodule, submoduleIdentNumber, outAddressRange, inAddressRange, ioType, ioTypeOfSlaveModule);
            }
            return submoduleIdentNumber;
        }


        /// <summary>
        /// When the parent's IoType is exactly Transparent and the parent has analog addresses, its
        /// AsiProfileAI and AsiProfileAO replace both ranges. The I/O type is then rebuilt from
        /// them: a positive AI gives Input and a positive AO adds Output. Otherwise the submodule's
        /// own ranges and IoType are used.
        /// </summary>
        private uint GetAsiSlaveAnalogOrTransparentIndentNumber(IConfigObject submodule, uint submoduleIdentNumber, uint outAddressRange, uint inAddressRange, int ioType, int ioTypeOfSlaveModule)
        {
            if (ioTypeOfSlaveModule == (int)IoType.Transparent && ((IConfigObject)submodule.LinkAccess.ParentObject).AttributeAccess.GetAnyAttribute<bool>("HasAnalogAddresses", new AttributeAccessCode(), false))
            {
                inAddressRange = (uint)((IConfigObject)submodule.LinkAccess.ParentObject).AttributeAccess.GetAnyAttribute<int>("AsiProfileAI", new AttributeAccessCode(), 0);
                outAddressRange = (uint)((IConfigObject)submodule.LinkAccess.ParentObject).AttributeAccess.GetAnyAttribute<int>("AsiProfileAO", new AttributeAccessCode(), 0);

                ioType = 0;
                if (0 < inAddressRange)
                {
                    ioType = (int)IoType.Input;
                }
                if (0 < outAddressRange)
                {
                    ioType += (int)IoType.Output;
                }
            }

            // Ranges other than those listed leave the incoming value, which is 0 when called from
            // CalculatePnSubmoduleIdentNumber. For example, Input with a range of 4 gives
            // 50332672.
            switch (ioType)
            {
                case (int)IoType.Input:
                    if (inAddressRange == 2)
                    {
                        submoduleIdentNumber = 50332160; // Hex3000200
                    }
                    else if (inAddressRange == 4)
                    {
                        submoduleIdentNumber = 50332672; // Hex3000400
                    }
                    else if (inAddressRange == 8)
                    {
                        submoduleIdentNumber = 50333696; // Hex3000800
                    }
                    break;
                case (int)IoType.Output:
                    // An output range of 0 is mapped here as well, giving the same number as the
                    // input/output case with no inputs.
                    if (outAddressRange == 0)
                    {
                        submoduleIdentNumber = 50331648; // Hex3000000
                    }
                    else if (outAddressRange == 2)
                    {
                        submoduleIdentNumber = 50331650; // Hex3000002  
                    }
                    else if (outAddressRange == 4)
                    {
                        submoduleIdentNumber = 50331652; // Hex3000004
                    }
                    else if (outAddressRange == 8)
                    {
                        submoduleIdentNumber = 50331656; // Hex3000008
                    }
                    break;
                case (int)IoType.InputOutput:
                    // The 1 and 1 pair shares the digital input/output number. After that, the
                    // choice depends on inAddressRange alone, so output ranges other than 1 do not
                    // change the result.
                    if (inAddressRange == 1 && outAddressRange == 1)
                    {
                        submoduleIdentNumber = 33554689; // Hex2000101
                    }
                    else if (inAddressRange == 0)// Output
                    {
                        submoduleIdentNumber = 50331648; // Hex3000000
                    }
                    else if (inAddressRange == 2)
                    {
                        submoduleIdentNumber = 50332162; // Hex3000202  
                    }
                    else if (inAddressRange == 4)
                    {
                        submoduleIdentNumber = 50332676; // Hex3000404
                    }
                    else if (inAddressRange == 8)
                    {
                        submoduleIdentNumber = 50333704; // Hex3000808
                    }
                    break;
            }

            return submoduleIdentNumber;
        }

        /// <summary>
        /// A parent with IoType exactly Transparent gives Hex1000000 regardless of the submodule's
        /// own direction. Otherwise the direction picks one of three numbers, and any other
        /// direction returns the incoming value.
        /// </summary>
        private uint GetAsiSlaveDigitalIdentNumber(uint submoduleIdentNumber, int ioType, int ioTypeOfSlaveModule)
        {
            if (ioTypeOfSlaveModule == (int)IoType.Transparent)
            {
                submoduleIdentNumber = 16777216; // Hex1000000
            }
            else
            {
                switch (ioType)
                {
                    case (int)IoType.Input:
                        submoduleIdentNumber = 33554688; // Hex2000100 
                        break;
                    case (int)IoType.Output:
                        submoduleIdentNumber = 33554433; // Hex2000001
                        break;
                    case (int)IoType.InputOutput:
                        submoduleIdentNumber = 33554689; // Hex2000101
                        break;
                }
            }

            return submoduleIdentNumber;
        }

        /// <summary>
        /// Packs both lengths into one number: the output value in the low byte, the input value
        /// shifted up eight bits, and bit 24 set. Both lengths are divided by 8 with integer
        /// division, so 12 becomes 1. For example, OutputLength 16 and InputLength 32 give 2 | (4
        /// &lt;&lt; 8) | (1 &lt;&lt; 24) = 16778242.
        /// </summary>
        private uint GetAsiMasterIndentNumber(IConfigObject submodule)
        {
            uint outputLength = (uint)submodule.AttributeAccess.GetAnyAttribute<int>("OutputLength", new AttributeAccessCode(), 0) / 8;
            uint inputLength = (uint)submodule.AttributeAccess.GetAnyAttribute<int>("InputLength", new AttributeAccessCode(), 0) / 8;

            var submoduleIdentNumber = outputLength;
            if (0 < inputLength)
            {
                submoduleIdentNumber |= inputLength << 8;
            }
            submoduleIdentNumber |= 1 << 24;
            return submoduleIdentNumber;
        }
    }
}
