using System;
using System.Collections.Generic;
using System.Drawing.Design;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.DebugSupport
{
	/// <summary>
	/// Adapts an IDebugValue to ITEDebugValue; all members read the wrapped value live.
	/// </summary>
	public class TEDebugValue : ITEDebugValue
	{
		#region Properties

		#region DebugValue
		private IDebugValue DebugValue
		{
			get;
			set;
		}
		#endregion

		#region DataType
        /// <summary>
        /// Return the data type of this debug value
        /// </summary>
		TypeClass ITEDebugValue.DataType
		{
			get
			{
				return DebugValue.DataType;
			}
		}
		#endregion

		#region DefaultFormat
        /// <summary>
        /// Return a default format for this debug value
        /// </summary>
		Format ITEDebugValue.DefaultFormat
		{
			get
			{
				return DebugValue.DefaultFormat;
			}
		}
		#endregion

		#region OutputString
		string ITEDebugValue.OutputString
		{
			get
			{
				return this.DebugValue.OutputString; 
			}
		}
		#endregion

		#region OutputFormat

        /// <summary>
        /// Gets and sets the display format of this debug value (may only switch between display formats grouped by the same PLCDataType)
        /// </summary>
		Format ITEDebugValue.OutputFormat
		{
			get
			{
				return DebugValue.OutputFormat;
			}

			set
			{
				DebugValue.OutputFormat = value;
			}
        }
        #endregion


        #region Age
        /// <summary>
        /// It returns, the age of the debug value in cycles.
        /// The age is the age of the data known in the CPU. Even if the CPU halts, this value 
        /// increments with every cycle. The OB1 cycle time is used to adjust the age value.
        /// </summary>
        public virtual int Age
        {
            get { return this.DebugValue.Age; }
            // The setter ignores its value; the age always comes from the wrapped debug value.
            set { }
        }
        #endregion

        #region StatusValid
        bool ITEDebugValue.StatusValid
        {
            get
            {
                return DebugValue.StatusValid;
            }
        }
        #endregion

        #region PossibleFormatList
        /// <summary>
        /// internal use only
        /// </summary>
        IEnumerable<Format> ITEDebugValue.PossibleFormatList
        {
            get
            {
                // Without a data address there is no format list, and callers get null rather than
                // an empty sequence.
                if (DebugValue.DataAddress == null)
                    return null;

                return DebugValue.DataAddress.PossibleFormatList;
            }
        }
        #endregion

        #region SplTypeInfo

        /// <summary>
        /// This adapter never supplies type info.
        /// </summary>
        ISplTypeInfo ITEDebugValue.SplTypeInfo => null;
        #endregion
        #endregion

        #region Constructors
		public TEDebugValue(IDebugValue debugValue)
		{
			// Rejected here so that no member needs a null check later.
			if (debugValue == null)
			{
				throw new ArgumentNullException("debugValue");
			}
			DebugValue = debugValue;
		}
		#endregion
	}
}
