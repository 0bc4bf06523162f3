/*
 * Lists the OBs of a named controller for hardware configuration, and opens an OB's properties
 * through a navigation command. Listing resolves the controller by name among all targets and
 * skips classic PLCs. It keeps only OBs whose type supports a PIP, wraps each in an OBInfo, and
 * optionally filters by the mapped OB type. The property-page choice depends on whether the OB is
 * an isochronous interrupt. Event-handler lookups go to a new OBInfoManager for the current
 * working context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using static Siemens.Welrator.PlcLanguages.StringDefs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
// The OB manager implements the languages' OB access (its OB info and OB kinds are the languages'); 001 keeps an interface of the same name.
using IOBAccess = Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB.IOBAccess;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport{public sealed class OBManager:DlcBase,IOBAccess,ILocationNavigatorProvider,IOBEventSupport{IOBInfo IOBAccess.FindOBByName(string obName,string controllerName){return GetObInfoList(controllerName,null).Find(x=>x.OBName==obName);}
/// <summary>
/// A null filter means no type filtering, so every PIP-capable OB is returned.
/// </summary>
IEnumerable<IOBInfo> IOBAccess.GetAllOBs(string controllerName){return GetObInfoList(controllerName,null);}
IEnumerable<IOBInfo> IOBAccess.GetAllOBsFiltered(string controllerName,IEnumerable<OBType> filter){return GetObInfoList(controllerName,filter);}
/// <inheritdoc />
public ILocationNavigator GetLocationNavigator(IOBInfo obInfo,SelectedOBAttribute selectedAttribute){var locationNavigatorSupport=new LocationNavigatorSupport();var args=locationNavigatorSupport.GetLocationNavigatorArguments(selectedAttribute,BlockSupportsIsochronPropertyPage(obInfo));return new CommandLocationNavigator(GetCommonService<ICommandProcessor>().CreateCommand("IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog",new[]{((OBInfo)obInfo).PlusCodeBlock.CoreObject},args));}
/// <summary>
/// Only isochronous interrupt OBs get the Isochron property names. Every other type gets the
/// Pseudo-prefixed ones.
/// </summary>
private bool BlockSupportsIsochronPropertyPage(IOBInfo obInfo){if(obInfo.OBType==OBType.IsochronousInterrupt)return true;return false;}
/// <inheritdoc />
ICoreObjectCollection IOBEventSupport.GetEventHandler(ICoreObject eventInstance){return ((IOBEventManager)new OBInfoManager(WorkingContext)).GetEventHandler(eventInstance);}
/// <summary>
/// An unknown controller name or a classic PLC yields an empty list. An empty, non-null filter also
/// yields an empty list, since no type is contained in it. The filter compares the type mapped by
/// OBInfo, not the raw subtype.
/// </summary>
private List<IOBInfo> GetObInfoList(string controllerName,IEnumerable<OBType> filter){var result=new List<IOBInfo>();var controllerTarget=GetCoreObjectByName(controllerName);if(controllerTarget==null||controllerTarget.IsClassicPLC)return result;var obInstancesWithPip=GetObInstancesWithPIP(controllerTarget);foreach(var ob in obInstancesWithPip.Select(instance=>(IOBInfo)new OBInfo((IPlusCodeBlock)instance))){if(filter==null||filter.Contains(ob.OBType))result.Add(ob);}
return result;}
/// <summary>
/// The list is walked from the end so that RemoveAt does not shift entries not yet visited. Entries
/// that are not code blocks, or whose OBData or internal type is missing, count as not supporting a
/// PIP.
/// </summary>
private static List<IIECPLObject> GetObInstancesWithPIP(ITargetInfoContainer controllerTarget){var obInstances=controllerTarget.Lookup.FindBlocksByAddress(BlockClass.OB,-1);for(var i=obInstances.Count-1;i>=0;i--){var obInstance=obInstances[i]as IPlusCodeBlock;if((obInstance?.OBData?.OBType as IOBTypeInternal)?.PipSupported??false){continue;}
obInstances.RemoveAt(i);}
// The returned list is the one the lookup produced, with the unsupported entries removed in place.
return obInstances;}
/// <summary>
/// Targets are scanned linearly and the first name match wins.
/// </summary>
private ITargetInfoContainer GetCoreObjectByName(string name){foreach(var target in GetCommonService<ICoreContext>().EnumerateAllTargets()){if(target.GetName()==name)return IecplUtilities.GetTargetInfo(target);}
// No matching target gives null, which GetObInfoList turns into an empty result.
return null;}}}
