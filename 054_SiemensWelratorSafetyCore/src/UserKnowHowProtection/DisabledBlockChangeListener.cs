/*
 * A no-op IBlockChangeListener: Register and UnRegister ignore their argument, even null, and
 * RegisteredBlocks is always empty. UserKnowHowProtectionStorageService uses it when core
 * persistence is read-only.
 */
namespace Siemens.Welrator.Safety.Core.UserKnowHowProtection
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.KnowHowProtection;

    internal class DisabledBlockChangeListener : IBlockChangeListener
    {
        public void Register(IFPlainSourceBlock plainSourceBlock)
        {
        }

        public void UnRegister(IFPlainSourceBlock plainSourceBlock)
        {
        }

        public IEnumerable<ICodeBlock> RegisteredBlocks => Enumerable.Empty<ICodeBlock>();

        public IUserKnowHowProtectionStorageService Service { get; set; }
    }
}
