/*
 * Immutable connection data for FlexibleFLinkParametersChanged. The constructor turns the
 * communication GUID into a short hash and the direction flag into text; the other values are
 * stored as given.
 */
using System;
using System.Security.Cryptography;

namespace Siemens.Welrator.Safety.Telemetry.Dto
{
	public sealed class FlexibleFLinkInformation
	{
		public string Id { get; }

		public string OrderNumber { get; }

		public string Direction { get; }

		public int FMonitoringTime { get; }

		public int UdtSizeInBytes { get; }

		public FlexibleFLinkInformation(Guid communicationGuid, string orderNumber, bool isSendDirection, int fMonitoringTime, int udtSizeInBytes)
		{
			Id                    = GetShortHash(communicationGuid);
			OrderNumber           = orderNumber;
			// true gives "Send" and false gives "Receive"; no other value can occur.
			Direction             = isSendDirection ? "Send" : "Receive";
			FMonitoringTime       = fMonitoringTime;
			UdtSizeInBytes        = udtSizeInBytes;
		}

		/// <summary>
		/// Hashes the GUID's 16 bytes with MD5 and keeps the first 8 of the 16 hash bytes.
		/// BitConverter renders them like "AB-01-...", and removing the dashes leaves 16 uppercase
		/// hex characters, identical for the same GUID on every call.
		/// </summary>
		private static string GetShortHash(Guid guid)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hashBytes = md5.ComputeHash(guid.ToByteArray());

				return BitConverter.ToString(hashBytes, 0, hashBytes.Length / 2).Replace("-", "");
			}
		}
	}
}
