/*
 * Derives the names of a consumer's request and response cover schemas, its instance data blocks
 * and its com block. Schema names join a prefix, the four-byte hex string of the safety data UDT
 * name and, when present, that of the non-safety data UDT name. Consumers using the same UDTs
 * therefore get the same schema names. Every public method throws ArgumentNullException for a null
 * consumer.
 */
using System;
using System.Text;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
	internal class ConsumerNameGenerator : IConsumerNameGenerator
	{
		/// <inheritdoc/>
		public string GetConsumerResponseCoverSchemaName(IFOpcUaConsumer consumer)
		{
			if (consumer == null)
			{
				throw new ArgumentNullException(nameof(consumer));
			}

			return GetSchemaName(consumer, "F_OPC_RESPONSE_");
		}

		/// <inheritdoc/>
		public string GetConsumerRequestCoverSchemaName(IFOpcUaConsumer consumer)
		{
			if (consumer == null)
			{
				throw new ArgumentNullException(nameof(consumer));
			}

			return GetSchemaName(consumer, "F_OPC_REQUEST_");
		}

		private string GetSchemaName(IFOpcUaConsumer consumer, string prefix)
		{
			StringBuilder schemaName = new StringBuilder();

			schemaName.Append(prefix);
			// The result is the prefix plus the hex string of the safety UDT name, for example
			// F_OPC_RESPONSE_ followed by that hex string.
			schemaName.Append(HashCalculator.GetFourByteHexString(consumer.SafetyDataUdt.Name));

			if (consumer.HasNonSafetyDataUdt)
			{
				schemaName.Append("_");
				// The non-safety part is appended after an underscore only when the consumer has a
				// non-safety data UDT.
				schemaName.Append(HashCalculator.GetFourByteHexString(consumer.NonSafetyDataUdt.Name));
			}

			return schemaName.ToString();
		}

		/// <exception cref="ArgumentNullException"><paramref name="consumer"/> is null.</exception>
		public string GetConsumerResponseInstanceName(IFOpcUaConsumer consumer)
		{
			if (consumer == null)
			{
				throw new ArgumentNullException(nameof(consumer));
			}

			StringBuilder instanceName = new StringBuilder();
			// The response instance name is exactly the consumer name.
			instanceName.Append(consumer.Name);

			return instanceName.ToString();
		}

		/// <exception cref="ArgumentNullException"><paramref name="consumer"/> is null.</exception>
		public string GetConsumerRequestInstanceName(IFOpcUaConsumer consumer)
		{
			if (consumer == null)
			{
				throw new ArgumentNullException(nameof(consumer));
			}

			StringBuilder instanceName = new StringBuilder();
			instanceName.Append("F_OPC_UA_REQUEST_IDB_");
			// This name is built from ConsumerIdbName, not from the consumer name.
			instanceName.Append(HashCalculator.GetFourByteHexString(consumer.ConsumerIdbName));

			return instanceName.ToString();
		}

		/// <exception cref="ArgumentNullException"><paramref name="consumer"/> is null.</exception>
		public string GetComBlockName(IFOpcUaConsumer consumer)
		{
			if (consumer == null)
			{
				throw new ArgumentNullException(nameof(consumer));
			}

			StringBuilder blockName = new StringBuilder();

			// For example, consumer Pump yields Pump_COM.
			blockName.Append(consumer.Name);
			blockName.Append("_");
			blockName.Append("COM");

			return blockName.ToString();
		}
	}
}
