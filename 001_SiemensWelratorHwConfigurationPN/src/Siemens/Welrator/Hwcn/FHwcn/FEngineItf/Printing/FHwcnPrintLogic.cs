using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;

namespace Siemens.Welrator.Hwcn.FHwcn.FEngineItf.Printing
{
    /// <summary>
    /// The DLC that gives the safety printing (069's FailsafeContentExtractor) the print tree of an F-CPU's hardware
    /// configuration: a "Master" node for the controller, made by the safety printing's print server (its nodes and
    /// elements), with the elements its callers read; the members no caller in the tree reaches are not written.
    /// </summary>
    public sealed class FHwcnPrintLogic : IDlc, IFailsafePrintClient
    {
        private const string PrintServer = "Siemens.Welrator.Safety.Printing.FHwcn.FailsafePrintServer";

        private IWorkingContext m_WorkingContext;

        public string ClassName => GetType().FullName;

        public IWorkingContext WorkingContext => m_WorkingContext;

        public PreDetachResults CanUnload => PreDetachResults.OK;

        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            return true;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            m_WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            var clone = new FHwcnPrintLogic();
            clone.Attach(workingContext);
            return clone;
        }

        /// <summary>
        /// The print tree of the controller (the print control): its "Master" node with the controller's name; null where the
        /// print control is no object or the print server does not load.
        /// </summary>
        public object GetPrintData(object printControl)
        {
            var controller = printControl as ICoreObject;
            var printServer = m_WorkingContext?.DlcManager.Load(PrintServer, false) as IFailsafePrintServer;
            if (controller == null || printServer == null)
            {
                return null;
            }
            IPrintNode master = printServer.CreatePrintNode("Master");
            master.Add(printServer.CreatePrintElement("Name", "Name", controller.GetName()));
            return master;
        }
    }
}
