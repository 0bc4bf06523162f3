using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
	#region Using Directives
	#endregion

	/// <summary>
	/// Implementation of IIdentifiedPlcLibraryElementPart,
	/// a library element part together with its part information
	/// </summary>
	internal class IdentifiedPlcLibraryElementPart : IIdentifiedPlcLibraryElementPart
	{
		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		/// <param name="plcLibraryPartInformation"> Information about the part </param>
		/// <param name="part"> The part object </param>
		public IdentifiedPlcLibraryElementPart(PlcLibraryPartInformation plcLibraryPartInformation, ICoreObject part)
		{
			m_PlcLibraryPartInformation = plcLibraryPartInformation;
			m_Part = part;
		}

		#region IIdentifiedPlcLibraryElementPart Members

		public ICoreObject Part
		{
			get
			{
				return m_Part;
			}
			set
			{
				m_Part = value;
			}
		}

		public PlcLibraryPartInformation PartInformation
		{
			get
			{
				return m_PlcLibraryPartInformation;
			}
			set
			{
				m_PlcLibraryPartInformation = value;
			}
		}
		#endregion

		#region private Fields

		private PlcLibraryPartInformation m_PlcLibraryPartInformation;
		private ICoreObject m_Part;
		#endregion
	}
}
