/*
 * Exposes SDB generation as two generic methods, GenerateSdb2003 and GenerateSdb2008, on the
 * action table of the object this ACF belongs to. They are registered in InitAcf and unregistered
 * in PrepareRemove, in both cases only outside a temporary context. Each call creates an SDB
 * strategy through SDBCompileUtility and passes it with the method's config object to an
 * SdbGenerator. It then writes the generated block and any updated counters back into the method
 * arguments. The strategy lives in a field only for the duration of one call, and a finally block
 * releases its caches and clears it even when generation throws.
 */
using System;

using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.Services;

using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.SDB;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.IntItf.Interpreter;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// ACF for all IDevice modules
    /// </summary>
    [Acf(TypeRequired = "AcfPnIDeviceSdbBase", Version = 0x0A05, CompatibilityVersion = 0)]
    public class AcfPnIDeviceSdbBase : AcfSingletonBase
    {
        /// <summary>
        /// Only this exact, case-sensitive Type argument selects the standard strategy for
        /// GenerateSdb2003.
        /// </summary>
        private const string m_StandardSdb2003TypeRequired = "Standard";
        /// <summary>
        /// Holds the strategy for the current generic-method call only, and is null between calls.
        /// </summary>
        private IPnDeviceSdbStrategy m_AcfSdbStrategy = null;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="acfInfo"></param>
        public AcfPnIDeviceSdbBase(IAcfInfo acfInfo)
            :
            base(acfInfo)
        {
        }

        #region Overrides

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);

            // The base initialization runs before this check, so only the method registration is
            // skipped when mgr is null.
            if (mgr == null)
            {
                return;
            }

            // No Initialization of ACF-Methode within Temporary context. Cause of unexpected behaviour in Basics-level.!
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext == true)
            {
                return;
            }
            InitActions(mgr.BaseActions);
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            base.PrepareRemove(mgr);

            if (mgr == null)
            {
                return;
            }

            // Uses the same guard as InitAcf, so unregistration happens only in the same kind of
            // context where registration happened.
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext == true)
            {
                return;
            }

            CloseActions(mgr.BaseActions);
        }
        #endregion


        #region GenericMethod

        private void InitActions(IBaseActions actions)
        {
            actions.RegisterMethod("GenerateSdb2003", GenericMethod_GenerateSdb2003);
            actions.RegisterMethod("GenerateSdb2008", GenericMethod_GenerateSdb2008);
        }

        private void CloseActions(IBaseActions actions)
        {
            actions.UnregisterMethod("GenerateSdb2003");
            actions.UnregisterMethod("GenerateSdb2008");
        }

        private IPnDeviceSdbStrategy SdbStrategy
        {
            set { m_AcfSdbStrategy = value; }
            get { return m_AcfSdbStrategy; }
        }

        private void GenericMethod_GenerateSdb2003(IMethodData methodData)
        {
            try
            {
                // These unboxing casts throw if an argument is missing or is not an int, and the
                // catch block then wraps the error.
                int offsetVGAInput = (int)methodData.Arguments["OffsetVGAInput"];
                int offsetVGAOutput = (int)methodData.Arguments["OffsetVGAOutput"];
                int inputDSNr = (int)methodData.Arguments["InputDSNr"];
                int outputDSNr = (int)methodData.Arguments["OutputDSNr"];

                string type = (string)methodData.Arguments["Type"];
                bool standardType = true;
                // The generator may change copyState by reference, and the final value becomes the
                // method's return value.
                bool copyState = true;
                if (type != null)
                {
                    // A null Type keeps the standard strategy, while any other non-matching string
                    // selects the non-standard one.
                    standardType = (string.Equals(type, m_StandardSdb2003TypeRequired)) ? true : false;
                }

                InitStrategyObject(methodData.ConfigObject, standardType);

                // The controller interface submodule is optional here, and a non-IConfigBase value
                // is passed as null.
                SdbGenerator generator = new SdbGenerator(methodData.Arguments["ControllerInterfaceSubmodule"] as IConfigBase, methodData.ConfigObject, this.SdbStrategy);
                // The four counters are passed in and updated by the generator, so callers can
                // chain calls with the written-back values.
                byte[] sdbblock = generator.GenerateSdb2003(ref offsetVGAInput, ref offsetVGAOutput, ref inputDSNr, ref outputDSNr, ref copyState);

                methodData.Arguments["OffsetVGAInput"] = offsetVGAInput;
                methodData.Arguments["OffsetVGAOutput"] = offsetVGAOutput;
                methodData.Arguments["InputDSNr"] = inputDSNr;
                methodData.Arguments["OutputDSNr"] = outputDSNr;
                methodData.Arguments["SdbBlock"] = sdbblock;
                methodData.ReturnValue = copyState;
            }
            catch (Exception Exp)
            {
                // Any failure, including a bad argument cast, surfaces as a PNFunctionsException
                // naming this method, with the original as inner exception.
                throw new PNFunctionsException("GenericMethod_GenerateSdb2003", Exp);
            }
            finally
            {
                // Runs on success and failure, so no strategy or cache outlives the call.
                RemoveStrategyObject();
            }
        }

        private void InitStrategyObject(IConfigBase cfgObject, bool standardType)
        {
            IConfigObject IHCCItfsConfigObject = cfgObject as IConfigObject;
            if (standardType)
            {
                // The standard choice passes false to GetSDBStrategy and the non-standard choice
                // passes true.
                this.SdbStrategy = SDBCompileUtility.GetSDBStrategy(IHCCItfsConfigObject, false);
            }
            else
            {
                this.SdbStrategy = SDBCompileUtility.GetSDBStrategy(IHCCItfsConfigObject, true);

            }

        }

        private void RemoveStrategyObject()
        {
            // The null check keeps this safe to call when strategy creation itself failed.
            if (this.SdbStrategy != null)
            {
                this.SdbStrategy.ReleaseCaches();
                this.SdbStrategy = null;
            }
        }

        private void GenericMethod_GenerateSdb2008(IMethodData methodData)
        {
            try
            {
                // Because every call clears the field in finally, this branch normally runs and
                // always chooses the standard strategy.
                if (this.SdbStrategy == null)
                {
                    InitStrategyObject(methodData.ConfigObject, true);
                }

                // No controller interface is given for this format, only the method's config
                // object.
                SdbGenerator generator = new SdbGenerator(null, methodData.ConfigObject, this.SdbStrategy);
                byte[] sdbblock = generator.GenerateSdb2008();

                methodData.Arguments["SdbBlock"] = sdbblock;
                // Success is reported as true and failures are reported only by exception.
                methodData.ReturnValue = true;
            }
            catch (Exception Exp)
            {
                throw new PNFunctionsException("GenericMethod_GenerateSdb2008", Exp);
            }
            finally
            {
                RemoveStrategyObject();
            }
        }
        #endregion
    }
}
