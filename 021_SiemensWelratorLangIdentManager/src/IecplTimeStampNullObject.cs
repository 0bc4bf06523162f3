/*
 * Satisfies IIECPLTimeStamps without any timestamp behaviour. Its properties are plain
 * auto-properties that hold whatever is assigned and start at false or default(DateTime), while
 * each of its seven methods throws NotSupportedException. Callers can read and write the
 * properties freely, but setting timestamps by kind, copying them from another object, or locking
 * or suspending change tracking fails at once.
 */
using Siemens.Automation.ObjectFrame				 ;
using Siemens.Welrator.PlcLanguages.BlockLogic							;
using System;
						
namespace	Siemens.Welrator.Lang.IdentManager				.DOL				.Utilities
{
	/// <summary>
	/// Has no state beyond the auto-properties, so an instance is tied to no core object.
	/// </summary>
	internal			sealed					class IecplTimeStampNullObject					: IIECPLTimeStamps
		{
		#region properties
		public bool				IsLocked						{					get;					set;				}
		public DateTime				Modified						{					get;					set;				}
		public DateTime				LoadRelevantModified						{					get;					set;				}
		public DateTime				CodeModified						{					get;					set;				}
		public DateTime				InterfaceModified						{					get;					set;				}
		public DateTime				ParameterModified						{					get;					set;				}
		public DateTime				StructureModified						{					get;					set;				}
		public DateTime				OMSpTypeModified						{					get;					set;				}
		public bool				OffsetsValid						{					get;					set;				}
		public DateTime				OffsetRelevantModified						{					get;					set;				}
		public DateTime				LastDownload						{					get;					set;				}
		public DateTime				CompileTime						{					get;					set;				}
		#endregion
    
		#region methods
		/// <summary>
		/// Every Set overload throws before looking at its arguments, so the default dateTime value
		/// is never used.
		/// </summary>
		public bool Set (Timestamps whichTimeStamps, System.DateTime dateTime = default(DateTime))
		{
			throw new NotSupportedException();
		}
        
		public bool Set (TimestampType whichTimeStamps, System.DateTime dateTime = default(DateTime))
		{
			throw new NotSupportedException();
		}
        
		public bool Set (PlcLanguages.OMS.Timestamps whichTimeStamp, System.DateTime dateTime = default(DateTime))
		{
			throw new NotSupportedException();
		}
        
		public bool Copy (ICoreObject source, Timestamps whichTimeStamps = Timestamps.all)
		{
			throw new NotSupportedException();
		}
        
		/// <summary>
		/// Throws instead of returning a disposable, so callers cannot wrap work in a using block
		/// with this object.
		/// </summary>
		public IDisposable LockoutChanges()
		{
			throw new NotSupportedException();
		}
        
		public IDisposable SuspendLockout()
		{
			throw new NotSupportedException();
		}
        
		public bool Copy (IIECPLObject sourceBlock, Timestamps whichTimeStamps = Timestamps.all)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
