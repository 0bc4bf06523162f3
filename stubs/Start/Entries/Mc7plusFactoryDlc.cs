// Stands in for the host framework's DLC configuration of the MC7plus code generator's factory (028's Factory, a class
// of no DLC base): the factory as the DLC its callers load under 035's StringDefs id Mc7plusFactory (011's know-how
// protection service, 004's compilers; the id under Siemens.Welrator.* finds it by the rules of Dlc.ByRule).
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus;

namespace Start.Entries
{
    [DlcServiceId("Siemens.Simatic.PlcLanguages.MC7plus.Factory")]
    public sealed class Mc7plusFactoryDlc : Factory, IDlc
    {
        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => typeof(Factory).FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        /// <summary>The factory keeps no state: one instance serves every context.</summary>
        public IDlc Clone(IWorkingContext workingContext) => this;
    }
}
