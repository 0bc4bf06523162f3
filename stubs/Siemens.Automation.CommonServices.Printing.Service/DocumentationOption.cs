// Stands in for the host framework's Siemens.Automation.CommonServices.Printing.Service enum DocumentationOption:
// the flags of what an object's printout can hold (content forms, sections, which documentation attributes).
using System;

namespace Siemens.Automation.CommonServices.Printing.Service
{
    [Flags]
    public enum DocumentationOption
    {
        Parts = 0x1,
        Wiring = 0x2,
        Textual = 0x4,
        IncludeGotoTargets = 0x8,
        SupportTextOutput = 0x10,
        SingleOmmittableSection = 0x20,
        SingleNotOmmittableSection = 0x40,
        DocumentationAttributeAll = 0x80,
        DocumentationAttributeObsolete = 0x100,
        DocumentationAttributeSelection = 0x200,
        DocumentationAttributeBasicSubset = 0x400,
        DocumentationAttributeBasicSubsetFolder = 0x800,
        All = Parts | Wiring | IncludeGotoTargets,
    }
}
