/*
 * Declares a single factory method that builds the communication-mode info for one hardware
 * target.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    internal interface IOmsCommunicationInfoFactory
    {
        /// <summary>
        /// Takes the target the info belongs to and returns an object whose mode is read and set
        /// through the info interface.
        /// </summary>
        IOmsCommunicationInfo Create(IHwTarget hwTarget);
    }
}
