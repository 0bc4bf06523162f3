/*
 * Finds free data block numbers on a controller by looking up the controller's target info,
 * casting its factory to the block factory support, and searching from a starting number.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.Utilities;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport{internal class BlockUtilitiesProvider:DlcBase,IBlockUtilities{public int GetNextFreeDbNumber(ICoreObject controllerTarget,int fromNumber){return ((IBlockFactorySupport)IecplUtilities.GetTargetInfo(controllerTarget).Factory).GetNextFreeBlockNumber(BlockClass.DB,fromNumber,null);}
/// <summary>
/// Same lookup as the next-free search, but searching downward from fromNumber. A null extra
/// argument is passed in both searches. The cast throws if the target's factory does not support
/// block factory operations.
/// </summary>
public int GetPreviousFreeDbNumber(ICoreObject controllerTarget,int fromNumber){return ((IBlockFactorySupport)IecplUtilities.GetTargetInfo(controllerTarget).Factory).GetPreviousFreeBlockNumber(BlockClass.DB,fromNumber,null);}}}
