/*
 * Adds two SDB generation actions for a device configuration, but only in non-temporary contexts,
 * and puts its own handler in place of any earlier "GenerateSdb2008" one. Each handler looks up
 * the device strategy ACF by name and passes it to a PnDxSdbGenerator. The resulting bytes go into
 * the "SdbBlock" argument, and ReturnValue is set to true. The 2003 variant also reads station
 * number, VGA offsets and DS numbers from the arguments and writes back the values the generator
 * changed through ref. Failures are rethrown as PNFunctionsException, and the strategy field is
 * cleared in finally, so it only holds a value during a single generation call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

using Siemens.Automation.ObjectFrame.MultiColumnBrowser;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.MultiColumnBrowser.ItemGeneration;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Project.Config.CoreObjects;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

using Siemens.Welrator.HwConfiguration.Itf.Basics;
using Siemens.Welrator.HwConfiguration.Itf.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.ActExp.PlugIns.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;


using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.SDBGeneration;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.APIConfiguration;

using Siemens.Automation.CommonServices;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    #region AcfPnDxDeviceSdb

    /// <summary>
    /// class implemented to contain all the generic method information for
    /// PDev. The method to generate SDB block is different for IO Device
    /// from any other IO controller.
    /// </summary>
    [Acf("AcfPnDxDeviceSdbBase", 12, 0, 0, 0)]
    public class AcfPnDxDeviceSdbBase : AcfSingletonBase
    {
        #region Private Member Variables
        /// <summary>
        /// The information required for SDB block
        /// </summary>
        private IAcfPnDxSdbStrategyDevice m_SdbStrategy = null;
        #endregion

        #region Public Methods
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">Acf info</param>
        public AcfPnDxDeviceSdbBase(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #region IAcf Members

        /// <summary>
        /// Initializes the ACF (registers all actions).
        /// </summary>
        /// <param name="mgr">Manager for the ACF</param>        
        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            // A null manager is passed to the base first, and then this method returns quietly
            // instead of throwing.
            if (mgr == null)
            {
                return;
            }
            // Registration is skipped in temporary contexts; PrepareRemove checks the same
            // condition before unregistering.
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            this.InitActions(mgr.BaseActions);
        }

        /// <summary>
        /// Updates internal data structures.
        /// </summary>
        /// <param name="mgr">The manager.</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            base.PrepareRemove(mgr);

            if (mgr == null)
            {
                return;
            }

            // Mirrors InitAcf, so actions are only removed in contexts where they were added.
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            this.CloseActions(mgr.BaseActions);
        }
        #endregion

        #endregion

        #region Protected Methods
        /// <summary>
        /// Initializes all Acf action.
        /// </summary>
        /// <param name="actions">Actions.</param>
        protected virtual void InitActions(IBaseActions actions)
        {
            // A null action table is ignored rather than rejected.
            if (actions == null)
            {
                return;
            }

            actions.RegisterMethod("GenerateDxSdb2003", new MethodCallback(GenericMethod_GenerateSdb2003));
            // Unregistering first clears any existing "GenerateSdb2008" handler before this
            // class's handler is registered under that name.
            actions.UnregisterMethod("GenerateSdb2008");
            actions.RegisterMethod("GenerateSdb2008", new MethodCallback(GenericMethod_GenerateSdb2008));

        }

        /// <summary>
        /// Unregisters all actions
        /// </summary>
        protected virtual void CloseActions(IBaseActions actions)
        {
            // Removes both names registered in InitActions; subclasses that override one of these
            // methods should keep the pair in step.
            if (actions == null)
            {
                return;
            }

            actions.UnregisterMethod("GenerateDxSdb2003");
            actions.UnregisterMethod("GenerateSdb2008");
        }

        /// <summary>
        /// Generates the SDB 2003.
        /// </summary>
        /// <param name="methodData">Method data.</param>
        /// <exception cref="PNFunctionsException">Could not create sdb 2003.</exception>
        protected virtual void GenericMethod_GenerateSdb2003(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }
            try
            {
                // Each argument must be a boxed Int32 under these exact keys. A value of another
                // type fails the cast, and that exception is wrapped in the catch below.
                Int32 stationNumber = (Int32)methodData.Arguments["StationNr"];
                Int32 offsetVgaInput = (Int32)methodData.Arguments["OffsetVGAInput"];
                Int32 offsetVgaOutput = (Int32)methodData.Arguments["OffsetVGAOutput"];
                Int32 inputDsNumber = (Int32)methodData.Arguments["InputDSNr"];
                Int32 outputDsNumber = (Int32)methodData.Arguments["OutputDSNr"];

                // The strategy is looked up again on every call rather than cached across calls.
                InitSdbStrategyObject(methodData.ConfigObject);

                PnDxSdbGenerator sdbGenerator = new PnDxSdbGenerator(methodData.ConfigObject, m_SdbStrategy);
                // The generator may change the two offsets and two DS numbers through ref, and
                // only the station number is input-only.
                Byte[] sdb2003 = sdbGenerator.GenerateSdb2003(ref offsetVgaInput, ref offsetVgaOutput, ref inputDsNumber, ref outputDsNumber, stationNumber);
                // Writes the updated offsets and DS numbers back into the arguments, so the caller
                // sees the values left by generation.
                methodData.Arguments["OffsetVGAInput"] = offsetVgaInput;
                methodData.Arguments["OffsetVGAOutput"] = offsetVgaOutput;
                methodData.Arguments["InputDSNr"] = inputDsNumber;
                methodData.Arguments["OutputDSNr"] = outputDsNumber;
                methodData.Arguments["SdbBlock"] = sdb2003;
                methodData.ReturnValue = true;
            }
            catch (Exception e)
            {
                // Every failure in the try block, including bad arguments and generator errors,
                // comes out as PNFunctionsException tagged with this method's name.
                throw new PNFunctionsException("GenericMethod_GenerateSdb2003", e);
            }
            finally
            {
                // Clears the strategy on success and on failure, so no call leaves it behind for
                // the next one.
                RemoveSdbStrategyObjects();
            }
        }

        /// <summary>
        /// Generates the SDB 2008.
        /// </summary>
        /// <param name="methodData">Method data.</param>
        /// <exception cref="PNFunctionsException">Could not create sdb 2008.</exception>
        private void GenericMethod_GenerateSdb2008(IMethodData methodData)
        {
            try
            {
                // Unlike the 2003 variant, this one reads no input arguments and only writes
                // "SdbBlock".
                InitSdbStrategyObject(methodData.ConfigObject);

                PnDxSdbGenerator sdbGenerator = new PnDxSdbGenerator(methodData.ConfigObject, m_SdbStrategy);
                Byte[] sdb2008 = sdbGenerator.GenerateSdb2008();
                methodData.Arguments["SdbBlock"] = sdb2008;
                methodData.ReturnValue = true;
            }
            catch (Exception e)
            {
                throw new PNFunctionsException("GenericMethod_GenerateSdb2008", e);
            }
            finally
            {
                // Same cleanup as the 2003 variant, run even when generation throws.
                RemoveSdbStrategyObjects();
            }
        }

        /// <summary>
        /// Initializes the object for SDB block representing the information required for SDB from IODevice perspective
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private void InitSdbStrategyObject(IConfigBase interfaceSubmodule)
        {
            // The as cast gives null when no ACF has that name or it doesn't implement the
            // strategy interface. In that case the generator is built with a null strategy.
            m_SdbStrategy = interfaceSubmodule.AcfManager.GetAcfByName("AcfPnDxSdbStrategyDevice") as IAcfPnDxSdbStrategyDevice;
        }

        /// <summary>
        /// Removes/clears the object for SDB block
        /// </summary>
        private void RemoveSdbStrategyObjects()
        {
            // Resetting to null means the field holds a strategy only while a generation call is
            // running.
            m_SdbStrategy = null;
        }
        #endregion

    }
    #endregion
}
