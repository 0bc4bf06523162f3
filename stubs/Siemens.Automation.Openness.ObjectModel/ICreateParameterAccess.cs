// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ICreateParameterAccess: how a create parameter is published: its publication provider and the feature tokens it needs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ICreateParameterAccess
    {
        IPublicationProvider CreatePublicationProvider { get; }
        IEnumerable<string> MandatoryFeatureTokens { get; }
    }
}
