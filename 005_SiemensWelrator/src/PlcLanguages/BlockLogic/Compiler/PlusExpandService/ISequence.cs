/*
 * A sequence exposes its plus statements as an enumerable and accepts a statement marking the end
 * of its lifetime.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService {
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

    public interface ISequence {
        IEnumerable<IPlusStatement> Statements { get; }

        void SetLifeTimeEnd(IPlusStatement statement);
    }
}
