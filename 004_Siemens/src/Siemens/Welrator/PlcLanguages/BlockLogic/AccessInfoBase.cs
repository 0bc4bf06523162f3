using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.PLTypes;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.CodeGenPlus.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockInterface.DOLInternal;
using Siemens.Automation.BusinessLib.DOLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
    /// Base class of all accesses.
    /// </summary>
    public abstract class AccessInfoBase
    {
        /// <summary>
        /// -1 means the value is not yet computed. NativeLocation fills it lazily, and setting it
        /// back to -1 forces a new computation.
        /// </summary>
        private int m_NativeLocation = -1;        //this is an int now, as this is needed for data blocks, too.
        private IMemoryLayout m_MemoryLayout;

		/// <summary>
		/// Initializes a new instance of the <see cref="AccessInfoBase"/> class.
		/// </summary>
		protected AccessInfoBase()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="AccessInfoBase"/> class.
		/// </summary>
		/// <param name="layoutService"></param>
		protected AccessInfoBase(IMemoryLayout layoutService)
		{
			m_MemoryLayout = layoutService;
			if (m_MemoryLayout != null)
			{
				// A layout without offsets is refused at once; null is accepted here but makes
				// GetMemoryLayout throw later.
				if (!m_MemoryLayout.HasOffsets)
				{
					throw new PlusExpandException("The IMemoryLayout has no valid offsets.");
				}
			}

		}

        /// <summary>
        /// Relevant language: Expand
        /// </summary>
        internal bool IsTypeSafe
        {
            get { return PlusExpandUtilities.IsTypeSafe(ParameterArea); }
        }

		/// <summary>
		/// Gets the native location of the accessed object. Only the nativelocation is 0, if the Location is 0, e.g. an IO.
		/// </summary>
		public virtual int NativeLocation
		{
			get
			{
				if (m_NativeLocation == -1)
				{
					//Cache the native value, too...
					IMemoryLayout layoutService = GetMemoryLayout();

					// StaticTemporary and History members are resolved from the parameter area's
					// pointer number, not from the member's own slot.
					if (layoutService.Member != null && layoutService.Member.SlotType == Location.StaticTemporary)
					{
						m_NativeLocation = PlusExpandUtilities.AreaToPointerNumber(ParameterArea);
					}
					else if (layoutService.Member != null && layoutService.Member.SlotType == Location.History)
					{
						m_NativeLocation = PlusExpandUtilities.AreaToPointerNumber(ParameterArea);
					}
					else
					{
						if (layoutService.Member != null)
						{
							m_NativeLocation = layoutService.Member.SlotNumber;
						}
						else
						{
							// With no member, the slot comes from the block's area pointer; any
							// area other than Classic, Retain or Volatile is not supported.
							switch (ParameterArea)
							{
								case ParameterArea.Classic:
									m_NativeLocation = layoutService.BlockSlotPointer.ClassicSlotNumber;
									break;
								case ParameterArea.Retain:
									m_NativeLocation = layoutService.BlockSlotPointer.RetainSlotNumber;
									break;
								case ParameterArea.Volatile:
									m_NativeLocation = layoutService.BlockSlotPointer.VolatileSlotNumber;
									break;
								default:
									throw new NotSupportedException();
							}
						}
					}
				}
				return m_NativeLocation;
			}
			set
			{
				m_NativeLocation = value;
			}
		}

		internal abstract TypeClass Type { get; set; }

		internal abstract ParameterArea ParameterArea { get; }

		/// <summary>
		/// Sets the memory layout.
		/// </summary>
		/// <param name="value"></param>
		protected void SetMemoryLayout(IMemoryLayout value)
		{
			m_MemoryLayout = value;
			if (m_MemoryLayout != null)
			{
				if (!m_MemoryLayout.HasOffsets)
				{
					throw new PlusExpandException("The IMemoryLayout has no valid offsets.");
				}
			}

		}

		/// <summary>
		/// Gets the memory layout
		/// </summary>
		/// <returns>The memory layout, which was set before. Throws an exception if it is null.</returns>
		/// <remarks>Must not be null.</remarks>
		protected IMemoryLayout GetMemoryLayout()
		{
			if (m_MemoryLayout == null)
			{
				throw new PlusExpandException("m_MemoryLayout can not be null here.");
			}
			return m_MemoryLayout;
		}
    }
}
