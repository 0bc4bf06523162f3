/*
 * Presents one code block as an OB description for hardware configuration: name, absolute name,
 * number, OB type and process image partition. Most members are explicit interface implementations
 * that read straight from the wrapped block each time they are called. The OB type comes from a
 * mapping of the block's subtype and number. Pip reads and writes go to the synchronous PIP for
 * synchronous-cycle OBs, and to the ordinary PIP otherwise. The isochronous info object is created
 * on first request and cached.
 */
using System;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using static Siemens.Welrator.PlcLanguages.StringDefs;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport{
/// <summary>
/// Filled lazily by the IOBInfo.HwcnIsoInfo accessor and reused afterwards.
/// </summary>
public sealed class OBInfo:IOBInfo{private IHwcnIsoInfo HwcnIsoInfo{get;set;}
/// <summary>
/// Re-cast on every access, so it always reflects the block's current OBData.
/// </summary>
private IPlusOBDataInternal PlusOBDataInternal=>(IPlusOBDataInternal)PlusCodeBlock.OBData;
/// <summary>
/// A null block is rejected here, so the many direct PlusCodeBlock dereferences below can rely on
/// it.
/// </summary>
public OBInfo(IPlusCodeBlock plusCodeBlock){if(plusCodeBlock==null)throw new ArgumentNullException(nameof(plusCodeBlock));this.PlusCodeBlock=plusCodeBlock;}
#region IOBInfo Members
/// <summary>
/// Internal so that OBManager can reach the block's core object when it builds a navigator command.
/// </summary>
internal IPlusCodeBlock PlusCodeBlock{get;}
/// <inheritdoc />
string IOBInfo.OBName=>PlusCodeBlock.Name;
/// <inheritdoc />
public string AbsoluteName{get;}
/// <summary>
/// Interface callers get the name computed by IecplUtilities from the block. This is separate from
/// the public auto-property above.
/// </summary>
string IOBInfo.AbsoluteName=>IecplUtilities.GetAbsoluteName(PlusCodeBlock);
/// <inheritdoc />
ushort IOBInfo.OBNumber=>(ushort)PlusCodeBlock.Number;
/// <inheritdoc />
OBType IOBInfo.OBType=>this.GetHWCNOBType(PlusCodeBlock.Subtype,PlusCodeBlock.Number);
/// <inheritdoc />
ushort IOBInfo.Pip{get{if(PlusOBDataInternal.OBSyncCycleEventData.IsSynchronousCycleOB)return Convert.ToUInt16(PlusOBDataInternal.OBSyncCycleEventData.SynchronousPIP);return Convert.ToUInt16(PlusOBDataInternal.PIP);}
// The range is checked before either store is written, so an invalid value changes nothing. The
// synchronous-cycle branch returns early so that only one of the two PIP values is ever set.
set{if(!PlusOBDataInternal.IsPipWithinValidRange(value))throw new BlockLogicException("Given Pip value is out of range.");if(PlusOBDataInternal.OBSyncCycleEventData.IsSynchronousCycleOB){PlusOBDataInternal.OBSyncCycleEventData.SynchronousPIP=value;return;}
PlusOBDataInternal.PIP=value;}}
/// <summary>
/// The ??= pattern builds the object only when the cache is empty. It binds to the event data and
/// event manager adapter present at that moment.
/// </summary>
IHwcnIsoInfo IOBInfo.HwcnIsoInfo=>this.HwcnIsoInfo??(this.HwcnIsoInfo=new HwcnIsoInfo(PlusOBDataInternal.OBSyncCycleEventData,new OBEventManagerAdapter(this.PlusCodeBlock)));
/// <summary>
/// The block knows nothing about location navigation.
/// </summary>
T IOBInfo.AsBrowsable<T>(){return default(T);}
#endregion
/// <summary>
/// Map absolute OB subtype domain (<see cref="OBSubtypes"/>) to HWCN specific domain (<see cref="OBType"/>).
/// </summary>
/// <param name="subType">The sub type of the OB.</param>
/// <param name="blockNumber">The block number of the OB.</param>
private OBType GetHWCNOBType(string subType,int blockNumber){
// Checks run in a fixed order, and the first match wins. For example, block number 68 with a
// program-cycle subtype returns ProgramCycle, because the subtype check comes before the number
// test. With an unmatched subtype, the same number returns IpoInterrupt. The number 60 only counts
// together with the native subtype. A null subtype throws before any number is looked at, and
// anything unmatched becomes Undefined.
if(subType==null)throw new ArgumentNullException(nameof(subType));if(OBSubtypes.EqualsProgramCycle(subType))return OBType.ProgramCycle;if(OBSubtypes.EqualsTimeOfDay(subType))return OBType.TimeOfDayInterrupt;if(OBSubtypes.EqualsTimeDelayInterrupt(subType))return OBType.TimeDelayInterrupt;if(OBSubtypes.EqualsCyclicInterrupt(subType))return OBType.CyclicInterrupt;if(OBSubtypes.EqualsHardwareProcessInterrupt(subType)||OBSubtypes.EqualsHardwareProcessInterruptExtended(subType))return OBType.HardwareProcessInterrupt;if(OBSubtypes.EqualsProfile(subType)||OBSubtypes.EqualsUpdate(subType)||OBSubtypes.EqualsStatus(subType))return OBType.PositionDataInterrupt;if(OBSubtypes.EqualsSynchronousCycle(subType))return OBType.IsochronousInterrupt;if(OBSubtypes.EqualsPostServo(subType)||OBSubtypes.EqualsPreServo(subType)||OBSubtypes.EqualsServo(subType))return OBType.SynchronousCycleInterrupt;if(OBSubtypes.EqualsIpo(subType)||blockNumber==68||blockNumber==96)return OBType.IpoInterrupt;if(OBSubtypes.EqualsIORedundancyError(subType)||OBSubtypes.EqualsCPURedundancyError(subType))return OBType.RedundancyErrorInterrupt;if(OBSubtypes.EqualsTimeErrorInterrupt(subType)||blockNumber==81||OBSubtypes.EqualsDiagnosticErrorInterrupt(subType)||OBSubtypes.EqualsPullPlug(subType)||blockNumber==84||OBSubtypes.EqualsPeripheralAccessError(subType)||OBSubtypes.EqualsRackStationFailure(subType)||blockNumber==87||blockNumber==88)return OBType.DeviceRelatedOB;if(blockNumber==90)return OBType.DiagnoseInterrupt;if(OBSubtypes.EqualsLookAhead(subType))return OBType.LookAhead;if(OBSubtypes.EqualsTransformation(subType))return OBType.Transformation;if(OBSubtypes.EqualsStartUp(subType))return OBType.StartupType;if(OBSubtypes.EqualsProgrammingError(subType))return OBType.SynchronousError;if(OBSubtypes.EqualsIOAccessError(subType))return OBType.AsynchronousError;if(OBSubtypes.EqualsNative(subType)&&blockNumber==60)return OBType.NativeInterrupt;return OBType.Undefined;}}}
