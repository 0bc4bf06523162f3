/*
 * Works out which cross-reference locations the idents used by one STL statement should carry,
 * compares them with what those idents currently report, and writes back any that differ.
 * GetExpectedLocations gathers candidates from the label, operands, indirect ident, call info,
 * data-type reference and token infos into one dictionary keyed by ident RefId, all through the
 * shared AddLocation callback. GetExpectedLocationsDifferentToCurrentLocations keeps only entries
 * whose current location for the same net and UId is missing or unequal. UpdateXRefLocations
 * pushes each of those through IIdent.UpdateLocation.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLXRef
{
	using System;
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
	using Siemens.Welrator.Lang.CrossReference.DOLExternal;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
	using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
	using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
	using Siemens.Welrator.PlcLanguages.PLInterface;
	using Siemens.Welrator.PlcLanguages.PLInternal;
	using AwlTables = Compiler.Awl.AwlTables;

	/// <summary>
	/// Works on one statement per instance; nothing is cached, so every call recomputes from the
	/// statement's current state.
	/// </summary>
	internal class STLXRefUpdate
	{
		private readonly IAwlStatement m_Statement;

		/// <summary>
		/// May be null; the constructor does not check it, and GetExpectedLocations then returns an
		/// empty result.
		/// </summary>
		private readonly ICompileUnit m_CompileUnit;

		/// <summary>
		/// Used only when no compile unit is present; otherwise NetID reads the compile unit's
		/// RefID.
		/// </summary>
		private int m_NetID;

		/// <summary>
		/// Only the statement is required. The compile unit can be null, which turns all
		/// expected-location queries into empty results.
		/// </summary>
		public STLXRefUpdate(IAwlStatement statement, ICompileUnit compileUnit, int netID)
		{
			if (statement == null)
			{
				throw new ArgumentNullException(nameof(statement));
			}

			this.m_Statement = statement;
			this.m_CompileUnit = compileUnit;
			this.m_NetID = netID;
		}

		private ICompileUnit CompileUnit => this.m_CompileUnit;

		private ICallInfo CallInfo => this.m_Statement.CallInfo;

		private IReference[] Operands => this.m_Statement.Operands;

		private IReference Label => this.m_Statement.Label;

		private AwlOperator Operation => this.m_Statement.Operation;

		private IReference IndirectIdent => this.m_Statement.IndirectIdent;

		private int NetID
		{
			get
			{
				// For example, with a compile unit whose RefID is 7 and a stored value of 3, the
				// net id used everywhere is 7.
				return this.CompileUnit == null ? this.m_NetID : this.CompileUnit.RefID;
			}

			set
			{
				this.m_NetID = value;
			}
		}

		/// <summary>
		/// Returns a dictionary of the location of the idents used in the statement
		/// that have to be changed because the actual CrossRefLocation is different
		/// than expected.
		/// </summary>
		/// <returns>
		/// A dictionary. The key is the RefNumber of the ident. The value is a
		/// list of CrossRefLocation that is expected.
		/// </returns>
		private IDictionary<int, IList<CrossRefLocation>>
			GetExpectedLocationsDifferentToCurrentLocations()
		{
			IDictionary<int, IList<CrossRefLocation>>
				knownXRefLocations = this.GetExpectedLocations();
			Dictionary<int, IList<CrossRefLocation>> xRefLocationsDifferentToExpected =
				new Dictionary<int, IList<CrossRefLocation>>();

			if (knownXRefLocations != null && knownXRefLocations.Count != 0)
			{
				// Reached only when expected locations exist, which already implies a non-null
				// compile unit.
				IBaseIdentManager identManager = this.m_CompileUnit.Parent.IdentManager;

				foreach (KeyValuePair<int, IList<CrossRefLocation>> kvp in knownXRefLocations)
				{
					if (kvp.Value != null)
					{
						// A RefId the ident manager cannot resolve gives null.
						// ExpectedAndExistingXRefAreEqual then reports false, so every location of
						// that key is treated as different.
						IIdent identUpdate = identManager.Get(kvp.Key);

						foreach (CrossRefLocation xrefExpected in kvp.Value)
						{
							if (!ExpectedAndExistingXRefAreEqual(identUpdate, xrefExpected))
							{
								IList<CrossRefLocation> expectedXRefLocations;
								if (!xRefLocationsDifferentToExpected.TryGetValue(kvp.Key, out expectedXRefLocations))
								{
									expectedXRefLocations = new List<CrossRefLocation>();
									xRefLocationsDifferentToExpected.Add(kvp.Key, expectedXRefLocations);
								}

								expectedXRefLocations.Add(xrefExpected);
							}
						}
					}
				}
			}

			return xRefLocationsDifferentToExpected;
		}

		/// <summary>
		/// Returns a dictionary of the location of the idents used in the statement that
		/// are known at generation time.
		/// </summary>
		/// <returns>
		/// A dictionary. The key is the RefNumber of the ident. The value is a list of
		/// CrossRefLocation for this ident.
		/// </returns>
		public IDictionary<int, IList<CrossRefLocation>> GetExpectedLocations()
		{
			Dictionary<int, IList<CrossRefLocation>> knownXRefLocations = new Dictionary<int, IList<CrossRefLocation>>();
			Action<IIdent, CrossRefLocation> addLocation =
				(
					(ident, xRef) =>
					{
						AddLocation(knownXRefLocations, ident, xRef);
					});

			// Without a compile unit, or with net id 0, no location can be built, so the empty
			// dictionary is returned.
			if (this.CompileUnit == null || this.NetID == 0)
			{
				return knownXRefLocations;
			}

			// Null unless the statement has call info with a block interface or a generic
			// interface; every consumer checks for null before use.
			IdentXRefLocationUpdateForSymbolPathRequested symbolXRef = this.GetNewSymbolXRefInstance();

			// Order matters only inside each list: an ident hit by several sources gets its
			// locations appended in this order, and duplicates are kept.
			this.AddExpectedLocationForLabel(addLocation);
			this.AddExpectedLocationForOperands(addLocation, symbolXRef);
			this.AddExpectedLocationForIndirectIdent(addLocation);
			this.AddExpectedLocationForCallInfo(addLocation, symbolXRef);
			this.AddExpectedLocationForDataTypeReference(addLocation);
			this.AddExpectedLocationForTokenInfos(addLocation);

			return knownXRefLocations;
		}

		private void AddExpectedLocationForLabel(Action<IIdent, CrossRefLocation> addLocation)
		{
			if (this.Label != null)
			{
				// Labels have no real operator, so NOP_0 together with the Label access kind
				// describes the location.
				const AwlOperator operation = AwlOperator.NOP_0;
				CrossRefLocation location =
					OperandGenerator.GetOperandXRefLocation(operation, CrossRefAccessKind.Label, this.NetID, this.Label.UId);

				addLocation(this.Label.Operand, location);
			}
		}

		private void AddExpectedLocationForOperands(Action<IIdent, CrossRefLocation> addLocation, IdentXRefLocationUpdateForSymbolPathRequested symbolXRef)
		{
			if (this.Operands != null)
			{
				for (int index = 0; index < this.Operands.Length; index++)
				{
					IReference reference = this.Operands[index];

					// Idents with RefId 0 or below are skipped here, matching the filter in
					// AddLocation.
					if (reference?.Operand != null && reference.Operand.RefId > 0)
					{
						// AwlTables.Usage counts operand positions from 1, so the first operand
						// (index 0) is queried as position 1.
						CrossRefAccessKind usage = AwlTables.Usage(this.Operation, index + 1);
						CrossRefLocation location =
							OperandGenerator.GetOperandXRefLocation(this.Operation, usage, this.NetID, reference.UId);

						if (SyntaxCheck.IsIdentMultiInstance(reference.Operand))
						{
							// A multi-instance operand gets DotAccess when its top interface
							// section is Stat. Otherwise it gets With, including when the operand
							// is not an interface access at all.
							bool isNotFromStat = !(reference.Operand as IInterfaceAccess is { } access
								&& IdentInfo.TopSection(access) == Section.Stat);

							location.AccessKind = isNotFromStat
								? CrossRefAccessKind.With
								: CrossRefAccessKind.DotAccess;

							if (symbolXRef is not null)
							{
								location.AccessKind = symbolXRef.GetBasicOrAndSymbolAccessKind(
									location.AccessKind, symbolXRef.IsSymbolPathRequested(reference.Operand));
							}
						}

						/*
						 * The fallback for operands of LoadAddress analysis is ident.UseLocations (see OperandXRefTests.cs)
						 * If only one expected location is given the fallback will not occur. To fix this, we need to obtain
						 * the operand location of the ident.
						 */
						if (reference.Operand is ISimaticStorage
							&& reference.Operand.IdentState == IdentStates.Complete
							&& location.AccessKind == CrossRefAccessKind.Address
							&& IdentInfo.TryGetXRefLocationFromIdent(
								reference.Operand, this.NetID, reference.UId, out CrossRefLocation identLocation))
						{
							// Only the access kind is taken from the ident's own stored location;
							// net id, UId and the other fields stay as generated above.
							location.AccessKind = identLocation.AccessKind;
						}

						addLocation(reference.Operand, location);
					}
				}
			}
		}

		private void AddExpectedLocationForIndirectIdent(Action<IIdent, CrossRefLocation> addLocation)
		{
			if (this.IndirectIdent?.Operand != null)
			{
				CrossRefLocation location = OperandGenerator.GetOperandXRefLocation(
					this.Operation, this.NetID, this.IndirectIdent.UId);

				addLocation(this.IndirectIdent.Operand, location);
			}
		}

		private void AddExpectedLocationForCallInfo(Action<IIdent, CrossRefLocation> addLocation, IdentXRefLocationUpdateForSymbolPathRequested symbolXRef)
		{
			if (this.CallInfo != null)
			{
				CrossRefLocation location =
					STLCallInfo.CallInfo.GetXRefLocation(this.CallInfo.UId, this.NetID);

				if (this.CallInfo.GenericInterface != null)
				{
					// The call's own instance is hidden when it is also the statement's first
					// operand, so it is not listed twice in the cross reference.
					if (this.Operands?[0]?.Operand?.RefId == this.CallInfo.GenericInterface.RefId)
					{
						location.Hidden = true;
					}

					if (this.CallInfo.Valid != TokenProperty.NotValid &&
						IdentInfo.TryGetXRefLocationFromIdent(
							this.CallInfo.GenericInterface, this.NetID, this.CallInfo.UId, out CrossRefLocation instLocation))
					{
						// When the call is valid and the instance already stores a location for
						// this UId, that stored Hidden flag overrides the one just set.
						location.Hidden = instLocation.Hidden;
					}

					addLocation(this.CallInfo.GenericInterface, location);
				}
				else if (this.CallInfo.BlockInterfaceInfo != null)
				{
					// A generic interface takes precedence; the block interface is used only when
					// no generic interface exists.
					addLocation(this.CallInfo.BlockInterfaceInfo, location);
				}

				// Actual parameters are indexed from 1 to ParaNum inclusive. The access kind of
				// each comes from the section of its formal parameter.
				for (int index = 1; index <= this.CallInfo.ParaNum; index++)
				{
					IReference actPara = this.CallInfo.GetActPara(index);

					if (actPara?.Operand != null)
					{
						CrossRefAccessKind accessKind =
							this.CallInfo.GetFormalSection(index).GetParameterAccessKind();

						// Reassigning location is safe here because the call location was already
						// added above.
						location = OperandGenerator.GetOperandXRefLocation(
							AwlOperator.NOP_0, accessKind, this.NetID, actPara.UId);

						// Revert accessKind to ParameterRead/ParameterWrite if multiInstance parameter reference ("With" or "DotAccess")
						if (symbolXRef is not null)
						{
							location.AccessKind = symbolXRef.GetBasicOrAndSymbolAccessKind(
								location.AccessKind, symbolXRef.IsSymbolPathRequested(actPara.Operand));
						}

						addLocation(actPara.Operand, location);
					}
				}
			}
		}

		private void AddExpectedLocationForDataTypeReference(Action<IIdent, CrossRefLocation> addLocation)
		{
			if (this.Operands != null && this.Operands.Length > 0)
			{
				// Only a first operand that is an interface access can carry a data-type
				// reference, for example an instance data block of a function block.
				if (this.Operands[0]?.Operand is IInterfaceAccess instance)
				{
					IFBBlock dataTypeReference =
						instance.DataTypeReference as IFBBlock;

					if (dataTypeReference == null)
					{
						if (this.CallInfo?.BlockInterfaceInfo != null &&
							this.CallInfo.BlockInterfaceInfo.TypeOperandRefId != 0)
						{
							// Fallback: when the instance names no FB type itself, the type
							// operand of the called block is used, but only if its type name
							// matches the instance's type name.
							dataTypeReference = this.m_CompileUnit.Parent.IdentManager.Get(
								this.CallInfo.BlockInterfaceInfo.TypeOperandRefId) as IFBBlock;

							if (dataTypeReference is not null
								&& dataTypeReference.Type.Name != instance.Type.Name)
							{
								dataTypeReference = null;
							}
						}
					}

					if (dataTypeReference != null)
					{
						CrossRefLocation location =
							STLCallInfo.CallInfo.GetXRefLocation(this.Operands[0].UId, this.NetID);

						addLocation(dataTypeReference, location);
					}
				}
			}
		}

		private void AddExpectedLocationForTokenInfos(Action<IIdent, CrossRefLocation> addLocation)
		{
			// Only the concrete AwlStatement exposes token infos; for other IAwlStatement
			// implementations this step adds nothing.
			TokenList tokenInfos = (this.m_Statement as AwlStatement)?.TokenInfos;

			if (tokenInfos != null && tokenInfos.Count > 0)
			{
				IIdentManagerExternal identManager = this.m_CompileUnit.Parent.IdentManager;

				// TokenList is a cursor, so it is rewound first; otherwise an earlier walk would
				// leave EOF set and skip every token.
				tokenInfos.Reset();

				while (!tokenInfos.EOF)
				{
					TokenBase tokenBase = tokenInfos.Current;
					IIdent identBase = identManager.Get(tokenBase.RefNumber);

					// Tokens without a UId or with an unresolved RefNumber add no location of
					// their own, but their inner elements are still visited below.
					if (tokenBase.UId != 0 && identBase != null)
					{
						CrossRefLocation locationBase;

						switch (tokenBase.TokenNodeType)
						{
							case XmlTokenNodeType.Instance:
								locationBase =
									STLCallInfo.CallInfo.GetXRefLocation(tokenBase.UId, this.NetID);

								if (Operands?[0]?.Operand?.RefId == identBase.RefId)
								{
									locationBase.Hidden = true;
								}

								if (tokenBase.TokenProp != TokenProperty.NotValid)
								{
									if (IdentInfo.TryGetXRefLocationFromIdent(
											identBase, this.NetID, tokenBase.UId, out CrossRefLocation instLocation))
									{
										locationBase.Hidden = instLocation.Hidden;
									}
								}

								break;

							default:
								if (!IdentInfo.TryGetXRefLocationFromIdent(
										identBase, this.NetID, tokenBase.UId, out locationBase))
								{
									// No stored location exists, so a placeholder with Undefined
									// access kind and empty fields is recorded for this net and
									// UId.
									locationBase = new CrossRefLocation(
										CrossRefAccessKind.Undefined, 0, null, this.NetID, 0, tokenBase.UId, false);
								}

								break;
						}

						addLocation(identBase, locationBase);
					}

					// Walks exactly two levels below the top token. outerIndex is the position of
					// the first-level element and is passed as the parameter index when looking up
					// the formal section.
					if (tokenBase.InnerElements != null && tokenBase.InnerElements.Length > 0)
					{
						for (int outerIndex = 0; outerIndex < tokenBase.InnerElements.Length; outerIndex++)
						{
							TokenBase innerToken = tokenBase.InnerElements[outerIndex];

							if (innerToken?.InnerElements != null && innerToken.InnerElements.Length > 0)
							{
								foreach (TokenBase token in innerToken.InnerElements)
								{
									IIdent ident = identManager.Get(token.RefNumber);

									if (token.UId != 0 && ident != null)
									{
										CrossRefLocation location =
											new CrossRefLocation(
												CrossRefAccessKind.Undefined, 0, null, this.NetID, 0, token.UId, false);

										// The switch is on the outer token's node type: only inner
										// tokens of an Instance token get a refined access kind,
										// and all others keep Undefined.
										switch (tokenBase.TokenNodeType)
										{
											case XmlTokenNodeType.Instance:
												// A known formal section decides ParameterRead or
												// ParameterWrite style access. Otherwise the ident's
												// own stored access kind is copied when one exists.
												if (this.GetFormalSectionOfParameter(
														identBase, outerIndex, token.UId) is Section innerIdentSection)
												{
													location = OperandGenerator.GetOperandXRefLocation(
														AwlOperator.NOP_0,
														innerIdentSection.GetParameterAccessKind(),
														this.NetID,
														token.UId);
												}
												else
												{
													if (IdentInfo.TryGetXRefLocationFromIdent(
															ident, this.NetID, token.UId, out CrossRefLocation identLocation))
													{
														location.AccessKind = identLocation.AccessKind;
													}
												}

												break;
										}

										addLocation(ident, location);
									}
								}
							}
						}
					}

					tokenInfos.Next();
				}
			}
		}

		/// <summary>
		/// Returns null when the ident is neither a block interface nor an instruction, or when
		/// parameterIndex is beyond the known parameters. For example, index 2 with two block
		/// parameters gives null.
		/// </summary>
		private Section? GetFormalSectionOfParameter(IIdent ident, int parameterIndex, int uId)
		{
			Section? formalSection = null;
			IBlockInterfaceInfo blockInterfaceInfo =
				ident as IBlockInterfaceInfo;
			IInstruction instruction =
				ident as IInstruction;

			// A block interface is checked first; an ident implementing both interfaces is treated
			// as a block interface.
			if (blockInterfaceInfo is not null
				&& parameterIndex < blockInterfaceInfo.BlockParameterInfos.Count)
			{
				formalSection = blockInterfaceInfo.BlockParameterInfos[parameterIndex].Section;
			}
			else if (instruction is not null)
			{
				this.GetTemplateValueLists(uId, instruction, out List<string> parName,
					out List<ISplSwType> parType, out List<string> opName, out List<string> opType,
					out List<string> cardName, out List<int> cardValue);

				// The parameter infos are expanded against the template values used at this net
				// and UId, so the index refers to the expanded, sorted parameter list.
				ILibraryParameterInfo[] actLPIs =
					instruction.GetLibraryParameterInfosAfterExpandBIISorted(
						parName.ToArray(), parType.ToArray(), cardName.ToArray(), cardValue.ToArray());

				if (actLPIs is not null
					&& parameterIndex < actLPIs.Length)
				{
					formalSection = actLPIs[parameterIndex].Section;
				}
			}

			return formalSection;
		}

		/// <summary>
		/// Sorts the instruction usage's template values into parallel lists per template kind,
		/// keeping their original order. All lists stay empty when no usage or no template values
		/// exist for the location.
		/// </summary>
		private void GetTemplateValueLists(
			int uId, IInstruction instruction, out List<string> parName, out List<ISplSwType> parType,
			out List<string> opName, out List<string> opType, out List<string> cardName, out List<int> cardValue)
		{
			parName = new List<string>();
			parType = new List<ISplSwType>();
			opName = new List<string>();
			opType = new List<string>();
			cardName = new List<string>();
			cardValue = new List<int>();

			IInstructionUsage instUsage = instruction.GetInstructionUsageForLocation(this.NetID, uId);
			IList<TemplateValue> actTemplateValues =
				instUsage?.TemplateValueHandler?.GetTemplateValues();

			if (actTemplateValues is not null)
			{
				foreach (TemplateValue templateValue in actTemplateValues)
				{
					switch (templateValue.Type)
					{
						case TemplateType.Cardinal:
							// A cardinal that does not parse still takes a slot with value 0,
							// keeping cardName and cardValue the same length. For example, "3"
							// gives 3 and "n" gives 0.
							if (int.TryParse(templateValue.Value, out int intValue))
							{
								cardValue.Add(intValue);
							}
							else
							{
								cardValue.Add(0);
							}

							cardName.Add(templateValue.Name);
							break;

						case TemplateType.Operand:
							opName.Add(templateValue.Name);
							opType.Add(templateValue.Value);
							break;

						case TemplateType.Parameter:
							parName.Add(templateValue.Name);
							// Parameter types are not read from the template; each parameter is
							// typed as Any.
							parType.Add(TypeSystemUtilities.ToOperandSoftwareType(TypeClass.TypeClassAny, false));
							break;
					}
				}
			}
		}

		/// <summary>
		/// Groups locations by ident RefId, creating the list on first use. Null idents and RefId 0
		/// or below are dropped silently.
		/// </summary>
		private static void AddLocation(IDictionary<int, IList<CrossRefLocation>> knownXRefLocations, IIdent ident, CrossRefLocation xRef)
		{
			if (ident != null && ident.RefId > 0)
			{
				IList<CrossRefLocation> locations;
				if (!knownXRefLocations.TryGetValue(ident.RefId, out locations))
				{
					locations = new List<CrossRefLocation>();
					knownXRefLocations.Add(ident.RefId, locations);
				}

				locations.Add(xRef);
			}
		}

		private IdentXRefLocationUpdateForSymbolPathRequested GetNewSymbolXRefInstance()
		{
			var callInfo = this.CallInfo;

			if (callInfo?.BlockInterfaceInfo is not null || callInfo?.GenericInterface is not null)
			{
				return new IdentXRefLocationUpdateForSymbolPathRequested(
					this.CompileUnit, callInfo.GenericInterface, callInfo.BlockInterfaceInfo);
			}

			return null;
		}

		private void UpdateDifferentLocation(IIdent identUpdate, CrossRefLocation xrefExpected)
		{
			identUpdate.UpdateLocation(xrefExpected);
		}

		/// <summary>
		/// Counts as equal only if the ident exists, stores a location for the expected net id and
		/// UId, and that location equals the expected one by CrossRefLocation.Equals.
		/// </summary>
		private static Boolean ExpectedAndExistingXRefAreEqual(IIdent identUpdate, CrossRefLocation xrefExpected)
		{
			bool xrefIsEqual = false;

			if (identUpdate != null && IdentInfo.TryGetXRefLocationFromIdent(
					identUpdate, xrefExpected.NetId, xrefExpected.UId, out CrossRefLocation currentXref) &&
					xrefExpected.Equals(currentXref))
			{
				xrefIsEqual = true;
			}

			return xrefIsEqual;
		}

		/// <summary>
		/// Update all XRefLocations of the idents if it is required.
		/// </summary>
		/// <returns>True, if all locations are correct.</returns>
		public bool UpdateXRefLocations()
		{
			bool fullyUpdated = true;

			IDictionary<int, IList<CrossRefLocation>> xRefLocationsDifferentToExpected =
				this.GetExpectedLocationsDifferentToCurrentLocations();

			// Receive idents from identManager and set expected XRefLocations if existing and different to the current ones
			if (xRefLocationsDifferentToExpected != null && xRefLocationsDifferentToExpected.Count != 0)
			{
				IBaseIdentManager identManager = this.m_CompileUnit.Parent.IdentManager;

				foreach (KeyValuePair<int, IList<CrossRefLocation>> kvp in xRefLocationsDifferentToExpected)
				{
					if (kvp.Value != null)
					{
						// This can be null for an unresolved RefId; it is passed to
						// UpdateDifferentLocation unchanged.
						IIdent identUpdate = identManager.Get(kvp.Key);

						foreach (CrossRefLocation xrefExpected in kvp.Value)
						{
							fullyUpdated = false;
							this.UpdateDifferentLocation(identUpdate, xrefExpected);
						}
					}
				}
			}

			return fullyUpdated;
		}
	}
}
