// Namespaces of part 001 that files of the PLC-languages group import (using) and name no type from: 001 declares
// them empty too, but an empty namespace does not reach a referencing assembly, so they are declared here as well.
namespace Siemens.Welrator.HwConfiguration.Basics.HwObject { }
namespace Siemens.Welrator.HwConfiguration.Basics.Model { }
