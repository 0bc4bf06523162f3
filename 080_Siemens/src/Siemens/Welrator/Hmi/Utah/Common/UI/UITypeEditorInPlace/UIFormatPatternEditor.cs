using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Diagnostics;

using ListBox = Siemens.Welrator.Hmi.Utah.Common.UI.Controls.ListBox;

#if ((!SDK))
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
#else
using Siemens.ROS.HMIRT.Error;
#endif

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// HmiCommonUITypeEditor for choosing a format pattern using a popup.
	/// </summary>
	public class UIFormatPatternEditor : HmiUITypeEditor
	{
		#region Static Fields
		static ResourceManager manager = new ResourceManager(typeof(UIFormatPatternEditor));
		#endregion

		#region Private Fields
		private IWindowsFormsEditorService edSvc;
		#endregion

		#region Construction
		public UIFormatPatternEditor() { }
		#endregion

		#region UIBaseFormatPatternEditor Members

		/// <summary>
		/// Edits values
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// inits 
			typeContext = context;

			// constructs the controls used for editing
			ListBox editListBox = new ListBox();
			Graphics canvas = null;
			editListBox.SelectionMode = SelectionMode.One;
			editListBox.Sorted = false;
			editListBox.BorderStyle = BorderStyle.None;
			editListBox.KeyDown += new KeyEventHandler(ListBox_KeyDown);
			editListBox.Click += new EventHandler(ValueChanged);
			try
			{
				if (context != null && context.Instance != null && provider != null)
				{
					edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
					if (edSvc != null)
					{
						canvas = editListBox.CreateGraphics();
						if (canvas != null)
						{
							Size stringLength = Size.Empty;
							// to force size reevaluation
							editListBox.Size = Size.Empty;
							editListBox.Items.Clear();

							string myFormatPattern = "";
							TagEditDataFormatted myBaseFormatType = (TagEditDataFormatted)context.Instance;
							if (context.Instance is TagEditDataFormatted && myBaseFormatType != null)
							{
								switch (myBaseFormatType.DisplayType)
								{
									case Siemens.Welrator.Hmi.Utah.Text.DisplayTypes.Binary:
										myFormatPattern = manager.GetString("FormatPatternBinary");
										break;
									case Siemens.Welrator.Hmi.Utah.Text.DisplayTypes.Hexadecimal:
										myFormatPattern = manager.GetString("FormatPatternHexadecimal");
										break;
									case Siemens.Welrator.Hmi.Utah.Text.DisplayTypes.Decimal:
										myFormatPattern = manager.GetString("FormatPatternDecimal");
										break;
									default:
										myFormatPattern = "";
										break;
								}
							}
							String[] formatPatternItems = myFormatPattern.Split(';');
							// the decimal separator varies from country to country, but the formatPatternItems
							// are localizable as well, so we need to localize them here too, and use a '.' as soon
							// as we have double parse it.
							char deciamlSeparator = Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator[0];

							// if we have int 8 or int 16, in most cases we do not have decimal digits, and no exponent,
							// when looking at the internalDataType does not help, because the dataType is ALWAYS double.

							if (myBaseFormatType != null && myBaseFormatType.DisplayType == Siemens.Welrator.Hmi.Utah.Text.DisplayTypes.Decimal && myBaseFormatType.IsIntTagConnected())
							{
								// int16
								if (myBaseFormatType.IsUIntTagConnected())
								{
									for (int j = 0; j < formatPatternItems.Length; j++)
									{
										if (formatPatternItems[j].IndexOfAny(new char[] { '.', 'e', 's' }) == -1)
										{
											editListBox.Items.Add(formatPatternItems[j]);

											stringLength = canvas.MeasureString(formatPatternItems[j], editListBox.Font).ToSize();
											if (stringLength.Width > editListBox.Size.Width)
											{
												editListBox.Size = stringLength;
											}
										}
									}
								}
								// int8
								else
								{
									for (int j = 0; j < formatPatternItems.Length; j++)
									{
										if (formatPatternItems[j].IndexOfAny(new char[] { '.', 'e' }) == -1)
										{
											editListBox.Items.Add(formatPatternItems[j]);

											stringLength = canvas.MeasureString(formatPatternItems[j], editListBox.Font).ToSize();
											if (stringLength.Width > editListBox.Size.Width)
											{
												editListBox.Size = stringLength;
											}
										}
									}
								}
							}
							else
							{
								// float
								for (int j = 0; j < formatPatternItems.Length; j++)
								{
									editListBox.Items.Add(formatPatternItems[j].Replace('.', deciamlSeparator));

									stringLength = canvas.MeasureString(formatPatternItems[j], editListBox.Font).ToSize();
									if (stringLength.Width > editListBox.Size.Width)
									{
										editListBox.Size = stringLength;
									}
								}
							}

							// setup the editing Control

							for (int i = 0; i < editListBox.Items.Count; i++)
							{
								if ((string)value == (string)editListBox.Items[i])
									editListBox.SelectedIndex = i;
							}

							// we MUST set the size before the call of DropDownControl
							editListBox.Height *= Math.Min(editListBox.Items.Count, 5);
							
							edSvc.DropDownControl(editListBox);
							if (editListBox.SelectedItem != null)
								value = editListBox.SelectedItem;

							// remove handles...
							editListBox.KeyDown -= new KeyEventHandler(ListBox_KeyDown);
							editListBox.Click -= new EventHandler(ValueChanged);
						}
					}
				}
			}
			catch (ArgumentException e)
			{
				ErrorService.AddMessage(this, OutputChannels.Debugging, 0,0, "", "", e, "");
			}
			catch (InvalidCastException e)
			{
				ErrorService.AddMessage(this, OutputChannels.Debugging, 0, 0, "", "", e, "");
			}
			catch (MissingManifestResourceException e)
			{
				ErrorService.AddMessage(this, OutputChannels.Debugging, 0, 0, "", "", e, "");
			}
			catch (InvalidOperationException e)
			{
				//dispose popup window when closing
				//display format dialog
				ErrorService.AddMessage(this, OutputChannels.Debugging, 0, 0, "", "", e, "");
			}
			catch (Exception e)
			{
				if (e is OutOfMemoryException)
				{
					throw;
				}
				ErrorService.AddMessage(this, OutputChannels.Debugging, 0, 0, "", "", e, "");
			}
			finally
			{
				if (canvas != null)
				{
					canvas.Dispose();
				}
				editListBox.Dispose();
			}
			return value;
		}

		public void ListBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && edSvc != null)
			{
				edSvc.CloseDropDown();
			}
		}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}

		#endregion

		#region Event Handling

		private void ValueChanged(object sender, System.EventArgs e)
		{
			if (edSvc != null)
			{
				edSvc.CloseDropDown();
			}
		}
        #endregion
    }
}
