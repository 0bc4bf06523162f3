/*
 * Adapts a stack list from the TIS server layer to the debugger's IDebugStackList interface. Each
 * getter checks that Init has supplied a list, casts it to the classic or plus stack-list
 * interface the call needs, converts TIS block and event enums to the debugger's enums by numeric
 * cast, and clears every output when the call fails. The GetNext methods take no position, so the
 * element they return depends on the wrapped list's own state, which SetToFirst forwards to. The
 * nested element class lets callers read temp local variables from one L-stack entry through the
 * shared DebugDevice.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;
using System.Collections;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using EventClass = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.EventClass;
using EventIdentifier = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.EventIdentifier;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
	public class DebugStackList : IDebugStackList, IDisposable
	{
		/// <summary>
		/// Pairs one TIS L-stack entry with the device that builds data addresses, so a temp local
		/// variable can be read from that entry's saved local data.
		/// </summary>
		private class DebugLStackElement : IDebugLStackElement
		{
			private DebugDevice DebugDevice { get; set; }

			private ITisLStackElement TisLStackElement { get; set; }

			BlockClass IDebugLStackElement.BlockType => (BlockClass)TisLStackElement.BlockType;

			int IDebugLStackElement.BlockNumber => TisLStackElement.BlockNumber;

			int IDebugLStackElement.Offset => TisLStackElement.Offset;

			/// <summary>
			/// Both arguments are required; a null throws ArgumentNullException, so every instance
			/// can use its device and entry without further checks.
			/// </summary>
			public DebugLStackElement(DebugDevice debugDevice, ITisLStackElement tisLStackElement)
			{
				if (debugDevice == null)
				{
					throw new ArgumentNullException("debugDevice");
				}
				if (tisLStackElement == null)
				{
					throw new ArgumentNullException("tisLStackElement");
				}
				DebugDevice = debugDevice;
				TisLStackElement = tisLStackElement;
			}

			/// <summary>
			/// Returns null for a null variable, a variable that is not a temp local of this
			/// entry's block, or a device address that is not a DebugDataAddress. Otherwise it
			/// reads the value at that address from the entry and wraps it in a DebugValue.
			/// </summary>
			IDebugValue IDebugLStackElement.GetValue(IInterfaceAccess localVariable)
			{
				if (localVariable == null)
				{
					return null;
				}
				if (!IsLocalVariableInStack(localVariable))
				{
					return null;
				}
				DebugDataAddress dataAddress = DebugDevice.CreateDataAddress(localVariable) as DebugDataAddress;
				if (dataAddress != null)
				{
					ITisValue tisValue = TisLStackElement.GetValue(dataAddress.TisDataAddress);
					DebugValue debugValue = new DebugValue();
					// The value comes from the stack entry rather than a running job, so no
					// DebugJob is attached.
					debugValue.Init(tisValue, (DebugJob)null, DebugDevice);
					// The data type comes from the variable's declared type, not from the TIS
					// value.
					debugValue.DataType = localVariable.Type.TypeClass;
					return debugValue;
				}
				return null;
			}

			private static bool IsLocalVariable(IInterfaceAccess localVariable)
			{
				// Only variables of local scope in the Temp section live on the L-stack; inputs,
				// outputs and statics are rejected here.
				return localVariable.Scope == OperandScope.Local && localVariable.Section == Section.Temp;
			}

			/// <summary>
			/// Finds the block that declares the variable through its ident manager's context
			/// object. A variable with no ident manager, or whose context gives no IECPL object, is
			/// never treated as in the stack.
			/// </summary>
			private bool IsLocalVariableInStack(IInterfaceAccess localVariable)
			{
				if (!IsLocalVariable(localVariable))
				{
					return false;
				}
				IBaseIdentManager identManager = localVariable.IdentManager;
				IIECPLObject iecplObject = identManager == null ? null : IecplUtilities.GetIECPLObject(identManager.ExternalContext.ContextObject);
				if (iecplObject != null)
				{
					// An entry with no block identity accepts any temp local that resolves to a
					// block, because there is nothing to compare against.
					if (UnknownLStackBlock())
					{
						return true;
					}
					// The block type is compared as an int, since the IECPL and TIS enums are
					// different types. For example, an entry for block number 5 matches only a
					// variable declared in block 5 of the same type.
					if ((int)iecplObject.Blocktype == (int)TisLStackElement.BlockType && iecplObject.Number == TisLStackElement.BlockNumber)
					{
						return true;
					}
				}
				return false;
			}

			/// <summary>
			/// A default block type together with block number 0 marks an entry whose block is
			/// unknown.
			/// </summary>
			private bool UnknownLStackBlock()
			{
				return TisLStackElement.BlockType == default(TisServer.Block) && TisLStackElement.BlockNumber == 0;
			}
		}

		/// <summary>
		/// Device handed to each L-stack element so it can build data addresses; stays null until
		/// Init.
		/// </summary>
		private DebugDevice m_Device;

		/// <summary>
		/// Wrapped list that every getter forwards to; while it is null each getter returns false,
		/// 0 or null.
		/// </summary>
		private ITisStackList m_TisStackList;

		/// <summary>
		/// Reports 0 before Init, so callers can loop on Size without checking whether a list is
		/// set.
		/// </summary>
		public int Size
		{
			get
			{
				if (m_TisStackList == null)
				{
					return 0;
				}
				return (int)m_TisStackList.Size;
			}
		}

		/// <summary>
		/// Starts with no device and no list; Init must run before any getter returns data.
		/// </summary>
		public DebugStackList()
		{
			m_Device = null;
			m_TisStackList = null;
		}

		/// <summary>
		/// Does nothing before Init, since there is no list to reset.
		/// </summary>
		public void SetToFirst()
		{
			if (m_TisStackList != null)
			{
				m_TisStackList.SetToFirst();
			}
		}

		/// <summary>
		/// Needs a classic stack list; if the wrapped list does not implement ITisClassicStackList,
		/// the cast throws InvalidCastException.
		/// </summary>
		public bool GetPriorityClassElement(int pos, out int priorityClassNumber)
		{
			int position = pos;
			pos = 0;
			priorityClassNumber = 0;
			if (m_TisStackList == null)
			{
				return false;
			}
			int tisPriorityClassNumber;
			TisResult result = ((ITisClassicStackList)m_TisStackList).GetPriorityClassElement(position, out tisPriorityClassNumber);
			pos = position;
			priorityClassNumber = tisPriorityClassNumber;
			// A result equal to default(TisResult) counts as success; any other value clears the
			// class number and returns false.
			if (result != default(TisResult))
			{
				pos = 0;
				priorityClassNumber = 0;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads one start-info record and converts its event class and identifier to the debugger
		/// enums by numeric cast.
		/// </summary>
		public bool GetNextStartInfoElement(out EventClass eventClass, out EventIdentifier eventIdentifier, out int eventNumber, out int priorityClassNumber, out int obNumber, out byte dataIdentifier1, out byte dataIdentifier2, out ushort[] additionalInfo)
		{
			eventClass = default(EventClass);
			eventIdentifier = default(EventIdentifier);
			eventNumber = 0;
			priorityClassNumber = 0;
			obNumber = 0;
			dataIdentifier1 = 0;
			dataIdentifier2 = 0;
			additionalInfo = null;
			if (m_TisStackList == null)
			{
				return false;
			}
			TisServer.EventClass tisEventClass;
			TisServer.EventIdentifier tisEventIdentifier;
			int tisEventNumber, tisPriorityClassNumber, tisObNumber;
			byte tisDataIdentifier1, tisDataIdentifier2;
			ushort[] tisAdditionalInfo;
			TisResult result = ((ITisClassicStackList)m_TisStackList).GetNextStartInfoElement(out tisEventClass, out tisEventIdentifier, out tisEventNumber, out tisPriorityClassNumber, out tisObNumber, out tisDataIdentifier1, out tisDataIdentifier2, out tisAdditionalInfo);
			eventClass = (EventClass)tisEventClass;
			eventIdentifier = (EventIdentifier)tisEventIdentifier;
			eventNumber = tisEventNumber;
			priorityClassNumber = tisPriorityClassNumber;
			obNumber = tisObNumber;
			dataIdentifier1 = tisDataIdentifier1;
			dataIdentifier2 = tisDataIdentifier2;
			additionalInfo = tisAdditionalInfo;
			// The TIS call fills the outputs before its result is checked, so on failure they are
			// reset to defaults. Callers never see partial data with a false return.
			if (result != default(TisResult))
			{
				eventClass = default(EventClass);
				eventIdentifier = default(EventIdentifier);
				eventNumber = 0;
				priorityClassNumber = 0;
				obNumber = 0;
				dataIdentifier1 = 0;
				dataIdentifier2 = 0;
				additionalInfo = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads one U-stack record. On failure the general values array is null and the other
		/// outputs are zero or default.
		/// </summary>
		public bool GetNextUStackElement(out ushort[] generalValues, out BlockClass blockType, out int blockNumber, out int offset, out int synchroErrorEvents)
		{
			generalValues = null;
			blockType = default(BlockClass);
			blockNumber = 0;
			offset = 0;
			synchroErrorEvents = 0;
			if (m_TisStackList == null)
			{
				return false;
			}
			ushort[] tisGeneralValues;
			TisServer.Block tisBlockType;
			int tisBlockNumber, tisOffset, tisSynchroErrorEvents;
			TisResult result = ((ITisClassicStackList)m_TisStackList).GetNextUStackElement(out tisGeneralValues, out tisBlockType, out tisBlockNumber, out tisOffset, out tisSynchroErrorEvents);
			generalValues = tisGeneralValues;
			blockType = (BlockClass)tisBlockType;
			blockNumber = tisBlockNumber;
			offset = tisOffset;
			synchroErrorEvents = tisSynchroErrorEvents;
			if (result != default(TisResult))
			{
				generalValues = null;
				blockType = default(BlockClass);
				blockNumber = 0;
				offset = 0;
				synchroErrorEvents = 0;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads one B-stack record with its priority class, the calling block and offset, and two
		/// data-block type and number pairs, each converted to BlockClass.
		/// </summary>
		public bool GetNextBStackElement(out int priorityClassNumber, out BlockClass blockType, out int blockNumber, out int offset, out BlockClass dataBlock1, out BlockClass dataBlock2, out int dataBlockNumber1, out int dataBlockNumber2)
		{
			priorityClassNumber = 0;
			blockType = default(BlockClass);
			blockNumber = 0;
			offset = 0;
			dataBlock1 = default(BlockClass);
			dataBlock2 = default(BlockClass);
			dataBlockNumber1 = 0;
			dataBlockNumber2 = 0;
			if (m_TisStackList == null)
			{
				return false;
			}
			int tisPriorityClassNumber;
			TisServer.Block tisBlockType;
			int tisBlockNumber, tisOffset;
			TisServer.Block tisDataBlock1, tisDataBlock2;
			int tisDataBlockNumber1, tisDataBlockNumber2;
			TisResult result = ((ITisClassicStackList)m_TisStackList).GetNextBStackElement(out tisPriorityClassNumber, out tisBlockType, out tisBlockNumber, out tisOffset, out tisDataBlock1, out tisDataBlock2, out tisDataBlockNumber1, out tisDataBlockNumber2);
			priorityClassNumber = tisPriorityClassNumber;
			blockType = (BlockClass)tisBlockType;
			blockNumber = tisBlockNumber;
			offset = tisOffset;
			dataBlock1 = (BlockClass)tisDataBlock1;
			dataBlock2 = (BlockClass)tisDataBlock2;
			dataBlockNumber1 = tisDataBlockNumber1;
			dataBlockNumber2 = tisDataBlockNumber2;
			if (result != default(TisResult))
			{
				priorityClassNumber = 0;
				blockType = default(BlockClass);
				blockNumber = 0;
				offset = 0;
				dataBlock1 = default(BlockClass);
				dataBlock2 = default(BlockClass);
				dataBlockNumber1 = 0;
				dataBlockNumber2 = 0;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Out-parameter form of the L-stack read, which returns the raw local-data bytes and their
		/// count instead of an element object.
		/// </summary>
		public bool GetNextLStackElement(out BlockClass blockType, out int blockNumber, out int offset, out int localdataCount, out byte[] localDataBytes)
		{
			blockType = default(BlockClass);
			blockNumber = 0;
			offset = 0;
			localdataCount = 0;
			localDataBytes = null;
			if (m_TisStackList == null)
			{
				return false;
			}
			TisServer.Block tisBlockType;
			int tisBlockNumber, tisOffset, tisLocaldataCount;
			byte[] tisLocalDataBytes;
			TisResult result = ((ITisClassicStackList)m_TisStackList).GetNextLStackElement(out tisBlockType, out tisBlockNumber, out tisOffset, out tisLocaldataCount, out tisLocalDataBytes);
			blockType = (BlockClass)tisBlockType;
			blockNumber = tisBlockNumber;
			offset = tisOffset;
			localdataCount = tisLocaldataCount;
			localDataBytes = tisLocalDataBytes;
			if (result != default(TisResult))
			{
				blockType = default(BlockClass);
				blockNumber = 0;
				offset = 0;
				localdataCount = 0;
				localDataBytes = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Object form of the L-stack read. It returns null before Init or when the TIS list yields
		/// no element. If the list is set but the device is null, the element constructor throws
		/// ArgumentNullException.
		/// </summary>
		public IDebugLStackElement GetNextLStackElement()
		{
			if (m_TisStackList == null)
			{
				return null;
			}
			ITisLStackElement tisLStackElement = ((ITisClassicStackList)m_TisStackList).GetNextLStackElement();
			if (tisLStackElement != null)
			{
				return new DebugLStackElement(m_Device, tisLStackElement);
			}
			return null;
		}

		/// <summary>
		/// Uses the plus stack-list interface; if the wrapped list does not implement
		/// ITisPlusStackList, the cast throws InvalidCastException.
		/// </summary>
		public bool GetStackElement(out BlockClass blockType, out int blockNumber, out int instruction)
		{
			blockType = default(BlockClass);
			blockNumber = 0;
			instruction = 0;
			if (m_TisStackList == null)
			{
				return false;
			}
			TisServer.Block tisBlockType;
			int tisBlockNumber, tisInstruction;
			// Returns the block type, block number and instruction of one stack entry, all reset
			// to defaults when the result is not default(TisResult).
			TisResult result = ((ITisPlusStackList)m_TisStackList).GetStackElement(out tisBlockType, out tisBlockNumber, out tisInstruction);
			blockType = (BlockClass)tisBlockType;
			blockNumber = tisBlockNumber;
			instruction = tisInstruction;
			if (result != default(TisResult))
			{
				blockType = default(BlockClass);
				blockNumber = 0;
				instruction = 0;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reports which OB was interrupted and on which core, from the plus stack list.
		/// </summary>
		public bool GetInterruptStackElement(out int obNumber, out int coreNumber)
		{
			obNumber = 0;
			coreNumber = 0;
			if (m_TisStackList == null)
			{
				return false;
			}
			int tisObNumber, tisCoreNumber;
			TisResult result = ((ITisPlusStackList)m_TisStackList).GetInterruptStackElement(out tisObNumber, out tisCoreNumber);
			obNumber = tisObNumber;
			coreNumber = tisCoreNumber;
			if (result != default(TisResult))
			{
				obNumber = 0;
				coreNumber = 0;
				return false;
			}
			return true;
		}

        /// <summary>
        /// Returns a call-stack list together with its OB and core numbers in one call. The list is
        /// handed back as the TIS layer returned it, or null on failure.
        /// </summary>
        public bool GetCombinedStackElement(out IList callStackList, out int obNumber, out int coreNumber)
		{
			callStackList = null;
			obNumber = 0;
			coreNumber = 0;
			if (m_TisStackList == null)
			{
				return false;
			}
			IList tisCallStackList = null;
			int tisObNumber, tisCoreNumber;
			TisResult result = ((ITisPlusStackList)m_TisStackList).GetCombinedStackElement(out tisCallStackList, out tisObNumber, out tisCoreNumber);
			callStackList = tisCallStackList;
			obNumber = tisObNumber;
			coreNumber = tisCoreNumber;
			if (result != default(TisResult))
			{
				callStackList = null;
				obNumber = 0;
				coreNumber = 0;
				return false;
			}
			return true;
		}


		/// <summary>
		/// Runs the virtual Dispose(true), which does no work here, and suppresses finalization.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Supplies the device and TIS list after construction. Passing a null list keeps the
		/// object in its empty state, where every getter reports no data.
		/// </summary>
		internal void Init(DebugDevice device, ITisStackList tisStackList)
		{
			m_Device = device;
			m_TisStackList = tisStackList;
		}
	}
}
