/*
 * Reads the classic-only Tis values on top of the shared Tis reader. ReadProperties first runs the
 * base reading and then assigns five properties from named MDD entries, so these properties hold
 * their C# defaults (0 or false) until ReadProperties has been called. Callers must therefore call
 * ReadProperties before reading them, and calling it again replaces every value with a fresh read.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.Meta;
using MoM = Siemens.Welrator.HwConfiguration.Messages;
using OptimizeContract;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockHandling.Common;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.Interfaces;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.ApplicationServices;
using TieUtility;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides Classic Tis related properties from MddService (mod9)
    /// </summary>
    internal class MddServiceClassicTis : MddServiceTis, IMDDClassicServiceTis
    {

        #region Properties
        public byte NumberOfCodeAddressTrigger { get; protected set; }
        public byte ResultSegmentation { get; protected set; }
        public byte RequestSegmentation { get; protected set; }
        public bool ProcessOrTestModeViaSdb0 { get; protected set; }
        public bool BlockStatusInRecursiveCalls { get; protected set; }
        #endregion

        internal MddServiceClassicTis(IMddProperties mddProperties) : base(mddProperties) { }

        public override void ReadProperties()
        {
            // The base values are read first, so anything the base sets is in place before the
            // classic entries are assigned.
            base.ReadProperties();
            // This is the only value here read through the OrThrow helper without a fallback
            // argument; the other four pass 1, 1, false and true as their default arguments.
            NumberOfCodeAddressTrigger = GetMddPropertyOrThrow<byte>("IecplTisNumberOfCodeAddressTrigger");
            // Tis specific properties, has to be aligned with downgradable firmware versions
            ResultSegmentation = GetMddPropertyOrDefault<byte>("IecplTisResultSegmentation", 1);
            RequestSegmentation = GetMddPropertyOrDefault<byte>("IecplTisRequestSegmentation", 1);
            ProcessOrTestModeViaSdb0 = GetMddPropertyOrDefault<bool>("IecplTisProcessOrTestModeViaSDB0", false);
            // This is the only flag in this class whose default argument is true rather than
            // false.
            BlockStatusInRecursiveCalls = GetMddPropertyOrDefault<bool>("IecplTisBlockStatusInRecursiveCalls", true);
        }
    }
}
