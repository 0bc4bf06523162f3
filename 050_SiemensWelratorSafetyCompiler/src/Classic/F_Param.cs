/*
 * Describes one failsafe parameter. It is either a numbered Zwerg entry or an identifier from
 * standard code together with the data block it refers to. Several lookups (address range, DB
 * number, display name, block interface member) are computed on first use and kept in fields, so
 * later calls get the first answer. GetAssociatedBlockInterfaceItem fills the member that
 * StdParamItem then prefers over its own lookup. The static helpers classify operands by range and
 * access kind, map peripheral operands to module data, format literal values as text and create
 * block interface members.
 */
using System;
using System.Globalization;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal.Blocks;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Compiler.Classic.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Tia.Compiler.Classic;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
	internal class F_Param : IFailsafeParam
	{
		internal const int FailsafeCodedValueA = 31541;
		private readonly IClassicCompileFactory CompileFactory;
		private readonly IFailsafeObjectFactory ObjectFactory;
		private readonly IIdent m_StdParam;
		/// <summary>
		/// Stays -1 for the Zwerg constructor; otherwise it is set from the constructor arguments.
		/// </summary>
		private readonly int m_DbNr = -1;

		/// <summary>
		/// Filled only by GetAssociatedBlockInterfaceItem, and returned by StdParamItem before any
		/// other lookup.
		/// </summary>
		private IMember m_BlockInterfaceItem;

		private readonly bool m_IsZwerg;

		private readonly int m_ZwergNr;

		private IFailsafeAddressRange m_AdressRange;

		private int m_IdentDbNumber;

		/// <summary>
		/// A separate flag, so that a cached result of -1 is reused rather than recomputed.
		/// </summary>
		private bool m_IdentDbNumberDetermined;

		private string m_ExtendedDisplayName;

		/// <summary>
		/// Zwerg entries carry no identifier, so StdParam stays null and DBNr stays -1.
		/// </summary>
		public F_Param(int zwergNr, IClassicCompileFactory compileFactory, IFailsafeObjectFactory objectFactory)
		{
			CompileFactory = compileFactory;
			ObjectFactory = objectFactory;
			m_IsZwerg = true;
			m_ZwergNr = zwergNr;
		}

		/// <summary>
		/// The DB number starts as the open DB register but is replaced by the identifier's own
		/// data block. A global access supplies its DBNumber and a DB block its Number. For
		/// example, register 5 with a global access to DB 12 gives DBNr 12.
		/// </summary>
		public F_Param(IIdent stdParam, int openDbRegister, IClassicCompileFactory compileFactory, IFailsafeObjectFactory objectFactory)
		{
			CompileFactory = compileFactory;
			ObjectFactory = objectFactory;
			m_StdParam = stdParam;
			m_DbNr = openDbRegister;
			if (stdParam is IGlobalAccess global)
			{
				m_DbNr = global.DBNumber;
			}
			else if (stdParam is IDBBlock dBBlock)
			{
				m_DbNr = dBBlock.Number;
			}
		}

		private int TeilPfadNummer => m_ZwergNr;

		public int GetDBNr()
		{
			return DBNr;
		}

		public IIdent StdParam => m_StdParam;

		/// <summary>
		/// Does not cache its own result. For a global access it resolves the block, gets its
		/// member view and finds the member by ID. It returns null if any step fails or if the
		/// identifier is of another kind.
		/// </summary>
		public IMember StdParamItem
		{
			get
			{
				if (m_BlockInterfaceItem != null)
				{
					return m_BlockInterfaceItem;
				}
				if (m_StdParam != null)
				{
					if (m_StdParam is IGlobalAccess globalAccess)
					{
						ICoreObject block = globalAccess.GetBlock();
						if (block != null && ObjectFactory.TryCreate<IOfflineBlockBase>(block, out var offlineBlock))
						{
							IMemberView memberView = CompileFactory.CreateClassicBlockHelper().GetMemberView(offlineBlock);
							if (memberView != null && globalAccess.GetMember() is IMember m)
							{
								return memberView.Find(m.MemberID);
							}
						}
					}
				}
				return null;
			}
		}

		public int DBNr => m_DbNr;

		public bool IsZwerg => m_IsZwerg;

		public string ZwergName => GetZwergName(TeilPfadNummer);

		/// <summary>
		/// For tpn 3 this gives VKE_ZWERG3_C.
		/// </summary>
		public static string GetZwergName(int tpn)
		{
			return $"VKE_ZWERG{tpn}{"_C"}";
		}

		/// <summary>
		/// True only for an ISimpleAccess in the data block range, whose data block is then taken
		/// from DBNr rather than from the identifier.
		/// </summary>
		public bool IsPartlyQualifiedDBAccess()
		{
			bool result = false;
			if (StdParam != null && GetRange(StdParam) == OperandRange.DataBlock && StdParam is ISimpleAccess)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Resolves the DB member at the operand's absolute offset and bit size. A partly qualified
		/// access uses DBNr, and a global access uses its own DBNumber. A found member is stored
		/// for StdParamItem. If the block is missing or the lookup fails, any member stored earlier
		/// is returned unchanged, or null if there is none.
		/// </summary>
		public IMember GetAssociatedBlockInterfaceItem(IFailsafeProgram prog)
		{
			if (GetRange(StdParam) == OperandRange.DataBlock)
			{
				if (IsPartlyQualifiedDBAccess())
				{
					IOfflineBlockBase block = prog.GetBlock(BlockClass.DataBlock, DBNr);
					if (block != null && StdParam is ISimpleAccess operand)
					{
						IAccessLookupResult accessLookupResult = AbsoluteAccess.GeneralAccess(operand.Type.TypeClass, (int)operand.AbsOffset, 0).HavingSize(operand.BitSize).Into(AbsoluteAccessTarget.DataBlock)
							.Lookup(block.ExtractEncapsulatedCoreObject());
						if (accessLookupResult.Result == AccessLookupResult.Found)
						{
							m_BlockInterfaceItem = accessLookupResult.Member;
						}
					}
				}
				else if (StdParam is IGlobalAccess globalAccess)
				{
					IOfflineBlockBase block2 = prog.GetBlock(BlockClass.DataBlock, globalAccess.DBNumber);
					if (block2 != null)
					{
						IAccessLookupResult accessLookupResult2 = AbsoluteAccess.GeneralAccess(globalAccess.Type.TypeClass, (int)globalAccess.AbsOffset, 0).HavingSize(globalAccess.BitSize).Into(AbsoluteAccessTarget.DataBlock)
							.Lookup(block2.ExtractEncapsulatedCoreObject());
						if (accessLookupResult2.Result == AccessLookupResult.Found)
						{
							m_BlockInterfaceItem = accessLookupResult2.Member;
						}
					}
				}
			}
			return m_BlockInterfaceItem;
		}

		/// <summary>
		/// Return the address range of the module which is associated to the FParameter.
		/// </summary>
		/// <param name="adressKnowHow">Knowhow used for getting the range.</param>
		/// <returns>The range of the module.</returns>
		public IFailsafeAddressRange GetAddressRange(IAddressModuleKnowHow adressKnowHow)
		{
			// Only a non-null result is kept, and later calls ignore the know-how passed in.
			if (m_AdressRange == null)
			{
				m_AdressRange = adressKnowHow.GetAddressRange(StdParam);
			}
			return m_AdressRange;
		}

		/// <summary>
		/// Unlike GetDBNr, this returns -1 when the identifier is neither a global access nor a
		/// simple access in the data block range, and caches that outcome.
		/// </summary>
		public int GetDbNr()
		{
			if (m_IdentDbNumberDetermined)
			{
				return m_IdentDbNumber;
			}
			m_IdentDbNumberDetermined = true;
			if (StdParam is IGlobalAccess iga)
			{
				m_IdentDbNumber = iga.DBNumber;
				return iga.DBNumber;
			}
			if (StdParam is ISimpleAccess isa && isa.Range == OperandRange.DataBlock)
			{
				m_IdentDbNumber = DBNr;
				return DBNr;
			}
			m_IdentDbNumber = -1;
			return -1;
		}

		public string ExtendedDisplayName
		{
			get
			{
				// A null name from GetExtendedDisplayName leads to a new lookup on every read.
				if (m_ExtendedDisplayName == null)
				{
					m_ExtendedDisplayName = GetExtendedDisplayName(StdParam);
				}
				return m_ExtendedDisplayName;
			}
		}

		/// <summary>
		/// Returns null when parent is null, and the member is never HMI relevant. With the
		/// parameter-properties developer setting active, the member is user visible, editable and
		/// deletable. Otherwise it is read-only, not deletable, and user visible only when
		/// hmiVisible is set.
		/// </summary>
		internal static IMember AddInterfaceItem(IMemberContainer parent, string name, string type, IFailsafeDevSetting devSettingService, string value = null, bool hmiVisible = false, string compilerSelector = null)
		{
			IMember result = null;
			if (parent != null)
			{
				CreationParameters creationParameters = ((value == null) ? new CreationParameters(name, type) : new CreationParameters(name, type, value));
				creationParameters.IsHMIRelevant = false;
				creationParameters.IsHMIVisible = hmiVisible;
				creationParameters.IsUserDeletable = false;
				if (devSettingService != null && IsDeveloperSettingActive(DevelopmentSettings.ParameterPropertiesEnabled, devSettingService))
				{
					creationParameters.IsUserDeletable = true;
					creationParameters.IsUserVisible = true;
					creationParameters.IsUserReadOnly = false;
				}
				else
				{
					creationParameters.IsUserVisible = hmiVisible;
					creationParameters.IsUserReadOnly = true;
				}
				if (compilerSelector != null)
				{
					creationParameters.LibraryCompilerSwitch = compilerSelector;
				}
				result = parent.AddChild(creationParameters);
			}
			return result;
		}

		private static bool IsDeveloperSettingActive(DevelopmentSettings developmentSettings, IFailsafeDevSetting devSettingService)
		{
			return devSettingService.IsDeveloperSettingActive(developmentSettings);
		}

		/// <summary>
		/// Checks run in order, so the project information scope wins over the identifier's type,
		/// and a simple access reports its own range before the block and literal cases. DB blocks
		/// and global accesses both map to data block, instructions map to function block calls,
		/// and null or any other kind gives None.
		/// </summary>
		internal static OperandRange GetRange(IIdent par)
		{
			if (par != null)
			{
				if (par.Scope == OperandScope.ProjectInformation)
				{
					return OperandRange.ProjectInformation;
				}
				if (par is ISimpleAccess isa)
				{
					return isa.Range;
				}
				if (par is IFCBlock)
				{
					return OperandRange.FunctionCall;
				}
				if (par is IFBBlock)
				{
					return OperandRange.FunctionBlockCall;
				}
				if (par is IDBBlock)
				{
					return OperandRange.DataBlock;
				}
				if (par is IGlobalAccess)
				{
					return OperandRange.DataBlock;
				}
				if (par is IConstant)
				{
					return OperandRange.Literal;
				}
				if (par is IInstruction)
				{
					return OperandRange.FunctionBlockCall;
				}
			}
			return OperandRange.None;
		}

		/// <summary>
		/// True as soon as any cross-reference location reads the identifier directly or
		/// indirectly; null gives false.
		/// </summary>
		internal static bool IsRead(IIdent par)
		{
			if (par != null)
			{
				foreach (CrossRefLocation location in par.Locations)
				{
					if (location.AccessKind == CrossRefAccessKind.Read || location.AccessKind == CrossRefAccessKind.IndirectRead)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only locations whose access kind is Write count here.
		/// </summary>
		internal static bool IsWrite(IIdent par)
		{
			if (par != null)
			{
				foreach (CrossRefLocation location in par.Locations)
				{
					if (location.AccessKind == CrossRefAccessKind.Write)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Checks if the failsafe parameter given by param refers to an feripherie parameter.
		/// </summary>
		/// <param name="param">The failsafe parameter to check.</param>
		/// <param name="prog">The program containing the parameter.</param>
		/// <param name="bgInfo">The mapping information if a mapping is found.</param>
		/// <returns>True if the failsafe parameter is a feripherie parameter, false otherwise.</returns>
		internal static bool IsFPeripherieParam(IIdent param, IFailsafeProgram prog, out IFailsafeModuledataInfo bgInfo)
		{
			// Needs the program to be an IFailsafeInternProgram; otherwise bgInfo stays null and
			// the result is false.
			IFailsafeInternProgram internProg = prog as IFailsafeInternProgram;
			bgInfo = null;
			OperandRange range = GetRange(param);
			if (range == OperandRange.InputData || range == OperandRange.OutputData)
			{
				bool isInput = range == OperandRange.InputData;
				if (internProg != null && (range == OperandRange.InputData || range == OperandRange.OutputData) && param is ISimpleAccess isa)
				{
					// AbsOffset is a bit offset split into byte and bit, so offset 19 becomes byte
					// 2, bit 3.
					IFailsafeAddress peripherieAddr = prog.KnowHow.CreateFailsafeAddress(isa.Range, (int)(isa.AbsOffset / 8u), (int)(isa.AbsOffset % 8u), null);
					bgInfo = internProg.FindBgInfoByPeripherieAddr(peripherieAddr, isInput);
					if (bgInfo != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null for type classes not handled below. A new NumberFormatInfo keeps the output
		/// independent of the current culture.
		/// </summary>
		internal static string GetValueString(long value, TypeClass type)
		{
			string retVal = null;
			string tempVal = string.Empty;
			short shortVal = (short)value;
			int intVal = (int)value;
			IFormatProvider provider = new NumberFormatInfo();
			switch (type)
			{
			case TypeClass.Bool:
				if (value == 0L)
				{
					retVal = "false";
				}
				else
				{
					retVal = "true";
				}
				break;
			case TypeClass.Byte:
				// Hex digits are lowercase and unpadded, so 255 gives B#16#ff and 10 gives B#16#a.
				retVal = "B#16#" + string.Format(provider, "{0:x}", value & 0xFF);
				break;
			case TypeClass.Int:
				// Truncates to 16 bits, so 65535 prints as -1.
				retVal = shortVal.ToString(provider);
				break;
			case TypeClass.Word:
				retVal = "W#16#" + string.Format(provider, "{0:x}", value & 0xFFFF);
				break;
			case TypeClass.DWord:
				// Only the low 32 bits are shown, so -1 gives DW#16#ffffffff.
				retVal = "DW#16#" + string.Format(provider, "{0:x}", value & 0xFFFFFFFFu);
				break;
			case TypeClass.DInt:
				retVal = "L#" + intVal.ToString(provider);
				break;
			// Splits milliseconds into days, hours, minutes, seconds and ms, and skips zero units.
			// For example, 90061001 gives T#1d1h1m1s1ms and 0 gives T#0ms. A negative value skips
			// every unit and prints as, for example, T#-5ms.
			case TypeClass.Time:
			{
				tempVal = string.Empty;
				if (value >= 86400000)
				{
					tempVal = string.Format(provider, "{0}d", value / 86400000);
					value %= 86400000;
				}
				if (value >= 3600000)
				{
					tempVal += string.Format(provider, "{0}h", value / 3600000);
					value %= 3600000;
				}
				if (value >= 60000)
				{
					tempVal += string.Format(provider, "{0}m", value / 60000);
					value %= 60000;
				}
				if (value >= 1000)
				{
					tempVal += string.Format(provider, "{0}s", value / 1000);
					value %= 1000;
				}
				if (value != 0 || tempVal.Length == 0)
				{
					tempVal += string.Format(provider, "{0}ms", value);
				}
				retVal = "T#" + tempVal;
				break;
			}
			case TypeClass.DTL:
			{
				tempVal = string.Empty;
				// The value is read as seconds since 1970, since one second is ten million ticks.
				TimeSpan timeOfDayOffsetFromEpoch = TimeSpan.FromTicks(value * 10000000);
				DateTime dateTime = new DateTime(1970, 1, 1).Add(timeOfDayOffsetFromEpoch);
				dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
				// Years are shown unpadded as an offset from 1900 before 2000 and from 2000 after.
				// So 0 gives DT#70-1-1-0:0:0.000 and 946684800 gives DT#0-1-1-0:0:0.000.
				// Milliseconds are always written as 000.
				if (value == 0)
				{
					tempVal += "70";
				}
				else if (dateTime.Year < 2000)
				{
					tempVal += $"{dateTime.Year - 1900}";
				}
				else
				{
					tempVal += $"{dateTime.Year - 2000}";
				}
				tempVal += "-";
				tempVal += $"{dateTime.Month}";
				tempVal += "-";
				tempVal += $"{dateTime.Day}";
				tempVal += "-";
				tempVal += $"{dateTime.Hour}";
				tempVal += ":";
				tempVal += $"{dateTime.Minute}";
				tempVal += ":";
				tempVal += $"{dateTime.Second}";
				tempVal += ".";
				tempVal += "000";
				retVal = "DT#" + tempVal;
				break;
			}
			}
			return retVal;
		}

		internal static string GetIdentName(IIdent ident)
		{
			return F_ParamHelper.GetIdentName(ident);
		}

		internal static string GetIdentName(IIdentWrapper ident)
		{
			return F_ParamHelper.GetIdentName(ident);
		}

		internal static long GetCompiledValues(TypeClass dataType, uint orgVal, out uint compValLow, out uint compValHigh)
		{
			return F_ParamHelper.GetCompiledValues(dataType, orgVal, out compValLow, out compValHigh);
		}

		/// <summary>
		/// Gives the same text as GetIdentName for the identifier.
		/// </summary>
		private static string GetExtendedDisplayName(IIdent ident)
		{
			return GetIdentName(ident);
		}
	}
}
