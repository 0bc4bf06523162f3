/*
 * Hosts a StructureItemStateProvider as a DLC. Attach creates the provider after the base attach,
 * and Detach drops it before the base detach. GetStructureItemState forwards to it, so calls
 * belong between Attach and Detach.
 */
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL
{
	internal class StructureItemStateProviderDlc : DlcBase, IStructureItemStateProvider
	{
		private IStructureItemStateProvider m_StructureItemStateProvider;

		protected override void Attach()
		{
			base.Attach();
			m_StructureItemStateProvider = new StructureItemStateProvider();
		}

		protected override void Detach()
		{
			m_StructureItemStateProvider = null;
			base.Detach();
		}

		//implementation IStructureItemStateProvider
		IStructureItemState IStructureItemStateProvider.GetStructureItemState(IStructureItem structureItem)
		{
			// The field holds the provider only between Attach and Detach.
			return m_StructureItemStateProvider.GetStructureItemState(structureItem);
		}
	}
}
