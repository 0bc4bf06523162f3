/*
 * Supplies the icon for a block tied to a related name adapter, and is browsable only when that
 * adapter reports a linked block. The block it resolves comes from the CPU's failsafe program
 * rather than from the related adapter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.DataBinding;

namespace Siemens.Welrator.Safety.UI
{
    internal class FobIconAdapter : IconToBlockAdapterBase
    {
        private readonly IFCpu m_FCpu;
        internal FobIconAdapter(IPropertyAdapter relatedBlockAdapter, string name, IIconService iconService,
            Size iconSize, IFCpu fCpu) : base(relatedBlockAdapter, name, iconService, iconSize)
        {
            if (fCpu == null) { throw new ArgumentNullException("fCpu"); }
            m_FCpu = fCpu;
        }

        public override bool Browsable
        {
            get
            {
                object relatedAdapter = GetRelaitedAdapter;
                // The related adapter must be a FobNameAdapter, since it is cast to that type
                // whenever it is not null.
                if (relatedAdapter != null && ((FobNameAdapter)relatedAdapter).FobIsAvailable()) return true;
                return false;
            }
        }

        public override ICoreObject GetCurrentBlockFromRelaitedAdapter()
        {
            ICoreObject currentBlockCoreObject = null;
            // Runtime groups are scanned in order; the first with a valid block supplies its
            // safety main caller's core object, and null is returned when none has one.
            foreach (IFRuntimegroup currentRuntimeGroup in m_FCpu.FailsafeProgram.Runtimegroups)
            {
                if (currentRuntimeGroup.HasValidFob)
                {
                    currentBlockCoreObject = currentRuntimeGroup.MainBlocks.SafetyMainCaller.ExtractEncapsulatedCoreObject();
                    break;
                }
            }
            return currentBlockCoreObject;
        }
    }
}
