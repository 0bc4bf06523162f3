/*
 * Supplies the prompt text for the address cell. IsPromptText calls the delegate given at
 * construction each time, so it reports a prompt only while the row is currently the last empty
 * one. GetPromptText returns the one resource string built in the constructor.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  /// <summary>
  /// Provides the prompt text shown in the last empty row.
  /// </summary>
  internal class AddressPropertyAdapterPrompt : IPromptTextServiceProvider
  {
    private const string MessagePromptAddNew = "MsgPromptTextLastRow";
    private const string ResourceAssembly = "Siemens.Automation.DomainServices.DomainGrid.dll";
    private const string ResourceNameSpace = "Siemens.Automation.DomainServices.DomainGrid.StringResources";

    MultiLanguageString m_PromptText;

    Func<bool> m_IsLastEmptyRow;

    public AddressPropertyAdapterPrompt(Func<bool> isLastEmptyRow)
    {
      // A null delegate is rejected here because IsPromptText invokes it without a check.
      if (isLastEmptyRow == null)
      {
        throw new ArgumentNullException("isLastEmptyRow");
      }

      m_IsLastEmptyRow = isLastEmptyRow;
      m_PromptText = new MultiLanguageString(MessagePromptAddNew, ResourceAssembly, ResourceNameSpace);
    }

    public bool IsPromptText(ITypeDescriptorContext typdeDescriptorContext)
    {
      if (m_IsLastEmptyRow())
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// The context and culture are ignored, and the same string object is returned on every call.
    /// </summary>
    public object GetPromptText(ITypeDescriptorContext typdeDescriptorContext, CultureInfo cultureInfo)
    {
      return m_PromptText;
    }
  }
}
