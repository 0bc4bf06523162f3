/*
 * Named block record for one CPU and block number, with no data of its own; the constructor
 * rejects a null CPU.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class QAnalogConvertBlockInformation : NamedBlockInformationBase
	{
		public QAnalogConvertBlockInformation(IFCpu fCpu, int blockNumber)
		{
			if (fCpu == null)
			{
				throw new ArgumentNullException(nameof(fCpu));
			}
			this.FCpu = fCpu;
			this.BlockNumber = blockNumber;
		}
	}
}
