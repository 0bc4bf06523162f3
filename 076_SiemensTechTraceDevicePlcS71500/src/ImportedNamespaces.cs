// Namespaces that the S7-1500 device side's files import (using) but that hold none of the types its files name: their
// types stand in assemblies that are not in this tree, or the imports are left over. Declared here, empty, so that the
// imports resolve (an empty namespace of another assembly does not reach this one, so the PLC-languages group's are
// declared here too).
// Stands in for the host framework: namespaces of it that the files import and name no type from.
// Aliased by a file and named nowhere (declared as namespaces: a type of that name would hide the framework's others):
namespace Siemens.Automation.Basics.IBrowsable { }
namespace Siemens.Automation.Basics.DataBinding.Build { }
namespace Siemens.Automation.Basics.Diagnostics { }
namespace Siemens.Automation.Basics.Lib.Threading { }
namespace Siemens.Automation.Basics.License { }
namespace Siemens.Automation.Basics.Services { }
namespace Siemens.Automation.CommonServices.Multiuser { }
namespace Siemens.Automation.DomainServices.Interfaces { }
namespace Siemens.Automation.DomainServices.Interfaces.IdentManager { }
namespace Siemens.Automation.ObjectFrame.DataModel.DataObject { }
namespace Siemens.Automation.ObjectFrame.DataModel.NetObject { }
namespace Siemens.Automation.ObjectFrame.DataModel.ProjectObjectModel { }
namespace Siemens.Automation.ObjectFrame.ExternalAccess { }
namespace Siemens.Automation.ObjectFrame.Persistence { }
namespace Siemens.Automation.OnlineHelp.Definitions { }
namespace Siemens.Automation.UI.Controls.MultiCellControl.Cells { }
namespace Siemens.Automation.UI.Controls.Protocol { }
namespace Siemens.Automation.UI.Controls.TypeEditors { }
// The PLC languages' (the group's, and assemblies of theirs that are not in this tree):
namespace Siemens.Welrator.Hwcn.Basics.Utilities { }
namespace Siemens.Welrator.Hwcn.IdentManager { }
namespace Siemens.Welrator.Lang.BlockInterface.DOLExternal.Address { }
namespace Siemens.Welrator.Lang.CrossReference.Interfaces { }
namespace Siemens.Welrator.Lang.ExecutionContext { }
namespace Siemens.Welrator.Lang.IdentManager.Interfaces { }
namespace Siemens.Welrator.Lang.NamedValueTypes.Internal.UdtService { }
namespace Siemens.Welrator.Lang.PLInterface.Modules { }
namespace Siemens.Welrator.Lang.Platform.Interfaces { }
namespace Siemens.Welrator.Lang.Platform.Interfaces.ModelBind { }
namespace Siemens.Welrator.Lang.Status.Interfaces { }
namespace Siemens.Welrator.Lang.Toolbox.DotNet.Collections { }
namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Special { }
namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeKey { }
namespace Siemens.Welrator.PlcLanguages.BlockAddress { }
namespace Siemens.Welrator.PlcLanguages.Bridge { }
namespace Siemens.Welrator.PlcLanguages.PLInterface.Annotation { }
namespace Siemens.Welrator.PlcLanguages.PLInterface.Exceptions { }
namespace Siemens.Welrator.PlcLanguages.PLInterface.Interfaces { }
namespace Siemens.Welrator.PlcLanguages.SwTarget { }
namespace Siemens.Welrator.PlcLanguages.UIUtilities.Platform.ModelBind { }
namespace Siemens.Welrator.Tech.SMC.Helpers { }
// The trace editor's and the trace device's:
namespace Siemens.TechTrace.Device.Plc.Helper { }
namespace Siemens.TechTrace.Device.Plc.Interface { }
namespace Siemens.TechTrace.Device.Plc.Interfaces.CrossReferenceInfo { }
namespace Siemens.TechTrace.Device.Plc.Interfaces.SizeCalculation { }
namespace Siemens.TechTrace.Device.Plc.Interfaces.Symbols { }
namespace Siemens.TechTrace.Device.Plc.Model { }
namespace Siemens.TechTrace.Device.Plc.Model.PropertiesExtension { }
namespace Siemens.TechTrace.Device.Plc.S71500.Base.Services { }
namespace Siemens.TechTrace.Device.Plc.S71500.BusinessLogic { }
namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Persistence { }
namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.Shared { }
namespace Siemens.TechTrace.Device.Plc.S71500.Configuration.V1 { }
namespace Siemens.TechTrace.Device.Plc.S71500.ConfigurationInspector.GridSupports { }
namespace Siemens.TechTrace.Device.Plc.S71500.Connector { }
// Aliased (ExceptionCode) and named nowhere:
namespace Siemens.TechTrace.Device.Plc.S71500.Exceptions.ExceptionCode { }
namespace Siemens.TechTrace.Device.Plc.S71500.Helper.BrowsingLogic { }
namespace Siemens.TechTrace.Device.Plc.S71500.Interfaces { }
namespace Siemens.TechTrace.Device.Plc.S71500.Interfaces.LanguageInterface { }
namespace Siemens.TechTrace.Device.Plc.S71500.Internal { }
namespace Siemens.TechTrace.Device.Plc.S71500.QueryAttribute { }
namespace Siemens.TechTrace.Device.Plc.S71500.QueryAttribute.Interfaces { }
namespace Siemens.TechTrace.Device.Plc.S71500.ValueDereferencing { }
namespace Siemens.TechTrace.Device.Plc.Services { }
namespace Siemens.TechTrace.Editor.Common.CoreObjectHelper { }
namespace Siemens.TechTrace.Editor.Common.ExportXmlSupport._Helper { }
namespace Siemens.TechTrace.Editor.Common.Infrastructure.DistributedTrace { }
namespace Siemens.TechTrace.Editor.Common.Library { }
namespace Siemens.TechTrace.Editor.Common.Mark { }
namespace Siemens.TechTrace.Editor.Common.TraceConfigurationData { }
namespace Siemens.TechTrace.Editor.Common.TraceManagement { }
namespace Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy.Enums { }
namespace Siemens.TechTrace.Editor.DistributedTrace.Interfaces.Strategy.PropertyAdapterIds { }
namespace Siemens.TechTrace.Editor.Interfaces.Handling { }
namespace Siemens.TechTrace.Editor.Interfaces.Signals { }
