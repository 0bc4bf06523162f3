/*
 * Registers four named action callbacks on a manager's base actions when the component is
 * initialised, and removes them before the component is removed; both steps are skipped in a
 * temporary context. Two callbacks build an SDB byte block from the configuration through an
 * SdbGenerator that uses a looked-up IPnDeviceSdbStrategy. The other two read a supplied block
 * back through an SdbInterpreter that uses an upload strategy. Callbacks take their inputs and
 * give their results through the method data's Arguments dictionary and ReturnValue, and after
 * each generation the strategy's caches are released even if generation throws.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Contexts.ChangeTracking;
using Siemens.Welrator.HwConfiguration.Basics.Core;
using Siemens.Welrator.HwConfiguration.Basics.Core.Enums;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.Hwcn.Basics;
using Siemens.Welrator.Hwcn.BasicsTypes;
using Siemens.Welrator.Hwcn.BasicsTypes.Enums;
using Siemens.Welrator.Hwcn.BasicsTypes.Grid.DynamicMetaCommand;
using Siemens.Welrator.Hwcn.BasicsTypes.HardwareCatalog.Meta;
using Siemens.Welrator.Hwcn.Hardware.ConstantEnums;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.Hwcn.BasicCommunicationCommon;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
	[Acf("AcfPnDeviceSdbBase", 10, 5, 0, 0)]
	public class AcfPnDeviceSdbBase : AcfSingletonBase
	{
		public AcfPnDeviceSdbBase(IAcfInfo acfInfo)
			: base(acfInfo)
		{
		}
		public override void InitAcf(IAcfManager mgr)
		{
			base.InitAcf(mgr);
			if (null == mgr)
				return;
			// In a temporary context nothing is registered, and PrepareRemove checks the same
			// condition, so it only unregisters what InitAcf registered.
			if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
				return;
			InitActions(mgr.BaseActions);
		}
		public override void PrepareRemove(IAcfManager mgr)
		{
			base.PrepareRemove(mgr);
			if (null == mgr)
				return;
			if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
				return;
			CloseActions(mgr.BaseActions);

		}
		virtual protected void InitActions(IBaseActions actions)
		{
			if (null == actions)
				return;
			actions.RegisterMethod("GenerateSdb2003", new MethodCallback(GenericMethod_GenerateSdb2003));
			actions.RegisterMethod("InterpretSdb2003", new MethodCallback(GenericMethod_InterpretSdb2003));

			// 2008-Version
			actions.RegisterMethod("GenerateSdb2008", new MethodCallback(GenericMethod_GenerateSdb2008));
			actions.RegisterMethod("InterpretSdb2008", new MethodCallback(GenericMethod_InterpretSdb2008));
		}
		/// <summary>
		/// Unregisters exactly the four names InitActions registers, so a name changed in one place
		/// must be changed in the other.
		/// </summary>
		virtual protected void CloseActions(IBaseActions actions)
		{
			if (null == actions)
				return;
			actions.UnregisterMethod("GenerateSdb2003");
			actions.UnregisterMethod("InterpretSdb2003");

			// 2008-Version
			actions.UnregisterMethod("GenerateSdb2008");
			actions.UnregisterMethod("InterpretSdb2008");
		}

		virtual protected IPnDeviceSdbStrategy GetDeviceSdbStrategy(IMethodData methodData)
		{
			if (null == methodData) return null;
			// The as cast yields null if the found component does not implement the interface;
			// both generate callbacks treat a null strategy as failure.
			return methodData.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IPnDeviceSdbStrategy)) as IPnDeviceSdbStrategy;
		}

		virtual protected void GenericMethod_GenerateSdb2003(IMethodData methodData)
		{
			if (null == methodData) return;

			IPnDeviceSdbStrategy strategy = null;
			try
			{
				// These are unboxing casts, so a value that is not a boxed int throws
				// InvalidCastException and a null value throws NullReferenceException; the finally
				// block still runs.
				int offsetVGAInput = (int)methodData.Arguments["OffsetVGAInput"];
				int offsetVGAOutput = (int)methodData.Arguments["OffsetVGAOutput"];
				int datasetNrInput = (int)methodData.Arguments["InputDSNr"];
				int datasetNrOutput = (int)methodData.Arguments["OutputDSNr"];
				bool ok = true;

				strategy = GetDeviceSdbStrategy(methodData);
				byte[] sdb = null;
				if (null != strategy)
				{
					var sdbGen = new SdbGenerator(methodData.Arguments["ControllerInterfaceSubmodule"] as IConfigBase, methodData.ConfigObject, strategy);
					// The offsets and dataset numbers are passed by ref so the generator can
					// update them, and the updated values are written back to Arguments for the
					// caller.
					sdb = sdbGen.GenerateSdb2003(ref offsetVGAInput, ref offsetVGAOutput, ref datasetNrInput, ref datasetNrOutput, ref ok);
				}
				else
				{
					// With no strategy the caller receives an empty block, all four counters reset
					// to zero and a false return value.
					ok = false; sdb = new byte[0]; offsetVGAInput = offsetVGAOutput = datasetNrInput = datasetNrOutput = 0;
				}
				methodData.Arguments["OffsetVGAInput"] = offsetVGAInput;
				methodData.Arguments["OffsetVGAOutput"] = offsetVGAOutput;
				methodData.Arguments["InputDSNr"] = datasetNrInput;
				methodData.Arguments["OutputDSNr"] = datasetNrOutput;
				methodData.Arguments["SdbBlock"] = sdb;
				methodData.ReturnValue = ok;
			}
			finally
			{
				// Releasing the caches in finally frees them whether generation succeeds or
				// throws.
				if (null != strategy)
					strategy.ReleaseCaches();
			}
		}

		virtual protected void GenericMethod_InterpretSdb2003(IMethodData methodData)
		{
			if (null == methodData) return;
			byte[] sdb = methodData.Arguments["SdbBlock"] as byte[];
			// If SdbBlock is missing or not a byte array, nothing is interpreted and ReturnValue
			// is left unchanged.
			if (null != sdb)
			{
				var configObject = methodData.ConfigObject;
				var strategy = methodData.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IPnDeviceSdbUploadStrategy)) as IPnDeviceSdbUploadStrategy;

				var sdbIp = new SdbInterpreter(configObject, strategy, sdb);
				sdbIp.InterpretSdb2003();
				methodData.ReturnValue = true;
			}
		}

		private void GenericMethod_GenerateSdb2008(IMethodData methodData)
		{
			IPnDeviceSdbStrategy strategy = null;
			try
			{
				strategy = GetDeviceSdbStrategy(methodData);
				byte[] sdb = null;
				bool ok = true;
				if (null != strategy)
				{
					// This variant reads no input arguments and passes no controller interface
					// submodule; it only writes SdbBlock and ReturnValue.
					var sdbGen = new SdbGenerator(null, methodData.ConfigObject, strategy);
					sdb = sdbGen.GenerateSdb2008();
				}
				else
				{
					ok = false; sdb = new byte[0];
				}
				methodData.Arguments["SdbBlock"] = sdb;
				methodData.ReturnValue = ok;
			}
			finally
			{
				if (null != strategy)
					strategy.ReleaseCaches();
			}
		}

		virtual protected void GenericMethod_InterpretSdb2008(IMethodData methodData)
		{
			if (null == methodData) return;
			byte[] sdb = methodData.Arguments["SdbBlock"] as byte[];
			if (null != sdb)
			{
				var configObject = methodData.ConfigObject;
				var strategy = methodData.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IPnDeviceSdbUploadStrategy)) as IPnDeviceSdbUploadStrategy;

				// Unlike the 2003 path, the block is handed to InterpretSdb2008 rather than to the
				// constructor.
				var sdbIp = new SdbInterpreter(configObject, strategy);
				sdbIp.InterpretSdb2008(sdb);
				methodData.ReturnValue = true;
			}
		}
	}
}
