/*
 * Wraps calls to named generic methods of the hardware configuration service that belongs to a
 * block's controller. Every public method follows the same sequence. It reads the block's selected
 * IO-system number from an expando attribute and sends -1 when none is set. It then resolves the
 * controller's configuration object, fills a method-data object with a method name and arguments,
 * and runs it through CallMethod. Afterwards it reads results from ReturnValue or from keys
 * written back into the same Arguments dictionary. Failures yield false, 0 or empty defaults,
 * except in SetTcaStart, which throws when the call itself fails.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Online;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Blocks.DOL.OB
{
    internal static class HwcnUtilities
    {
        /// <summary>
        /// Keys of the Arguments dictionary. Some are inputs (TcaStart, PipList, SelectedNumber,
        /// ApplicationCycleTime, IsWithinCompile) and others are read back as outputs after the
        /// call, so they must match the names the called method uses.
        /// </summary>
        private static class Attribute
        {
            internal const string TcaStart = "TcaStart";
            internal const string PnIsoTcaValid = "PnIsoTcaValid";
            internal const string IOSystemNumber = "IOSystemNumber";
            internal const string PositionNumber = "PositionNumber";
            internal const string Name = "Name";
            internal const string ApplicationCycleTime = "ApplicationCycleTime";
            internal const string IsWithinCompile = "IsWithinCompile";
            internal const string PipList = "PipList";
            internal const string MinDelayTime = "MinDelayTime";
            internal const string MaxDelayTime = "MaxDelayTime";
            internal const string SelectedNumber = "SelectedNumber";
        }
        /// <summary>
        /// Values assigned to IMethodData.Name; the name selects which generic method CallMethod
        /// runs.
        /// </summary>
        private static class Method
        {
            internal const string SetTcaStart = "SetTcaStart";
            internal const string GetIsoTcaValid = "GetIsoTcaValid";
            internal const string GetIoSystemCarrierData = "GetIoSystemCarrierData";
            internal const string GetPossAppCycle = "GetPossAppCycle";
            internal const string CalcCACF = "CalcCACF";
            internal const string GetIsoDelayLimits = "GetIsoDelayLimits";
        }

        /// <summary>
        /// Passed as SelectedNumber when the block carries no SelectedIOsystem attribute, so the
        /// service still receives an argument.
        /// </summary>
        private const int s_InvalidIoSystemNumber = -1;

        /// <summary>
        /// The null-conditional chain returns null when the item is null or when no
        /// IHwcnBasicsFacade service is available. Callers treat null as "no configuration" and
        /// skip the call.
        /// </summary>
        private static IConfigBase GetConfigBaseOfObject(ICoreObject item)
        {
            IHwcnBasicsFacade obj = item?.GetCommonService<IHwcnBasicsFacade>();
            return obj?.GetConfigObject(item);
        }

        /// <summary>
        /// Set the new TcaStart-Time with the HWCN GenericMethodSetTcaStart
        /// </summary>
        /// <param name="block">block under process</param>
        /// <param name="newEventValue">new TCA start as unsigned int 32</param>
        /// <param name="pipList">PIP gaphath</param>
        public static void SetTcaStart(IBlock block, uint newEventValue, List<uint> pipList)
        {
            // A null block is a silent no-op, unlike a failed CallMethod further down.
            if (block == null)
                return;

            // The cast unboxes, so a stored SelectedIOsystem attribute must be a boxed int or an
            // InvalidCastException is thrown.
            object ioNumberObj = ((IExpandoAttributeAccess)block).GetExpandoBlockAttribute(Constants.SelectedIOsystem);
            int ioNumber = s_InvalidIoSystemNumber;
            if (ioNumberObj != null)
                ioNumber = (int)ioNumberObj;

            // Without a configuration object the method returns without setting anything and
            // without raising an error.
            IConfigBase configBase = GetConfigBaseOfObject(block.ControllerTarget);
            if (configBase != null)
            {
                IMethodData methodData = configBase.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = Method.SetTcaStart;
                methodData.Arguments[Attribute.TcaStart] = newEventValue;
                methodData.Arguments[Attribute.PipList] = pipList;
                methodData.Arguments[Attribute.SelectedNumber] = ioNumber;
                // This is the only failure in the class that raises an exception; the query
                // methods report failure through their return values.
                if (!configBase.BaseActions.CallMethod(methodData))
                {
                    throw new BlockLogicException("Call of GenericMethodSetTcaStart failed!");
                }
            }
        }

        /// <summary>
        /// Returns the ISO-Tca-valid flag with the HWCN GenericMethodGetIsoTcaValid
        /// </summary>
        /// <param name="block">block under process</param>
        /// <param name="tcaValid">return value: ISO-Tca-valid flag</param>
        /// <param name="pipList">PIP gaphath</param>
        public static bool TryGetIsoTcaValid(IBlock block, out long tcaValid, List<uint> pipList)
        {
            // The out parameter gets its default first, so every early return leaves tcaValid at
            // 0.
            tcaValid = 0;

            if (block == null)
                return false;

            object ioNumberObj = ((IExpandoAttributeAccess)block).GetExpandoBlockAttribute(Constants.SelectedIOsystem);
            int ioNumber = s_InvalidIoSystemNumber;
            if (ioNumberObj != null)
                ioNumber = (int)ioNumberObj;

            IConfigBase configBase = GetConfigBaseOfObject(block.ControllerTarget);
            if (configBase == null)
                return false;

            IMethodData methodData = configBase.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = Method.GetIsoTcaValid;
            methodData.Arguments[Attribute.PipList] = pipList;
            methodData.Arguments[Attribute.SelectedNumber] = ioNumber;
            if (!configBase.BaseActions.CallMethod(methodData))
                return false;

            // ReturnValue is unboxed directly as bool here. True means the service succeeded and
            // wrote PnIsoTcaValid into Arguments.
            if (!(bool)methodData.ReturnValue)
                return false;

            // The result comes back through the same Arguments dictionary that carried the inputs,
            // stored as a boxed long.
            tcaValid = (long)methodData.Arguments[Attribute.PnIsoTcaValid];
            return true;
        }

        /// <summary>
        /// Returns the IO-system-carrier data with the HWCN GenericMethodGetIoSystemCarrierData
        /// </summary>
        /// <param name="block">block under process</param>
        /// <param name="name">name of the IO-system carrier</param>
        /// <param name="number">PositionNumber according to the GSD</param>
        /// <param name="ioSystemNumber">number of the IO-system</param>
        /// <param name="pipList">PIP gaphath</param>
        public static bool GetIoSystemCarrierData(IBlock block, out string name, out uint number, out uint ioSystemNumber, List<uint> pipList)
        {
            // These defaults stay in place on every false return: an empty name and uint.MaxValue
            // for both numbers.
            name = string.Empty;
            number = uint.MaxValue;
            ioSystemNumber = uint.MaxValue;

            if (block == null)
                return false;

            object ioNumberObj = ((IExpandoAttributeAccess)block).GetExpandoBlockAttribute(Constants.SelectedIOsystem);
            int ioNumber = s_InvalidIoSystemNumber;
            if (ioNumberObj != null)
                ioNumber = (int)ioNumberObj;

            IConfigBase configBase = GetConfigBaseOfObject(block.ControllerTarget);
            if (configBase == null)
                return false;

            IMethodData methodData = configBase.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = Method.GetIoSystemCarrierData;
            methodData.Arguments[Attribute.PipList] = pipList;
            methodData.Arguments[Attribute.SelectedNumber] = ioNumber;
            if (!configBase.BaseActions.CallMethod(methodData))
                return false;

            // ReturnValue is checked for null before unboxing, so a missing return value counts as
            // failure instead of throwing.
            if (methodData.ReturnValue == null || !(bool)methodData.ReturnValue)
                return false;

            // Each output must be stored with its exact boxed type (string, uint, uint), otherwise
            // the casts throw.
            name = (string)methodData.Arguments[Attribute.Name];
            number = (uint)methodData.Arguments[Attribute.PositionNumber];
            ioSystemNumber = (uint)methodData.Arguments[Attribute.IOSystemNumber];
            return true;
        }

        /// <summary>
        /// Returns a list of the possible application cycles for the given IO-System
        /// </summary>
        /// <param name="block">block under process</param>
        /// <param name="pipList">PIP gaphath</param>
        public static List<float> GetPossAppCycles(IBlock block, List<uint> pipList)
        {
            // Every failure path returns an empty list, never null, so callers can iterate over
            // the result without a check.
            List<float> result = new List<float>();

            if (block == null)
                return result;

            object ioNumberObj = ((IExpandoAttributeAccess)block).GetExpandoBlockAttribute(Constants.SelectedIOsystem);
            int ioNumber = s_InvalidIoSystemNumber;
            if (ioNumberObj != null)
                ioNumber = (int)ioNumberObj;

            IConfigBase configBase = GetConfigBaseOfObject(block.ControllerTarget);
            if (configBase == null)
                return result;

            IMethodData methodData = configBase.HwcnBasicsFacade.CreateMethodData();
            methodData.Arguments[Attribute.PipList] = pipList;
            methodData.Arguments[Attribute.SelectedNumber] = ioNumber;
            // Setting the name after the arguments is harmless, because nothing runs until
            // CallMethod.
            methodData.Name = Method.GetPossAppCycle;
            if (!configBase.BaseActions.CallMethod(methodData))
                return result;

            // ReturnValue has two shapes. A boxed false signals failure, while success yields a
            // float array. For example, false gives an empty list and new float[] { 1f, 2f } gives
            // a two-element list.
            if (methodData.ReturnValue == null || ((methodData.ReturnValue is bool) && !(bool)methodData.ReturnValue))
                return new List<float>();

            // Any other non-bool type would throw on this cast. An empty array leaves result as
            // the empty list created at the top.
            float[] intCycles = (float[])methodData.ReturnValue;
            if (intCycles.Length > 0)
                result = new List<float>(intCycles);

            return result;
        }

        /// <summary>
        /// Returns the CACF for a given IO-System and a given application cycle time by calling the GenericMethodCalcCACF of the HWCN.
        /// </summary>
        /// <param name="block">block under process</param>
        /// <param name="applCycle">application cycle time of the IO-System</param>
        /// <param name="withinCompile">flag if this algorithm is called from compiler during download (information for hwcn: controller application in SF/H switchover scenario)</param>
        /// <param name="pipList">PIP gaphath</param>
        public static int GetCacf(IBlock block, float applCycle, bool withinCompile, List<uint> pipList)
        {
            // A result of 0 stands for every failure, so callers cannot tell it apart from a
            // computed CACF of 0.
            if (block == null)
                return 0;

            object ioNumberObj = ((IExpandoAttributeAccess)block).GetExpandoBlockAttribute(Constants.SelectedIOsystem);
            int ioNumber = s_InvalidIoSystemNumber;
            if (ioNumberObj != null)
                ioNumber = (int)ioNumberObj;

            IConfigBase configBase = GetConfigBaseOfObject(block.ControllerTarget);
            if (configBase == null)
                return 0;

            IMethodData methodData = configBase.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = Method.CalcCACF;
            // The float cycle time and the bool flag are boxed into the argument dictionary, and
            // the service reads them by these keys.
            methodData.Arguments[Attribute.ApplicationCycleTime] = applCycle;
            methodData.Arguments[Attribute.IsWithinCompile] = withinCompile;
            methodData.Arguments[Attribute.PipList] = pipList;
            methodData.Arguments[Attribute.SelectedNumber] = ioNumber;
            if (!configBase.BaseActions.CallMethod(methodData))
                return 0;

            // As in GetPossAppCycles, a boxed false or null means failure. Any other value is
            // expected to be the CACF as a boxed int.
            if (methodData.ReturnValue == null || ((methodData.ReturnValue is bool) && !(bool)methodData.ReturnValue))
                return 0;

            // Unboxing needs exactly an int; a different numeric type stored by the service would
            // throw here.
            return (int)methodData.ReturnValue;
        }

        /// <summary>
        /// Returns the minimal delay time and the maximal delay time of the IOsystem ("Number of the IOsystem" as exapandorAttribute at the block!)
        /// </summary>
        /// <param name="block">block under process</param>
        /// <param name="minDelayTime">minimal skew time in Ticks</param>
        /// <param name="maxDelayTime">maximal skew time in Ticks</param>
        /// <param name="pipList">PIP-Path as required for all calls ITargetInfo.CreateCoreObjectPath(ITargetInfo.Ap.TargetHardware)</param>
        public static bool TryGetDelayLimits(IBlock block, out uint minDelayTime, out uint maxDelayTime, List<uint> pipList)
        {
            // Both limits stay 0 whenever the method returns false.
            minDelayTime = 0;
            maxDelayTime = 0;

            if (block == null)
                return false;

            object ioNumberObj = ((IExpandoAttributeAccess)block).GetExpandoBlockAttribute(Constants.SelectedIOsystem);
            int ioNumber = s_InvalidIoSystemNumber;
            if (ioNumberObj != null)
                ioNumber = (int)ioNumberObj;

            IConfigBase configBase = GetConfigBaseOfObject(block.ControllerTarget);
            if (configBase == null)
                return false;

            IMethodData methodData = configBase.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = Method.GetIsoDelayLimits;
            methodData.Arguments[Attribute.PipList] = pipList;
            methodData.Arguments[Attribute.SelectedNumber] = ioNumber;
            if (!configBase.BaseActions.CallMethod(methodData))
                return false;

            // Unlike GetIoSystemCarrierData, ReturnValue is not null-checked here before the bool
            // unboxing.
            if (!(bool)methodData.ReturnValue)
                return false;

            // Both limits are read back from Arguments as boxed uint, in ticks according to the
            // parameter documentation.
            minDelayTime = (uint)methodData.Arguments[Attribute.MinDelayTime];
            maxDelayTime = (uint)methodData.Arguments[Attribute.MaxDelayTime];
            return true;
        }
    }
}
