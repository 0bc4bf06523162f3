/*
 * Describes a channel driver block by CPU, block number and channel type. When the channel type
 * object is valid, identity also covers its direction, data type and the qualifier flag. When it
 * is not valid, equality falls back to CPU and block number only.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class ChannelDriverBlockInformation
		: NamedBlockInformationBase, ILibraryInformationObjectWithInvalidGettingCoreObject
	{
		/// <summary>
		/// The channel type is read as IFObject only for its IsValid flag, which chooses between
		/// the full and the reduced comparison below.
		/// </summary>
		private IFObject FChannelTypeFOject => (IFObject) this.FChannelType;
		public IFChannelType FChannelType { get; }
		public bool NeedChannelQualifiers { get; }

		public ChannelDriverBlockInformation(IFChannelType channelType, IFCpu fCpu, int blockNumber, bool needsChannelQualifier)
		{
			if (channelType == null)
			{
				throw new ArgumentNullException(nameof(channelType));
			}
			if (fCpu == null)
			{
				throw new ArgumentNullException(nameof(fCpu));
			}
			this.NeedChannelQualifiers = needsChannelQualifier;
			this.FChannelType = channelType;
			this.FCpu = fCpu;
			this.BlockNumber = blockNumber;
		}

		public override bool HasAllRequiredData() => base.HasAllRequiredData() && this.FChannelType != null;

		/// <summary>
		/// For an invalid channel type, the direction hash is the ELSE one and DataType is not read
		/// at all.
		/// </summary>
		internal override int GetIdentificator() 
			=> !FChannelTypeFOject.IsValid 
				? (base.GetIdentificator() ^ GetHashedDirectionType() ^ this.NeedChannelQualifiers.GetHashCode()).GetHashCode() 
				: base.GetIdentificator() ^ GetHashedDirectionType() ^ this.FChannelType.DataType.GetHashCode() ^ this.NeedChannelQualifiers.GetHashCode();

		protected override bool ObjectEquals(LibElementInformationBase other) => FChannelTypeFOject.IsValid ? base.ObjectEquals(other) &&
		        this.GetToCompare<ChannelDriverBlockInformation>(other).FChannelType.IsInput == this.FChannelType.IsInput &&
		        this.GetToCompare<ChannelDriverBlockInformation>(other).FChannelType.IsOutput == this.FChannelType.IsOutput &&
		        this.GetToCompare<ChannelDriverBlockInformation>(other).NeedChannelQualifiers == this.NeedChannelQualifiers
			: base.ObjectEquals(other);

		/// <summary>
		/// Input is checked before output, so a type flagged as both hashes as IN. An invalid or
		/// directionless type gives the ELSE hash.
		/// </summary>
		private int GetHashedDirectionType()
		{
			if (FChannelTypeFOject.IsValid)
			{
				if (this.FChannelType.IsInput)
				{
					return "IN".GetHashCode();
				}
				if (this.FChannelType.IsOutput)
				{
					return "OUT".GetHashCode();
				}
			}

			return "ELSE".GetHashCode();
		}


		public bool IsValid() => FChannelTypeFOject.IsValid;

	}
}
