/*
 * Holds the inputs and running totals for a slot refresh step, and is built through two factory
 * methods. The overload that takes IMethodData reads its "IsCompile" argument, falls back to true
 * when the method data or that argument is null, and then calls the boolean overload. The boolean
 * overload rejects a null facade, sets the four frame lengths and both counts to zero, clears the
 * local I-device and using-data flags, and gives each of the four int-keyed dictionaries a new
 * empty instance. The factories leave DummyInterfaces and CompileScope null and the IOxS lengths
 * and flags at their type defaults.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Input Structure for ParamObjectRefeshSlc
    /// </summary>
    internal class ParamObjectRefreshSlcInput
    {
        internal bool IsCompile { get; set; }
        internal IHwcnBasicsFacade HwcnBasicsFacade { get; set; }
        internal long InputGrossFrameLength { get; set; }
        internal long OutputGrossFrameLength { get; set; }
        internal bool IsLocalIDeviceUsecase { get; set; }
        internal long InputNetFrameLength { get; set; }
        internal long OutputNetFrameLength { get; set; }
        internal bool HasUsingData { get; set; }
        internal bool DiscardIOXS { get; set; }
        internal bool PnIoNettoDataLengthIncludesIOxS { get; set; }
        internal long IoCSLength { get; set; }
        internal long IoPSLength { get; set; }
        internal bool SharedDeviceSupported { get; set; }
        /// <summary>
        /// The factory creates these four dictionaries empty, and the code that fills them decides
        /// what the keys mean.
        /// </summary>
        internal Dictionary<int, long> SizePIPInput { get; set; }
        internal Dictionary<int, long> SizePIPOutput { get; set; }
        internal Dictionary<int, int> CountPIPInput { get; set; }
        internal Dictionary<int, int> CountPIPOutput { get; set; }
        internal Dictionary<ObjectId, bool> DummyInterfaces { get; set; }
        internal short SubmoduleCount { get; set; }
        internal short ProxyCount { get; set; }
        internal ICoreObject CompileScope { get; set; }

        /// <summary>
        /// Factory Method for ParamObjectRefreshSlcInput
        /// </summary>
        /// <param name="methodData"></param>
        /// <param name="hwcnBasicsFacade"></param>
        /// <returns></returns>
        public static ParamObjectRefreshSlcInput CreateParamObjectRefreshSlcInput(IMethodData methodData, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            // This default stays in place when no method data is given at all.
            bool isCompile = true;
            if (methodData != null)
            {
                object isCompileObject = methodData.Arguments["IsCompile"];
                // Convert.ToBoolean turns a boolean-like string such as "false" into false, but it
                // throws on a value it cannot convert.
                isCompile = isCompileObject != null ? Convert.ToBoolean(isCompileObject) : true;
            }

            return CreateParamObjectRefreshSlcInput(isCompile, hwcnBasicsFacade);
        }

        /// <summary>
        /// Factory Method for ParamObjectRefreshSlcInput
        /// </summary>
        /// <param name="isCompile"></param>
        /// <param name="hwcnBasicsFacade"></param>
        /// <returns></returns>
        public static ParamObjectRefreshSlcInput CreateParamObjectRefreshSlcInput(bool isCompile, IHwcnBasicsFacade hwcnBasicsFacade)
        {
            // Because the facade check lives in this overload, both factory entry points throw
            // ArgumentNullException for a null facade.
            if (hwcnBasicsFacade == null)
            {
                throw new ArgumentNullException("hwcnBasicsFacade");
            }

            // Each call creates its own dictionaries, so two input objects never share accumulated
            // sizes or counts.
            ParamObjectRefreshSlcInput obj = new ParamObjectRefreshSlcInput() { IsCompile = isCompile
                                                , HwcnBasicsFacade = hwcnBasicsFacade
                                                , InputGrossFrameLength = 0
                                                , OutputGrossFrameLength = 0
                                                , InputNetFrameLength = 0
                                                , OutputNetFrameLength = 0
                                                , ProxyCount = 0
                                                , SubmoduleCount = 0
                                                , IsLocalIDeviceUsecase = false
                                                , HasUsingData = false
                                                , SizePIPInput = new Dictionary<int, long>()
                                                , SizePIPOutput = new Dictionary<int, long>()
                                                , CountPIPInput = new Dictionary<int, int>()
                                                , CountPIPOutput = new Dictionary<int, int>()
            };
            return obj;
        }
    }
}
