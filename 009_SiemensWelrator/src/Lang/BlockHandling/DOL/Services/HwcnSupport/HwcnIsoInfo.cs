/*
 * Gives hardware configuration the isochronous timing values of an OB, read from the OB's
 * synchronous-cycle event data. The application values are read-only: their setters throw. Setting
 * either HWCN-configured value does not store the value. Instead it calls BusCycleChanged, which
 * asks the OB event manager adapter to check and adapt the OB instance outside a compile.
 * HWCNConfiguredDelayTime can be written but not read.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.Lang.Blocks.DOL;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport{internal sealed class HwcnIsoInfo:IHwcnIsoInfo{private IOBSyncCycleEventData OBSyncCycleEventData{get;}
/// <summary>
/// Used both for the PlusCodeBlock behind the bus-number fallback and for BusCycleChanged.
/// </summary>
private IOBEventManagerUtilities OBEventManagerUtilities{get;}
/// <summary>
/// Both dependencies are required, so the getters and BusCycleChanged never see a null.
/// </summary>
public HwcnIsoInfo(IOBSyncCycleEventData obSyncCycleEventData,IOBEventManagerUtilities obEventManagerUtilities){if(obSyncCycleEventData==null)throw new ArgumentNullException(nameof(obSyncCycleEventData));if(obEventManagerUtilities==null)throw new ArgumentNullException(nameof(obEventManagerUtilities));this.OBSyncCycleEventData=obSyncCycleEventData;this.OBEventManagerUtilities=obEventManagerUtilities;}
#region IHwcnIsoInfo Members
/// <summary>
/// The stored cycle is scaled by 1000 and rounded to the nearest integer, with midpoints going to
/// the even value. For example, 1.25 becomes 1250.
/// </summary>
public ulong ApplicationCycleTime{get=>(ulong)Math.Round(this.OBSyncCycleEventData.IsochronApplicationCycle*1000);set=>throw new InvalidOperationException("Setting value of attribute ApplicationCycleTime is not allowed.");}
/// <inheritdoc />
public uint ApplicationSelectedBusNumber{get{if(this.OBSyncCycleEventData.IsSynchronousCycleOB)return this.OBSyncCycleEventData.HWCNConfiguredBusNumber;var result=this.GetSpecificAttribute(this.OBEventManagerUtilities.PlusCodeBlock.CoreObject,nameof(IExpandoInformationData.SelectedIOsystem));return result==null?uint.MaxValue:Convert.ToUInt32(result);}
// For synchronous-cycle OBs the getter above returns the configured bus number. Otherwise it reads
// the block's SelectedIOsystem attribute and returns uint.MaxValue when that attribute is missing.
set=>throw new InvalidOperationException("Setting value of attribute ApplicationSelectedBusNumber is not allowed.");}
/// <inheritdoc />
public ulong ApplicationSelectedDelayTime{get=>this.OBSyncCycleEventData.ApplicationSelectedDelayTime;set=>throw new InvalidOperationException("Setting value of attribute ApplicationSelectedDelayTime is not allowed.");}
/// <inheritdoc />
public uint HWCNConfiguredBusNumber{get=>this.OBSyncCycleEventData.HWCNConfiguredBusNumber;set=>this.BusCycleChanged();}
/// <inheritdoc />
public uint HWCNConfiguredDelayTime{get=>throw new InvalidOperationException("Getting value of attribute HWCNConfiguredDelayTime is not allowed.");set=>this.BusCycleChanged();}
/// <inheritdoc />
public bool BusCycleChanged(){return this.OBEventManagerUtilities.CheckAndAdaptOBInstance(false);}
/// <summary>
/// Returns null when the object has no IExpandoInformationData attribute set, or when that set is
/// not a generic attribute set. The bus-number getter treats that null as "no selection".
/// </summary>
private object GetSpecificAttribute(ICoreObject coreObject,string attributeName){return(coreObject.GetAttributeSet(typeof(IExpandoInformationData)) as IGenericAttributeSet)?.GetAttribute(attributeName);}
#endregion
}}
