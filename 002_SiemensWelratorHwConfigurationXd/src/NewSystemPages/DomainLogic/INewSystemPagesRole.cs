/*
 * A CPU's system web pages as one role: a switch that turns the pages on or off, and read-only
 * values for their address, firmware version and web server state.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System;
using Local = Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Resource;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages
{
    internal interface INewSystemPagesRole
    {
        /// <summary>
        /// The only member with a setter; the others can only be read.
        /// </summary>
        bool EnableSystemWebPages { get; set; }

        string AddressNewSystemPages { get;}

        MultiLanguageString FirmwareVersion { get;}

        bool EnableWebServerViaIpAddressStatus { get;}

        bool IsWebServerActivted { get;}
    }
}
