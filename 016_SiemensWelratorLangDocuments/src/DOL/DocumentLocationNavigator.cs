/*
 * Provides the location for a feedback message, taken either from a core object's name or from a
 * source line number. It supplies only text and a fixed CanGoto answer: Goto does nothing, the
 * Changed event keeps no handlers, and CompareTo treats every instance as equal.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.Documents.DOL
{
    internal sealed class DocumentLocationNavigator : ILocationNavigator, IComparable
    {
        private readonly IPropertyAdapter m_PropertyAdapter;
        private readonly ICoreObject m_CoreObject;
        private readonly int m_LineNumber;
        private readonly bool m_CanGoto;

        public DocumentLocationNavigator(ICoreObject coreObject, bool canGoto = false)
            : base()
        {
            m_CoreObject = coreObject;
            // The Name property adapter is tried first; a null object leaves both fields null.
            m_PropertyAdapter = coreObject?.TryGetPropertyAdapter("Siemens.Automation.ObjectFrame.ICoreAttributes.Name");
            m_CanGoto = canGoto;
        }

        public DocumentLocationNavigator(int lineNumber, bool canGoto = false)
        {
            m_LineNumber = lineNumber;
            m_CanGoto = canGoto;
        }

        #region Implemented methods

        public MultiLanguageString LocationText
        {
            get
            {
                // The Name property value comes first, then the object's name, then "Line number
                // N" when a non-zero line was given. For example, the line constructor with 42
                // gives "Line number 42", and with 0 it gives an empty string.
                var locationText = m_PropertyAdapter?.PropertyValue?.ToString() ?? m_CoreObject?.GetName() ?? string.Empty;
                if (string.IsNullOrEmpty(locationText) && m_LineNumber != 0)
                {
                    locationText = "Line number " + m_LineNumber.ToString();
                }
                return locationText;
            }
        }

        #endregion

        #region Implementation of IComparable

        public int CompareTo(object obj)
        {
            return 0;
        }

        #endregion

        public event EventHandler Changed
        {
            add { }
            remove { }
        }

        public bool CanGoto(IWorkingContext workingContext)
        {
            return m_CanGoto;
        }

        public void Goto(IWorkingContext workingContext, IMessageCell message)
        {
        }
    }
}
