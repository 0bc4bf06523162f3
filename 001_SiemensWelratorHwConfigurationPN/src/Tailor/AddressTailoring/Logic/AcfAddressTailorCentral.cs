/*
 * Registers three named generic methods on the loading config object when the ACF initializes and
 * unregisters them on removal. The two getters each build a TailorSdbLogicCentral for the calling
 * object and return its tailoring data serialized to bytes: the classic one through a method
 * argument, the plus one as the return value. The setter takes a byte array from the ES. It reads
 * the address tailoring flags from byte 7, switches tailoring on when both are set, and hands the
 * whole array to MachineTailorUtility.
 */
using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.UI;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.AddressTailoring.Logic
{
    /// <summary>
    /// The method names declared here must match the strings registered in InitAcf and unregistered
    /// in PrepareRemove, because callers reach the handlers by these names.
    /// </summary>
    [HwcnInfo("AcfAddressTailorCentralClassic must be loaded by all of the classic and plus central interface submodules, which support address tailoring." +
        "This acf implements the GMs GetPdMasterTailorDataStruct(plus), GetPdMasterTailorDataParameterDatasetStruct(classic), SetPdMasterTailorDataStruct.", "Siemens AG", "I IA AS RD DH N"),
    HwcnMethod("GetPdMasterTailorDataStruct", HwcnMethodType.GenericMethod,
    new[] { "data" }, new[] { typeof(IMethodData)}, new[] { HwcnDirections.InParam}, 0, typeof(void),
    HwcnMethodAccessTypes.ReadAccess, new []{"Self"}, "Function creates the PdMasterTailorDataStruct for sdb2002."),
    HwcnMethod("SetPdMasterTailorDataStruct", HwcnMethodType.GenericMethod,
    new[] { "data" }, new[] { typeof(IMethodData) }, new[] { HwcnDirections.InParam }, 0, typeof(void),
    HwcnMethodAccessTypes.ReadAccess, new[] { "Self" }, " Function creates the ES configuration based on the address tailoring block. "),
    HwcnMethod("GetPdMasterTailorDataStructPlus", HwcnMethodType.GenericMethod,
    new[] { "data" }, new[] { typeof(IMethodData)}, new[] { HwcnDirections.InParam}, 0, typeof(void),
    HwcnMethodAccessTypes.ReadAccess, new []{"Self"}, "Function creates the PdMasterTailorDataStruct for asom."),
    Acf("AcfAddressTailorCentral", 13, 0, 0, 0)]
    public class AcfAddressTailorCentral : AcfSingletonBase
    {
        public AcfAddressTailorCentral(IAcfInfo acfInfo) : base(acfInfo)
        { }

        public override void InitAcf(IAcfManager mgr)
        {
            // With no manager, the base initialization is skipped as well, so nothing is
            // registered.
            if (mgr == null)
                return;

            base.InitAcf(mgr);

            mgr.ConfigObject.BaseActions.RegisterMethod("GetPdMasterTailorDataStruct", GenericMethodGetPdMasterTailorDataStruct);
            mgr.ConfigObject.BaseActions.RegisterMethod("GetPdMasterTailorDataStructPlus", GenericMethodGetPdMasterTailorDataStructPlus);
            mgr.ConfigObject.BaseActions.RegisterMethod("SetPdMasterTailorDataStruct", GenericMethodSetPdMasterTailorDataStruct);
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
                return;

            base.PrepareRemove(mgr);

            // Unregisters exactly the three names registered in InitAcf, after the base removal
            // step.
            mgr.ConfigObject.BaseActions.UnregisterMethod("GetPdMasterTailorDataStruct");
            mgr.ConfigObject.BaseActions.UnregisterMethod("GetPdMasterTailorDataStructPlus");
            mgr.ConfigObject.BaseActions.UnregisterMethod("SetPdMasterTailorDataStruct");
        }

        protected void GenericMethodGetPdMasterTailorDataStruct(IMethodData data)
        {
            if (data == null)
                return;

            TailorSdbLogicCentral tailorLogic = new TailorSdbLogicCentral(data.ConfigObject);
            // A new central logic is built for each call from the calling object, so no tailoring
            // state is kept between calls.
            ParameterDatasetStruct pdMasterTailorDataStruct = tailorLogic.GetPDMasterTailorDataDatasetStruct();

            // ReturnValue is true even when no struct was built; the caller must check the
            // PdMasterTailorDataStruct argument, which is null in that case.
            data.ReturnValue = true;
            data.Arguments["PdMasterTailorDataStruct"] = pdMasterTailorDataStruct == null ? null : pdMasterTailorDataStruct.ToByteArray;
        }

        protected void GenericMethodGetPdMasterTailorDataStructPlus(IMethodData data)
        {
            if (data == null)
                return;

            TailorSdbLogicCentral tailorLogic = new TailorSdbLogicCentral(data.ConfigObject);
            PdMasterTailorDataStruct dataStruct = tailorLogic.GetPDMasterTailorData();

            // Unlike the classic variant, the serialized bytes (or null) are the return value
            // itself, and no argument is written.
            data.ReturnValue = dataStruct == null ? null : dataStruct.ToByteArray;
        }

        /// <summary>
        /// Receives the data of the PdMasterTailorDataStruct which comes from the ES and uses
        /// the AddressTailorGUICentral to create the ES configuration.
        /// </summary>
        protected void GenericMethodSetPdMasterTailorDataStruct(IMethodData methodData)
        {
            // A null call data ends the call at once, with nothing registered as a result.
            if (methodData == null)
            {
                return;
            }

            // A missing argument, or one that is not a byte array, ends the call with ReturnValue
            // unset.
            byte[] pdMasterTailorDataStruct = methodData.Arguments["PdMasterTailorDataStruct"] as byte[];
            if (pdMasterTailorDataStruct == null)
            {
                return;
            }

            // Byte 7 carries the flags: bit 0x02 means supported and bit 0x04 means enabled, so
            // the array needs at least eight bytes. Example: 0x06 sets both flags, while 0x02 sets
            // only supported and leaves tailoring unchanged.
            bool addressTailoringSupported = Convert.ToBoolean(pdMasterTailorDataStruct[7] & 0x02);
            bool addressTailoringEnabled = Convert.ToBoolean(pdMasterTailorDataStruct[7] & 0x04);

            // Only switches tailoring on; when either flag is clear, the current setting is left
            // as it is.
            if (addressTailoringSupported && addressTailoringEnabled)
            {
                // The object is created without its first argument and is used only for the
                // AddressTailoringEnabled setter on the calling config object.
                AddressTailorGUICentral AddressTailorGUI = new AddressTailorGUICentral(null, methodData.ConfigObject);
                AddressTailorGUI.AddressTailoringEnabled = true;
            }

            // Runs whatever the flag values are and always receives the full byte array.
            MachineTailorUtility.SetProgrammablePeerAttribute(pdMasterTailorDataStruct, methodData.ConfigObject);

            // Reached only when a byte array was supplied, so a true result means the array was
            // processed.
            methodData.ReturnValue = true;
        }
    }
}
