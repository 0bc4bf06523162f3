using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler
{
    /// <summary>
    /// This interface provide some method to use in the compiling statement to get debug value.
    /// </summary>
    public interface IDebugValue : IAgeProvider
    {
        /// <summary>
        /// Attaches a Debug B element to the already created 'IDebugValue' and return itself.
        /// </summary>
        /// <param name="compileUnitId">The compile unit ID (not UID!) for which this element is instantiated.</param>
        /// <param name="languageElementUid">The language element UID.</param>
        /// <param name="typeRid">The RID of the type.</param>
        /// <returns>This instance.</returns>
        IDebugValue Attach(int compileUnitId, int languageElementUid, RId2 typeRid);

        /// <summary>
        /// Attaches a Debug B element to the already created 'IDebugValue' and return itself.
        /// </summary>
        /// <param name="compileUnitId">The compile unit ID (not UID!) for which this element is instantiated.</param>
        /// <param name="languageElementUid">The language element UID.</param>
        /// <param name="key">A unique key for distinguishing multiple elements within one instruction (e.g. nested tokens etc.)</param>
        /// <param name="typeRid">The RID of the type.</param>
        /// <returns>This instance.</returns>
        IDebugValue Attach(int compileUnitId, int languageElementUid, string key, RId2 typeRid);

        /// <summary>
        /// Attaches a Debug B element to the already created 'IDebugValue' and return itself.
        /// </summary>
        /// <param name="compileUnitId">The compile unit ID (not UID!) for which this element is instantiated.</param>
        /// <param name="languageElementUid">The language element UID.</param>
        /// <param name="key">A unique key for distinguishing multiple elements within one instruction (e.g. nested tokens etc.)</param>
        /// <param name="operandType">Operand type.</param>
        /// <returns>This instance.</returns>
        IDebugValue Attach(int compileUnitId, int languageElementUid, string key, TypeClass operandType);

        /// <summary>
        /// Attaches a Debug B element to the already created 'IDebugValue' and return itself.
        /// </summary>
        /// <param name="compileUnitId">The compile unit ID (not UID!) for which this element is instantiated.</param>
        /// <param name="languageElementUid">The language element UID.</param>
        /// <param name="operandType">Base tag type.</param>
        /// <returns>This instance.</returns>
        IDebugValue Attach(int compileUnitId, int languageElementUid, TypeClass operandType);

        /// <summary>
        /// Attaches a Debug B element to the already created 'IDebugValue' and return itself.
        /// </summary>
        /// <param name="compileUnitId">The compile unit ID (not UID!) for which this element is instantiated.</param>
        /// <param name="languageElementUid">The language element UID.</param>
        /// <param name="key">A unique key for distinguishing multiple elements within one instruction (e.g. nested tokens etc.)</param>
        /// <param name="operandType">Base tag type.</param>
        /// <returns>This instance.</returns>
        IDebugValue Attach(int compileUnitId, int languageElementUid, string key, ISplType operandType);
    }
}
