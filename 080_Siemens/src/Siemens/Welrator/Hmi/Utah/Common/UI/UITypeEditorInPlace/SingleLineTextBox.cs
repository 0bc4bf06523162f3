/*
 * A borderless single-line text box that checks its text by converting it with an assigned
 * TypeConverter whenever a reflected WM_COMMAND arrives. If the conversion throws, it puts back
 * the last accepted text. The owner sets TypeConverter and TypeContext. Setting TypeContext also
 * decides whether checking applies: properties of type HmiObjectHandle are never checked. In
 * number mode the window is created with the ES_NUMBER style.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
    using System;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

    public class SingleLineTextBox : TextBox
    {
        const int VK_BACK = 8;

        private TypeConverter typeConverter;
        private System.ComponentModel.ITypeDescriptorContext typeContext;   // the ITypeDescriptorContext used to go from #LanguageString to String

        private bool isNumberBox;             // when true this is a number box (has a different background color when disabled), false otherwise

        public SingleLineTextBox() : this(false)
        {
		}
        /// <summary>
        /// Last text that passed Validate; it starts as the initial Text and is what a failed
        /// conversion restores.
        /// </summary>
        private string validText = string.Empty;
        /// <summary>
        /// False only when TypeContext describes an HmiObjectHandle property; it is recomputed on
        /// every TypeContext assignment.
        /// </summary>
        private bool doValidation = true;

        public SingleLineTextBox(bool isNumberBox)
        {
            this.isNumberBox = isNumberBox;

            validText = this.Text;

            Multiline = false;

            BorderStyle = BorderStyle.None;
            ImeMode = ImeMode.Disable;
            doValidation = ShouldValidate();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Read when the window handle is created, so isNumberBox, fixed in the
                // constructor, applies from the first handle on.
                CreateParams cp = base.CreateParams;

                if (isNumberBox)
                {
                    // ES_NUMBER
                    cp.Style |= 0x2000;
                }

                return cp;
            }
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing)
            {
                // the TypeConverter may have been created by this class.  since it's @ design time it stays around forever and consumes lots of memory
                typeConverter = null;
            }
            base.Dispose (disposing);
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //
        // SingleLineTextBox public properties
        //
        /////////////////////////////////////////////////////////////////////////////////////////

        public TypeConverter TypeConverter
        {
            get
            {
                return typeConverter;
            }
            set
            {
                typeConverter = value;
            }
        }

        public System.ComponentModel.ITypeDescriptorContext TypeContext
        {
            get
            {
                return typeContext;
            }
            set
            {
                typeContext = value;
                doValidation = ShouldValidate();
            }
        }

        /// <summary>
        /// Empty text is never checked or stored, so clearing the box is always allowed and
        /// validText keeps the last non-empty value. With no converter, or with checking off, any
        /// text is accepted. The converter parses with the current culture.
        /// </summary>
        private void Validate()
        {
            if (string.Empty != Text)
            {
                try
                {
                    if (doValidation && typeConverter != null)
                    {
                        // perform conversion to validate the text:
                        typeConverter.ConvertFrom(typeContext, CultureInfo.CurrentCulture, this.Text);
                    }
                    validText = this.Text;
                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (SystemException e)
                {
                    ErrorService.AddMessageToLogFile(this, e);

                    Text = validText;
                }
                catch (Exception)
                {
                    Text = validText;
                }
            }
        }

        private bool ShouldValidate()
        {
            if (typeContext != null && typeContext.PropertyDescriptor != null && typeContext.PropertyDescriptor.PropertyType == typeof(HmiObjectHandle))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validate runs on every reflected WM_COMMAND and before the base class handles the
        /// message.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // reflected WM_COMMAND
            if (m.Msg == 0x2111)
            {
                Validate();
            }
            base.WndProc(ref m);
        }
    }
}
