/*
 * Declares queries over the IPI types and instances of the interface file, returned as proxies:
 * all instances, the muxable types, and one instance or type by id.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices.IPI.File.Model;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IPI.BL;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.File.Model;
using Siemens.Welrator.Lang.IPI.Utilities.Toggles;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.IPI.File.BL
{
    /// <summary>
    /// The ipi file access service, as its users call it.
    /// </summary>
    public interface IIpiFileAccessService
    {
        IEnumerable<IIpiInstanceProxy> GetIpiInstances();
        IEnumerable<IIpiTypeProxy> GetMuxableIpiTypes();
        /// <summary>
        /// Looks up one instance by the Guid that IIpiInstanceProxy exposes as IpiInstanceId.
        /// </summary>
        IIpiInstanceProxy GetInstanceById(Guid ipiInstanceId);
        /// <summary>
        /// Looks up one type by its Guid IPI type id, the id IpiTypeProxy exposes as IpiTypeId and
        /// uses to find its target counterpart.
        /// </summary>
        IIpiTypeProxy GetTypeById(Guid ipiTypeId);
    }
}
