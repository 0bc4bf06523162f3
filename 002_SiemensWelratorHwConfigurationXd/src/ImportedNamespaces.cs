// Files of part 002 outside src/Acf/ import these namespaces of the program and of the framework, and no
// public type is known in them (part 001 declares them empty, which does not carry over to a part that
// references it): they are declared empty here so that the imports resolve.
namespace Siemens.Welrator.HwConfiguration.Basics.Contracts { }
namespace Siemens.Automation.Basics.Diagnostics { }
namespace Siemens.Automation.CommonServices.Diagnostics { }
namespace Siemens.Automation.CommonServices.Logging { }
namespace Siemens.Automation.DomainServices.Interfaces { }
namespace Siemens.Automation.UI.Controls.Grid.Internal { }
namespace Siemens.Welrator.HwConfiguration.Basics.Attributes { }
namespace Siemens.Welrator.HwConfiguration.Basics.CommonInterface { }
namespace Siemens.Welrator.HwConfiguration.Basics.Model { }
namespace Siemens.Welrator.HwConfiguration.IntItf { }
namespace Siemens.Welrator.HwConfiguration.Meta { }
