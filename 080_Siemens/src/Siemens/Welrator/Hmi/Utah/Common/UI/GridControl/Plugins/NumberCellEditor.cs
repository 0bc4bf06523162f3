/*
 * Edits a numeric cell with an up-down box placed over the cell text, and keeps the original
 * numeric type of the stored value. DoEdit builds the box, uses ReadData to set the range and load
 * the value, and records the value's type in dataType; CheckProperties then checks the configured
 * MinValue and MaxValue against that type's range. OnEditTerminated parses the box text into the
 * decimal field value and replaces out-of-range input with MaxValue. WriteData then converts the
 * value back to the recorded type before writing it. MinValue, MaxValue and DecimalPlaces are
 * copied into the box during DoEdit, so they must be set before editing starts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
    /// <summary>
    /// Summary description for NumberCellEditor.
    /// </summary>
	public class NumberCellEditor : CellEditor
	{
		#region Constants
		/// <summary>
		/// Gap in pixels between the usable area's left edge and the text. It sets the box's X
		/// position and reduces the inner text box's width.
		/// </summary>
		public const int textConstantOffset
		= 2;
		#endregion

		#region private members
        private NumericBox numericBox;
		/// <summary>
		/// The last committed value as a decimal. Only OnEditTerminated sets it; WriteData and
		/// ToString read it.
		/// </summary>
		private decimal value;
		/// <summary>
		/// The type of the stored value as read when editing began. WriteData converts back to this
		/// type.
		/// </summary>
		private Type dataType;
		#endregion

		#region Private methods

        /// <summary>
        /// A NumericUpDown that exposes its inner text box as numControl, so its size and focus can
        /// be set directly.
        /// </summary>
        public class NumericBox : NumericUpDown
        {
            public System.Windows.Forms.TextBox numControl;

            public NumericBox()
            {
                // Takes the first child control that is a TextBox. If there is none, numControl
                // stays null.
                object[] allControls = new object[this.Controls.Count];
                this.Controls.CopyTo(allControls, 0);

                for (int i = 0; i < allControls.Length; i++)
                {
                    if (allControls[i] is System.Windows.Forms.TextBox)
                    {
                        numControl = (TextBox)allControls[i];
                        break;
                    }
                }

            }
        }
       
		/// <summary>
		/// The order matters here: the box is placed before the value is read, and ReadData sets
		/// Minimum and Maximum before Value so that the value is accepted.
		/// </summary>
		private void InitializeComponents(System.Windows.Forms.UserControl editControl)
		{           
            numericBox = new NumericBox();
            numericBox.BorderStyle = BorderStyle.None;
            numericBox.Location = TextBoxLocation;
            numericBox.Font = this.Font;
            numericBox.BackColor = this.BackColor;
            numericBox.ForeColor = this.ForeColor;
            // Only the inner text box is resized, to the usable width minus the offset.
            numericBox.numControl.Size = new System.Drawing.Size(usableRectangle.Width-textConstantOffset,
                                                                 usableRectangle.Height);
            try
            {
                // A null stored value makes GetType throw. That failure, and any failure in
                // ReadData, is rethrown as a single GridException with CellDataReadFailed.
                Type objType=this.AssociatedCell.CellData.Content.ReadAttribute().GetType();
                ReadData(objType);
                dataType=objType;
            }
            catch
            {
                throw new GridException("Reading the CellData in StringCellEditor failed",GridException.ReasonID.CellDataReadFailed);
            }
            numericBox.KeyDown += Common_KeyPress;
            editControl.Controls.Add(numericBox);
            numericBox.numControl.Focus();
		}

		private void ReadData(Type type)
		{
			// Double and Single cells take DecimalPlaces from the property. Every other value type
			// keeps the 0 set by InitCommonProperties.
			if(type.IsValueType)
			{
				switch(type.FullName)
				{
					case("System.Double"):
                        InitCommonProperties();
                        numericBox.DecimalPlaces = (int)decimalPlaces;
						break;
					case("System.Single"):
                        InitCommonProperties();
                        numericBox.DecimalPlaces = (int)decimalPlaces;
						break;
					default:
                        InitCommonProperties();
						break;
				}
				// Convert.ToDecimal throws for values it cannot convert, such as a NaN double.
				decimal numValue=System.Convert.ToDecimal(this.AssociatedCell.CellData.Content.ReadAttribute());
                // Stored values outside the range are shown as MaxValue. With the default range of
                // 0 to 100, both 150 and -5 show as 100.
                if (numValue >= numericBox.Minimum && numValue <= numericBox.Maximum)
                {
                    numericBox.Value = numValue;
                }
                else
                {
                    numericBox.Value = maxValue;
                }
				
			}
			else
			{
				throw new GridException("The type should be only value type",GridException.ReasonID.NotValueType);				
			}
		}

		/// <summary>
		/// Converts the decimal value back to the recorded type with an explicit cast. Casts to
		/// integer types drop any fraction toward zero and throw OverflowException when the value
		/// does not fit, for example 300 for a Byte cell.
		/// </summary>
		private void WriteData(Type type)
		{
			if(type.IsValueType)
			{
				switch(type.FullName)
				{
					case("System.Byte"):
						this.AssociatedCell.CellData.Content.WriteAttribute((byte)value);
						break;
					case("System.Decimal"):
						this.AssociatedCell.CellData.Content.WriteAttribute(value);
						break;
					case("System.Double"):
						this.AssociatedCell.CellData.Content.WriteAttribute((double)value);
						break;
					case("System.Single"):
						this.AssociatedCell.CellData.Content.WriteAttribute((float)value);
						break;
					case("System.Int32"):
						this.AssociatedCell.CellData.Content.WriteAttribute((int)value);
						break;
					case("System.Int64"):
						this.AssociatedCell.CellData.Content.WriteAttribute((long)value);
						break;
					case("System.SByte"):
						this.AssociatedCell.CellData.Content.WriteAttribute((sbyte)value);
						break;
					case("System.Int16"):
						this.AssociatedCell.CellData.Content.WriteAttribute((short)value);
						break;
					case("System.UInt32"):
						this.AssociatedCell.CellData.Content.WriteAttribute((uint)value);
						break;
					case("System.UInt64"):
						this.AssociatedCell.CellData.Content.WriteAttribute((ulong)value);
						break;
					case("System.UInt16"):
						this.AssociatedCell.CellData.Content.WriteAttribute((ushort)value);
						break;
					default:
						throw new GridException("The type should be only value type",GridException.ReasonID.NotValueType);
				}
			}
			else
			{
				throw new GridException("The type should be only value type",GridException.ReasonID.NotValueType);
			}
		}

        /// <summary>
        /// Resets DecimalPlaces to 0 and copies the configured range into the box.
        /// </summary>
        private void InitCommonProperties()
        {
            numericBox.DecimalPlaces = 0;
            numericBox.Minimum = MinValue;
            numericBox.Maximum = MaxValue;
        }
		#endregion

		#region Constructor
		public NumberCellEditor():base()
		{
		}
		#endregion

        #region Public methods
        /// <summary>
		/// writes the edited value back to the cell and terminates the editing
		/// </summary>
		public override void OnEditTerminated()
		{
			// Convert.ToDecimal parses with the current culture, and text that is not a number
			// throws FormatException, which is not caught here. A parsed value outside Minimum to
			// Maximum is stored as MaxValue, so with a range of 0 to 100 an entry of 250 is
			// written as 100.
			decimal currentValue=System.Convert.ToDecimal(numericBox.Text);
			if(currentValue >= numericBox.Minimum && currentValue <= numericBox.Maximum)
				value=currentValue;
			else
				value= maxValue;

            // SetData uses the dataType recorded by DoEdit, so OnEditTerminated must come after a
            // DoEdit.
            SetData();
            base.OnEditTerminated();
        }
		/// <summary>
		/// starts the editing process.
		/// the NumberCellEditor is created for a specofic edit opertion like TextEdit 
		/// </summary>
		/// <param name="sender">this paramater holds the reference of the source </param>
        /// <param name="e">Parameters for Cell Edit</param>
		protected override void DoEdit(object sender, CellEditEventArgs e)
		{
			base.DoEdit(sender,e);
            InitializeComponents(e.EditControl);
            // CheckProperties runs after the box has been added to the edit control, so a range
            // exception from it occurs with the box already in place.
            CheckProperties();
        }

		private void CheckProperties()
		{
			// The type is read again from the cell here instead of using dataType.
			Type type=this.AssociatedCell.CellData.Content.ReadAttribute().GetType();
			// Types that are not value types pass with no check. Value types not listed below
			// throw NotValueType.
			if(type.IsValueType)
			{
				switch(type.FullName)
				{
					case("System.Byte"):
                        // Byte, UInt16 and UInt32 check the lower bound against zero. Decimal,
                        // Double and Single check against the decimal range.
                        if (!(minValue >= 0 && MaxValue <= Byte.MaxValue))
						{
							throw new GridException("value is out of range for defined type",GridException.ReasonID.OutOfRange);
						}
						break;
					case("System.Decimal"):
						if(!(minValue>=Decimal.MinValue && MaxValue<=Decimal.MaxValue))
						{
							throw new GridException("value is out of range for defined type",GridException.ReasonID.OutOfRange);
						}
						break;
					case("System.Double"):
						if(!(minValue>=Decimal.MinValue && MaxValue<=Decimal.MaxValue))
						{
							throw new GridException("value is out of range for defined type",GridException.ReasonID.OutOfRange);
						}
						break;
					case("System.Single"):
						if(!(minValue>=Decimal.MinValue && MaxValue<=Decimal.MaxValue))
						{
							throw new GridException("value is out of range for defined type",GridException.ReasonID.OutOfRange);
                        }
                        break;
                    case ("System.Int32"):
                        // With MinValue -5 and MaxValue 100, an Int32 cell passes, while a Byte
                        // cell throws OutOfRange.
                        if (!(minValue >= Int32.MinValue && MaxValue <= Int32.MaxValue))
                        {
                            throw new GridException("value is out of range for defined type", GridException.ReasonID.OutOfRange);
                        }
						break;
					case("System.Int64"):
						if(!(minValue>=Int64.MinValue && MaxValue <=Int64.MaxValue))
						{
							throw new GridException("value is out of range for defined type",GridException.ReasonID.OutOfRange);
                        }
						break;
					case("System.SByte"):
                        if (!(minValue >= SByte.MinValue && MaxValue <= SByte.MaxValue))
                        {
                            throw new GridException("value is out of range for defined type", GridException.ReasonID.OutOfRange);
                        }
						break;
					case("System.Int16"):
						if(!(minValue>=Int16.MinValue && MaxValue<=Int16.MaxValue))
						{
							throw new GridException("value is out of range for defined type",GridException.ReasonID.OutOfRange);
						}
						break;
					case("System.UInt32"):
                        if (!(minValue >= 0 && MaxValue <= UInt32.MaxValue))
                        {
                            throw new GridException("value is out of range for defined type", GridException.ReasonID.OutOfRange);
                        }
						break;
					case("System.UInt64"):
						if(!(minValue>=UInt64.MinValue&& MaxValue<=UInt64.MaxValue))
						{
							throw new GridException("value is out of range for defined type",GridException.ReasonID.OutOfRange);
						}
						break;
					case("System.UInt16"):
                        if (!(minValue >= 0 && MaxValue <= UInt16.MaxValue))
                        {
                            throw new GridException("value is out of range for defined type", GridException.ReasonID.OutOfRange);
                        }
						break;
					default:
						throw new GridException("The type should be only value type",GridException.ReasonID.NotValueType);
				}
			}
		}

		/// <summary>
		/// Any failure from WriteData, including an overflowing cast or a type it does not handle,
		/// becomes a GridException with CellDataWriteFailed.
		/// </summary>
		private void SetData()
		{
            try
            {
                WriteData(dataType);
            }
            catch
            {
                throw new GridException("SetData() in StringCellEditor failed", GridException.ReasonID.CellDataWriteFailed);
            }
        }

		/// <summary>
		/// Creates a String of the Data
		/// </summary>
		/// <returns>The string of the Data</returns>
		public override string ToString()
		{
			// Reports the last committed value.
			return "\nWritten Text in Cell and Displayed over Control is : " + value.ToString();
        }
        #endregion

        #region Properties
        /// <summary>
        /// X sits textConstantOffset pixels in from the usable area's left edge, and Y centres the
        /// font height in the usable area. With usable X 0, Y 0, height 20 and font height 14, the
        /// location is (2,3).
        /// </summary>
        private Point TextBoxLocation
        {
            get
            {
                //Compute the Y value of the point to the starting point of the text displayed in the cell.
                int termY = usableRectangle.Y + (usableRectangle.Height - Font.Height) / 2;

                return new Point(usableRectangle.X + textConstantOffset//Constant value = 2
                                                , termY);
            }
        }

        public uint DecimalPlaces
        {
            get { return decimalPlaces; }
            set { decimalPlaces = value; }
        }
        /// <summary>
        /// Used only for Double and Single cells, and starts at 0.
        /// </summary>
        protected uint decimalPlaces;

        public decimal MinValue
        {
            get { return minValue; }
            set { minValue = value; }
        }
        /// <summary>
        /// Starts at 0, so a negative entry counts as out of range and is replaced by MaxValue
        /// until MinValue is lowered.
        /// </summary>
        protected decimal minValue;

        public decimal MaxValue
        {
            get { return maxValue; }
            set { maxValue = value; }
        }
        /// <summary>
        /// Starts at 100. It is also the replacement for any out-of-range value, both when reading
        /// and when committing.
        /// </summary>
        protected decimal maxValue = 100;
        #endregion
    }
}
