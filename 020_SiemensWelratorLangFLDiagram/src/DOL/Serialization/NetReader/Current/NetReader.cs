/*
 * Writes one diagram net out through an exchange client: the net's attributes come first, then its
 * labels, parts, free references and wires, each through its own serializer obtained from the net
 * serializer. Create wraps the caller's client in a chain of exchange layers and builds the
 * reader, and Read then walks the net once. Every step folds its success into one boolean with a
 * non-short-circuiting &=, so later steps still run after an earlier one fails. Done ends the
 * visit and drops the client, so only the first Read call does any work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetReader.Current.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateConnectionName.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNumberToPinName.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetReader.Current
{
	/// <summary>
	/// Instances come only from Create, because the constructor is protected, and each instance can
	/// serialize its net a single time.
	/// </summary>
	internal class NetReader : INetReader
	{
		#region private fields

		/// <summary>
		/// Supplies the net being read, the error feedback sink and the serialization scenario.
		/// </summary>
		private readonly IDependency m_Dependency;

		/// <summary>
		/// This is the outermost exchange layer built in Create. It is set to null by Done, and
		/// Read uses that null to detect a reader that has already been used.
		/// </summary>
		private IExchangeFLDContentCurrent m_NetVisitor;

		#endregion

		#region ctor

		/// <summary>
		/// Both arguments are required, and null throws ArgumentNullException before any field is
		/// set.
		/// </summary>
		protected NetReader(IDependency dependency, IExchangeFLDContentCurrent netVisitor)
		{
			if (dependency == null)
				throw new ArgumentNullException("dependency");

			if (netVisitor == null)
				throw new ArgumentNullException("netVisitor");

			m_Dependency = dependency;
			m_NetVisitor = netVisitor;


		}
		#endregion

		#region private properties

		/// <summary>
		/// Resolved through the dependency on every access rather than cached in a field.
		/// </summary>
		private IFLDNet Net
		{
			get
			{
				return m_Dependency.Net;
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// The client's Done result is merged into the return value, and the reference is cleared
		/// afterwards so that a second call does nothing and returns true.
		/// </summary>
		private bool Done()
		{
			bool result = true;

			if (m_NetVisitor != null)
			{
				result &= m_NetVisitor.Done();
				m_NetVisitor = null;
			}

			return result;
		}

		/// <summary>
		/// Each label is written as a reference element through a fresh label serializer. A null
		/// label collection writes nothing and counts as success.
		/// </summary>
		private bool ReadLabels(IExchangeNetCurrent netSerializer)
		{
			bool result = true;

			if (Net.Labels != null)
			{
				foreach (var label in Net.Labels.Values)
				{
					result &= ReadReference((IFLDReference)label, netSerializer.AddLabel());
				}
			}
			return result;
		}

		/// <summary>
		/// The serializer kind comes from the part's type, and the specialised readers run only
		/// when both the part and its serializer match. Any other combination falls back to the
		/// generic ReadPart.
		/// </summary>
		private bool ReadParts(IExchangeNetCurrent netSerializer)
		{
			bool result = true;

			if (Net.Parts != null)
			{
				foreach (var part in Net.Parts.Values)
				{
					IExchangePartCurrent partSerializer = GetPartSerializer(part, netSerializer);
					if(partSerializer is IExchangeInstructionPartCurrent && part is IFLDInstructionPart)
					{
						result &= ReadInstructionPart((IFLDInstructionPart)part, (IExchangeInstructionPartCurrent)partSerializer);
					}
					else if (partSerializer is IExchangeCallPartCurrent && part is IFLDCallPart)
					{
						result &= ReadCallPart((IFLDCallPart)part, (IExchangeCallPartCurrent)partSerializer);
					}
					else
					{
						result &= ReadPart(part, partSerializer);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Writes the common part data in a fixed order: the identity, gate, ENO flag, comment and
		/// layer come first, followed by template values, equation and view info. After that, each
		/// connection that is negated or hidden is flagged by its XML key.
		/// </summary>
		private bool ReadPart(IFLDPart part, IExchangePartCurrent partSerializer)
		{
			bool result = true;

			result &= partSerializer.AddUId(part.UId);
			result &= partSerializer.AddGate(part.GateName);
			result &= partSerializer.AddDisableENO(part.DisableENO);
			result &= partSerializer.AddCommentId(part.CommentId);
			result &= partSerializer.AddLayer(part.Layer.ElementLayer);

			result &= ReadTemplateValues(part, partSerializer);
			result &= ReadEquation(part, partSerializer);

			result &= ReadViewInfo(part, partSerializer);

			foreach(var connection in part.Connections.Values)
			{
				// Parameter pins of a call part are flagged through the call-part-specific
				// methods. A pin counts as a parameter only when its part is a call part and its
				// name is the invalid pin name.
				var isCallPartParameter = IsCallPartParameter(connection);
				if(connection.Negated)
				{
					if(isCallPartParameter)
						result &= ((IExchangeCallPartCurrent)partSerializer).AddNegationForParameterConnection(connection.XMLKey);
					else
						result &= partSerializer.AddNegationForConnection(connection.XMLKey);
				}

				if(!connection.Visible)
				{
					if (isCallPartParameter)
						result &= ((IExchangeCallPartCurrent)partSerializer).AddInvisibleForParameterConnection(connection.XMLKey);
					else
						result &= partSerializer.AddInvisibleForConnection(connection.XMLKey);
				}
			}

			return result;
		}

		/// <summary>
		/// Repeats the common part steps of ReadPart with the call serializer typed directly, so
		/// that no casts are needed. It then adds the call-specific data.
		/// </summary>
		private bool ReadCallPart(IFLDCallPart callPart, IExchangeCallPartCurrent callPartSerializer)
		{
			bool result = true;

			result &= callPartSerializer.AddUId(callPart.UId);
			result &= callPartSerializer.AddGate(callPart.GateName);
			result &= callPartSerializer.AddDisableENO(callPart.DisableENO);
			result &= callPartSerializer.AddCommentId(callPart.CommentId);
			result &= callPartSerializer.AddLayer(callPart.Layer.ElementLayer);

			result &= ReadTemplateValues(callPart, callPartSerializer);
			result &= ReadEquation(callPart, callPartSerializer);

			result &= ReadViewInfo(callPart, callPartSerializer);

			foreach (var connection in callPart.Connections.Values)
			{
				var isCallPartParameter = IsCallPartParameter(connection);
				if (connection.Negated)
				{
					if (isCallPartParameter)
						result &= callPartSerializer.AddNegationForParameterConnection(connection.XMLKey);
					else
						result &= callPartSerializer.AddNegationForConnection(connection.XMLKey);
				}

				if (!connection.Visible)
				{
					if (isCallPartParameter)
						result &= callPartSerializer.AddInvisibleForParameterConnection(connection.XMLKey);
					else
						result &= callPartSerializer.AddInvisibleForConnection(connection.XMLKey);
				}
			}

			result &= CheckCallBoxType(callPart);

			// Written as 0 when the part has no block interface.
			result &= callPartSerializer.AddBlockInterfaceInfoIdentRefId(((IIdent)callPart.BlockIF)?.RefId ?? 0);

			// The callee and the instance reference are written inside the call part element.
			// GetCalleeAndInstanceReferences keeps them out of the net's separate reference list,
			// so that they are not written twice.
			if (callPart.CodeBlock != null)
			{
				result &= ReadReference(callPart.CodeBlock, callPartSerializer.AddCalleeReference());
			}

			if (callPart.DataBlock != null)
			{
				result &= ReadReference(callPart.DataBlock, callPartSerializer.AddInstanceReference());
			}

			return result;
		}

		/// <summary>
		/// Unlike ReadPart, this path writes no gate name and no template values, but it does write
		/// the instance reference, the instruction ident and the EN and ENO values.
		/// </summary>
		private bool ReadInstructionPart(IFLDInstructionPart instructionPart, IExchangeInstructionPartCurrent instructionPartSerializer)
		{
			bool result = true;

			result &= instructionPartSerializer.AddUId(instructionPart.UId);
			result &= instructionPartSerializer.AddDisableENO(instructionPart.DisableENO);
			result &= instructionPartSerializer.AddCommentId(instructionPart.CommentId);
			result &= instructionPartSerializer.AddLayer(instructionPart.Layer.ElementLayer);

			result &= ReadEquation(instructionPart, instructionPartSerializer);

			result &= ReadViewInfo(instructionPart, instructionPartSerializer);

			foreach (var connection in instructionPart.Connections.Values)
			{
				var isCallPartParameter = IsCallPartParameter(connection);
				if (connection.Negated)
				{
					if (isCallPartParameter)
						result &= ((IExchangeCallPartCurrent)instructionPartSerializer).AddNegationForParameterConnection(connection.XMLKey);
					else
						result &= instructionPartSerializer.AddNegationForConnection(connection.XMLKey);
				}

				if (!connection.Visible)
				{
					if (isCallPartParameter)
						result &= ((IExchangeCallPartCurrent)instructionPartSerializer).AddInvisibleForParameterConnection(connection.XMLKey);
					else
						result &= instructionPartSerializer.AddInvisibleForConnection(connection.XMLKey);
				}
			}

			var self = instructionPart;
			if (self.DataBlock != null)
			{
				result &= ReadReference(self.DataBlock, instructionPartSerializer.AddInstanceReference());
			}

			// A missing generic interface is written as ident 0.
			result &= instructionPartSerializer.AddInstructionIdentRefId(((IIdent)self.GenericInterface)?.RefId ?? 0);
			// An unset EN or ENO value is written as the default value of its type.
			result &= instructionPartSerializer.AddEn(self.EN.GetValueOrDefault());
			result &= instructionPartSerializer.AddEno(self.ENO.GetValueOrDefault());

			return result;
		}

		/// <summary>
		/// View info is written only for routed nets, so an unrouted net loses any part geometry it
		/// holds.
		/// </summary>
		private bool ReadViewInfo(IFLDPart part, IExchangePartCurrent partSerializer)
		{
			bool result = true;

			if ((part?.ViewInfo != null) && Net.Routed)
			{
				IFLDViewInfo vi = part.ViewInfo;
				result &= partSerializer.AddViewInfo(vi.Start, vi.Height, vi.Width, vi.XPos, vi.YPos);
			}

			return result;
		}

		/// <summary>
		/// Writes the three template kinds in order: cardinalities first, then types, then
		/// operations. Each kind is skipped unless the part's attributes report that it is present.
		/// </summary>
		private static bool ReadTemplateValues(IFLDPart part, IExchangePartCurrent partSerializer)
		{
			bool result = true;

			if (part?.PartAttributes?.HasCardinalities == true)
			{
				foreach (KeyValuePair<string, string> kvp in part.PartAttributes.CardinalityTemplateDict)
				{
					int parsedValue;
					// A value that does not parse sets the result to false, but the cardinality is
					// still added with the value 0 that TryParse leaves behind. For example, a
					// value of "abc" is written as 0.
					result &= int.TryParse(kvp.Value, out parsedValue);
					result &= partSerializer.AddTemplateCardinality(kvp.Key, parsedValue);
				}
			}

			if (part?.PartAttributes?.HasTypes == true)
			{
				foreach (KeyValuePair<string, string> kvp in part.PartAttributes.TypeTemplateDict)
				{
					string templateTypeName = kvp.Key;
					// Whether automatic mode is active and which operand software type applies are
					// both looked up by the template type name. The dictionary value itself is not
					// used.
					bool isAutomatic = part.PartAttributes.IsAutoModeIsActivatedForTemplateType(templateTypeName);
					Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType operandSoftwareType = part.PartAttributes.GetOperandSoftwareType(templateTypeName);
					result &= partSerializer.AddTemplateType(templateTypeName, operandSoftwareType, isAutomatic);
				}
			}

			if (part?.PartAttributes?.HasOperations == true)
			{
				foreach (KeyValuePair<string, string> kvp in part.PartAttributes.OperationTemplateValues)
					result &= partSerializer.AddTemplateOperation(kvp.Key, kvp.Value);
			}

			return result;
		}

		/// <summary>
		/// Only parts whose attributes support an equation write one, together with its validity
		/// flag.
		/// </summary>
		private static bool ReadEquation(IFLDPart part, IExchangePartCurrent partSerializer)
		{
			bool result = true;

			if (part?.PartAttributes?.SupportsEquation == true)
			{
				// The return value of AddEquation is combined into the result. A missing equation
				// text is written as an empty string.
				result &= partSerializer.AddEquation(part.PartAttributes.EquationValid, part.PartAttributes.Equation ?? string.Empty);
			}

			return result;
		}

		private bool CheckCallBoxType(IFLDCallPart callPart)
		{
			bool result = true;
			if (callPart != null)
			{
				IBlockInterfaceInfoInternal blockIF = (IBlockInterfaceInfoInternal)callPart.BlockIF;

				if (callPart.DataBlock == null)
				{
					return result;
				}

				IIdent dbIdent = callPart.DataBlock.Ident;

			}
			return result;
		}

		/// <summary>
		/// The instruction type is tested first, so a part that matches both the instruction and
		/// the call interfaces gets an instruction serializer.
		/// </summary>
		private static IExchangePartCurrent GetPartSerializer(IFLDPart part, IExchangeNetCurrent netSerializer)
		{
			IExchangePartCurrent result;

			if (part is IFLDInstructionPart)
			{
				result = netSerializer.AddInstructionPart();
			}
			else if (part is IFLDCallPart)
			{
				result = netSerializer.AddCallPart();
			}
			else
			{
				result = netSerializer.AddPart();
			}

			return result;
		}

		/// <summary>
		/// Requires both a call view and no instruction view of the owning part, so instruction
		/// parts never count. The pin name must also equal the invalid pin name.
		/// </summary>
		private static bool IsCallPartParameter(IFLDPartConnection con)
		{
			return (con.Part != null) && (con.Part.AsCallPart != null) && (con.Part.AsInstructionPart == null) &&
				   (con.UId.Name == PlcLanguages.BlockLogic.FLDiagram.PinNames.Invalid);
		}

		/// <summary>
		/// Each remaining net reference gets its own reference serializer from the net serializer.
		/// </summary>
		private bool ReadReferences(IExchangeNetCurrent netSerializer)
		{
			bool result = true;
			foreach (var reference in GetReferencesForReferenceList())
			{
				result &= ReadReference(reference, netSerializer.AddReference());
			}

			return result;
		}
		/// <summary>
		/// Evaluated lazily: the list of references to skip is built only when enumeration starts,
		/// so it reflects the parts present at that moment.
		/// </summary>
		private IEnumerable<IFLDReference> GetReferencesForReferenceList()
		{
			if (Net.References != null)
			{
				// Contains compares against the references collected from parts. Any reference
				// used as a callee or instance by some part is left out here, because ReadCallPart
				// or ReadInstructionPart already writes it.
				IList<IFLDReference> referencesToIgnore = GetCalleeAndInstanceReferences();
				foreach (var reference in Net.References.Values)
				{
					if (!referencesToIgnore.Contains(reference))
						yield return reference;
				}
			}
		}

		/// <summary>
		/// Treats a null Net.Parts as having no parts, like ReadParts.
		/// </summary>
		private IList<IFLDReference> GetCalleeAndInstanceReferences()
		{
			IList<IFLDReference> result = new List<IFLDReference>();
			if (Net.Parts == null)
				return result;
			foreach (var part in Net.Parts.Values)
			{
				// Instruction parts contribute only their instance reference, while call parts
				// contribute both the instance and the callee.
				if (part is IFLDInstructionPart)
				{
					IFLDInstructionPart instructionPart = part.AsInstructionPart;

					if (instructionPart.DataBlock != null)
					{
						result.Add(instructionPart.DataBlock);
					}
				}
				else if (part is IFLDCallPart)
				{
					IFLDCallPart callPart = part.AsCallPart;

					if (callPart.DataBlock != null)
					{
						result.Add(callPart.DataBlock);
					}

					if (callPart.CodeBlock != null)
					{
						result.Add(callPart.CodeBlock);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// A null wire collection writes nothing and counts as success.
		/// </summary>
		private bool ReadWires(IExchangeNetCurrent netSerializer)
		{
			bool result = true;
			if (Net.Wires != null)
			{
				foreach (IFLDWire wire in Net.Wires.Values)
				{
					result &= ReadWire(wire, netSerializer.AddWire());
				}
			}

			return result;
		}

		/// <summary>
		/// Checks the wire's shape, writes its identity, powerline flag and layer, then writes one
		/// entry per connection and finally its view info. A structural problem throws a
		/// WireException instead of returning false.
		/// </summary>
		private bool ReadWire(IFLDWire wire, IExchangeWireCurrent wireSerializer)
		{
			bool result = true;

			// Only a powerline may have fewer than two connections. For example, an ordinary wire
			// with one connection throws, and the message names the entity or operand at that end
			// if one can be found.
			if (!wire.Powerline && (wire.Connections.Count <= 1))
			{
				throw new NetElement.WireException(BuildWireConnectionErrorMessage(wire));
			}

			result &= wireSerializer.AddUId(wire.UId);
			result &= wireSerializer.AddIsPowerline(wire.Powerline);
			result &= wireSerializer.AddLayer(wire.Layer.ElementLayer);

			foreach (IFLDWireConnection con in wire.Connections)
			{
				// A reference end is written only by its identity, while a part end needs the
				// pin's XML key and the part's identity.
				if (con is IFLDReference)
				{
					IFLDReference reference = (IFLDReference)con;
					result &= wireSerializer.AddConnectionToReference(reference.UId);
				}
				else
				{
					IFLDPartConnection partConnection = (IFLDPartConnection)con;
					IFLDPart part = partConnection.Part;

					// Open-branch connections skip this check, because they may have no owning
					// part.
					if (!partConnection.IsOpenBranch)
					{
						// check if part contains connection
						if ((part == null) || (!part.Connections.Contains(partConnection)))
						{
							throw new NetElement.WireException("The wire (UId: " + wire.UId + ") tries to write a " +
								"connection to the XML that's not attached to a part or the part does not know " +
								"the connection." + " That can't be right. Connection name: " +
								partConnection.UId + "//" + ((partConnection.XMLKey == null) ? string.Empty : partConnection.XMLKey));
						}
					}

					string connName = partConnection.XMLKey;
					// Connections without a part are written with part id 0.
					int partId = (part != null) ? part.UId : 0;

					if (IsCallPartParameter(partConnection))
					{
						result &= wireSerializer.AddConnectionToCallPartParameter(connName, partId, partConnection.CommentId, null);
					}
					else
					{
						result &= wireSerializer.AddConnectionToPart(connName, partId, partConnection.CommentId, null);
					}
				}
			}

			// and add a viewinfo
			if (wire.ViewInfo != null || wire.Powerline)
			{
				var vi = wire.ViewInfo;

				// Powerlines may have no viewinfo. In this case we need to add a standard one
				if (wire.Powerline && vi == null)
				{
					// Only Start is set on this default, and the remaining view info values keep
					// their defaults.
					vi = new ViewInfo { Start = true };
				}

				// no viewinfo available
				if (vi == null)
				{
					result = false;
					m_Dependency.ErrorFeedback.LogWireError(ErrorKind.NotExpectedXMLNode,
						ErrorFeedbackExtension.GetNewExtendedErrorInfo(
						    wireUId: (int?) wire.UId,
						    xMLNode: "ViewInfo"));
				}
				else
				{
					result &= wireSerializer.AddViewInfo(vi.Start, vi.Height, vi.Width, vi.XPos, vi.YPos);
				}
			}

			return result;
		}

		/// <summary>
		/// A wire with zero connections, or one whose single end yields no name, gets the generic
		/// message. For a single connection, a missing-output-pin text is preferred over an
		/// invalid-operand text.
		/// </summary>
		private string BuildWireConnectionErrorMessage(IFLDWire wire)
		{
			string result = "Inconsistencies found with the instruction parameter names.";
			if (wire.Connections.Count == 1)
			{
				string missingOutputPinMessage = GetMissingOutputPinMessage(wire.Connections[0]);
				if (!string.IsNullOrEmpty(missingOutputPinMessage))
				{
					return missingOutputPinMessage;
				}

				string invalidOperandMessage = GetInvalidReferenceMessage(wire.Connections[0]);
				if (!string.IsNullOrEmpty(invalidOperandMessage))
				{
                    return invalidOperandMessage;
                }
			}
			return result;
		}

		/// <summary>
		/// Returns an empty string when no entity name can be found, which makes the caller fall
		/// through to the next message.
		/// </summary>
		private string GetMissingOutputPinMessage(IFLDWireConnection connection)
		{
			string entityName = GetEntityName(connection);
			if (!string.IsNullOrEmpty(entityName))
			{
				return " The output pin connecting to the " + entityName + " is missing.";
			}
			return string.Empty;
		}

		private string GetInvalidReferenceMessage(IFLDWireConnection connection)
		{
			string operandName = GetOperandName(connection);
			if (!string.IsNullOrEmpty(operandName))
			{
				return "Operand '" + operandName + "' is not valid for this instruction.";
            }
			return string.Empty;
		}

		/// <summary>
		/// The display name is written only for references without an ident, and null is passed
		/// when an ident exists. A missing ident is written as ref id 0.
		/// </summary>
		private bool ReadReference(IFLDReference reference, IExchangeReferenceCurrent referenceSerializer)
		{
			bool result = true;

			result &= referenceSerializer.AddUId(reference.UId);
			result &= referenceSerializer.AddIdentRefId(reference?.Ident?.RefId ?? 0);
			result &= referenceSerializer.AddDisplayName(reference.Ident == null ? reference.DisplayName : null);
			result &= referenceSerializer.AddConversionType(reference.ConversionType);
			result &= referenceSerializer.AddLayer(reference.Layer.ElementLayer);

			return result;
		}
		/// <summary>
		/// The name is written only when it is not null, and the ref id and UId only when they are
		/// nonzero. Language and the routed flag are always written.
		/// </summary>
		private bool ReadNetAttributes(IExchangeNetCurrent netSerializer)
		{
			bool result = true;

			if (Net.Name != null)
			{
				result &= netSerializer.AddName(Net.Name);
			}
			result &= netSerializer.AddLang(Net.Language);
			result &= netSerializer.AddRouted(Net.Routed);
			if (Net.RefId != 0)
			{
				result &= netSerializer.AddRefId(Net.RefId);
			}
			if (Net.UId != 0)
			{
				result &= netSerializer.AddUId(Net.UId);
			}
			return result;
		}

		/// <summary>
		/// Only works for a Connection instance, and any other connection type yields an empty
		/// string. The label is chosen in this order: an LREF call uses its instruction's interface
		/// name, a non-polymorphic call part uses its callee's display name, and anything else uses
		/// the gate name. An empty name at any of these steps returns an empty string without
		/// trying the next.
		/// </summary>
		private string GetEntityName(IFLDWireConnection connection)
		{
			var currentPart = (connection as Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Connection)?.Part;

			if (currentPart == null)
			{
				return string.Empty;
			}

			if (currentPart.IsLREFCall)
			{
				string instructionName = currentPart.AsInstructionPart?.GenericInterface?.Name;
				if (string.IsNullOrEmpty(instructionName))
				{
					return string.Empty;
				}

				return "instruction '" + instructionName + "'";
			}

			if (!(currentPart is PolymorphicPart) && (currentPart.AsCallPart != null))
			{
				string functionName = currentPart.AsCallPart.CodeBlock?.DisplayName;
				
				if(string.IsNullOrEmpty(functionName))
				{
					return string.Empty;
				}

				return "function call '" + functionName + "'";
			}

			string gateName = currentPart.GateName;
			if (string.IsNullOrEmpty(gateName))
			{
				return string.Empty;
			}

			return "instruction '" + gateName + "'";
		}

		/// <summary>
		/// Only works for a Reference instance, and any other connection type or a missing name
		/// gives an empty string.
		/// </summary>
		private string GetOperandName(IFLDWireConnection connection)
		{
			string reference = (connection as Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Reference)?.DisplayName;
			if (!string.IsNullOrEmpty(reference))
			{
				return reference;
			}
			return string.Empty;
		}

		#endregion

		#region public methods

		/// <summary>
		/// Each step wraps the client built so far in a new exchange layer. The logger created last
		/// is therefore the client that the reader talks to directly, and the caller's original
		/// client ends up innermost.
		/// </summary>
		public static INetReader Create(IFLDNet net,
										IErrorFeedback errorFeedback,
										IExchangeFLDContentCurrent exchangeClient,
										SerializationSzenario szenario)
		{
			// The ident manager and the compile unit ref id come from the net's own dependency, so
			// the net must already have a dependency and a compile unit.
			var identManager = net.Dependency.IdentManager;
			exchangeClient = new FLDUpdateConnectionNameCurrent(exchangeClient, errorFeedback, szenario, identManager, Siemens.Welrator.Lang.FLDiagram.DOL.Gates.GateLib.Instance, net.Dependency.CompileUnit.RefID);

			exchangeClient = new FLDCREFPinNumberToPinNameCurrent(errorFeedback, exchangeClient,
				identManager, szenario);

            exchangeClient = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current.FLDCheckUnconnectedConnections(Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current.CheckPosition.BeforeUpdate, net, exchangeClient, errorFeedback, szenario);

			exchangeClient = new Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckLayerOfWires.Current.FLDCheckLayerOfWires(
                    Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current.CheckPosition.BeforeUpdate, net, exchangeClient, errorFeedback, szenario);

            exchangeClient = FLDLoggerCurrent.Create(errorFeedback, exchangeClient, szenario, "NetReader", identManager: identManager, compileUnitRefId: net.Dependency.CompileUnit.RefID);

			// The error feedback is passed as a delegate that returns the instance captured here.
			return new NetReader(new Dependency.Dependency(net, () => errorFeedback, szenario), exchangeClient);
		}

		/// <summary>
		/// Returns false and logs NodeNotFound when the client has already been released, for
		/// example on a second call. Otherwise it returns true only if every write and the final
		/// Done succeed.
		/// </summary>
		public bool Read()
		{
			bool result = false;

			if (m_NetVisitor != null)
			{
				result = true;

				// An empty net writes no net element except in the text scenario. Done still runs,
				// so the client is always closed.
				if (!CheckForEmptyFldNet.IsNetEmptyForXML(Net) || (m_Dependency.Szenario == SerializationSzenario.TextFLD))
				{
					IExchangeNetCurrent netSerializer = m_NetVisitor.AddNet();

					// Parts are written before the free references, so the references filtered out
					// as callees and instances have already appeared inside their parts. Wires
					// come last and refer to parts and references by UId.
					result &= ReadNetAttributes(netSerializer);

					result &= ReadLabels(netSerializer);
					result &= ReadParts(netSerializer);
					result &= ReadReferences(netSerializer);
					result &= ReadWires(netSerializer);
				}

				result &= Done();
			}
			else
			{
				m_Dependency.ErrorFeedback.LogNetError(ErrorKind.NodeNotFound);
			}

			return result;
		}
		#endregion
	}
}
