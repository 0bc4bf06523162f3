// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel interface ICreateParameterService: marks a create parameter that is served by the create-parameter services.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.Openness.ObjectModel
{
    public interface ICreateParameterService
    {
    }
}
