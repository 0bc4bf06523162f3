// Files of part 002 under src/Acf/ import these namespaces of the program and of the framework, and no
// public type is known in them (part 001 declares them empty, which does not carry over to a part that
// references it): they are declared empty here so that the imports resolve.
namespace Siemens.Automation.Basics.Utilities { }
namespace Siemens.Automation.CommonServices.Logging { }
namespace Siemens.Automation.DomainServices.Interfaces { }
namespace Siemens.Automation.ObjectFrame.Core { }
namespace Siemens.Welrator.HwConfiguration.Basics.Actions { }
namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Properties { }
namespace Siemens.Welrator.HwConfiguration.Basics.CommonInterface { }
namespace Siemens.Welrator.HwConfiguration.Basics.Constants { }
namespace Siemens.Welrator.HwConfiguration.Basics.Data { }
namespace Siemens.Welrator.HwConfiguration.Basics.Diagnostics { }
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Resources { }
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model { }
namespace Siemens.Welrator.HwConfiguration.UI { }
namespace Siemens.Welrator.Hwcn.Basics.Utilities { }
