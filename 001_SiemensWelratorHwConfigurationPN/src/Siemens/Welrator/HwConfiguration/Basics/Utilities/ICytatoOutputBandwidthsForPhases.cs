using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface ICytatoOutputBandwidthsForPhases
    {
        int InputBandwidth { get; set; }

        int Phase { get; set; }

        int OutputBandwidth { get; set; }
    }
}
