/*
 * Wraps a standard block, and IsValidCached is true only while the core object is not a safety
 * subtype. The check runs again on every read, and subclasses can change it by overriding
 * GetIsValidCached.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class StandardBlock : OfflineBlockBase<IBlock>, IStandardBlock
    {
        public StandardBlock(ICoreObject iecplBlock, BlockData blockData) : base(iecplBlock, blockData) { }

        public bool IsValidCached { get { return GetIsValidCached(); } }

        protected virtual bool GetIsValidCached()
        {
            return !CommonUtilities.IsSafetySubtype(CoreObject);
        }
    }
}
