/*
 * Hands out the debug information services. Code blocks get ident caches and block information
 * creators. Compile units get status recalculator frames, each tied to one recalculation network.
 * Converters and block suppliers are created without arguments, and unit suppliers come separately
 * for STL and for FLD. The ident helper factory for the ident cache is exposed as a property.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  internal interface IDebugInformationFactory
  {
    IDebugBlockIdentCache GetNewDebugBlockIdentCache(ICodeBlock codeBlock);

    IIdentHelperFactory IdentHelperFactoryForDebugBlockIdentCache { get; }

    IDebugInformationConvert GetNewDebugInformationConverter();

    IDebugBlockSupplier GetNewDebugBlockSupplier();

    /// <summary>
    /// Like GetNewDebugBlockIdentCache, this getter takes the code block directly, while the
    /// converter and supplier getters take no argument.
    /// </summary>
    IDebugBlockInformationCreator GetNewDebugBlockInformationCreator(ICodeBlock codeBlock);

    /// <summary>
    /// NewFactory.
    /// Each IDebugStatusRecalculatorFrameFLD is bound to one IRecalculationNetwork!
    /// </summary>
    IDebugStatusRecalculatorFrameFLD GetNewDebugStatusRecalculatorFrameFLD(ICompileUnit compileUnit, DebugStatusRecalculatorFacade.IRecalculationNetwork recalculationNetwork);

    IDebugUnitSupplier GetNewDebugUnitSupplierForSTL();

    IDebugUnitSupplier GetNewDebugUnitSupplierForFLD();
  }
}
