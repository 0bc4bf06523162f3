/*
 * Wraps a diagnosis-graph logical address behind the RSE hardware interface, with each property
 * reading from and writing to the wrapped address.
 */
namespace Siemens.Welrator.Rse.Logic.Services
{
	internal class RSELogicalAddress : Siemens.Welrator.RSE.Interfaces.Logic.Hardware.ILogicalAddress
	{
		private Siemens.Welrator.SystemDiagnosis.GraphDescription.LogicalAddress m_LogicalAddress;

		public RSELogicalAddress(Siemens.Welrator.SystemDiagnosis.GraphDescription.LogicalAddress logicalAddress)
		{
			this.m_LogicalAddress = logicalAddress;
			return;
		}

		public uint BaseAddress
		{
			get
			{
				return this.m_LogicalAddress.BaseAddress;
			}
			set
			{
				this.m_LogicalAddress.BaseAddress = value;
				return;
			}
		}

		public Siemens.Welrator.Rse.Interfaces.Logic.Hardware.RSEIOType IOType
		{
			get
			{
				// The two IO type enums are cast by numeric value, so their members must keep
				// matching underlying values; a number with no named member passes through
				// unchanged.
				return (Siemens.Welrator.Rse.Interfaces.Logic.Hardware.RSEIOType)this.m_LogicalAddress.IOType;
			}
			set
			{
				this.m_LogicalAddress.IOType = (Siemens.Welrator.SystemDiagnosis.GraphDescription.IOType)value;
				return;
			}
		}

		public ushort Length
		{
			get
			{
				return this.m_LogicalAddress.Length;
			}
			set
			{
				this.m_LogicalAddress.Length = value;
				return;
			}
		}

		public override string ToString()
		{
			// Formats as (base,length,iotype) with the IO type shown as its number, e.g. base 256,
			// length 4 and IO type 1 give "(256,4,1)".
			return "(" + this.BaseAddress.ToString() + "," + this.Length.ToString() + "," + ((ushort)this.IOType).ToString() + ")";
		}
	}
}
