/*
 * A constant true or false completion filter: it reports its value as the filter type, yields no
 * browsing filter and serializes as an empty element named after the value.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   
   internal class BooleanValueFilter : AutoCompletionFilter
   { private readonly bool m_Value;

      public override AutoCompletionFilterType Type
      { get { return m_Value ? AutoCompletionFilterType.True : AutoCompletionFilterType.False; } }
      public BooleanValueFilter(bool value)
      { m_Value = value; }
      /// <summary>
      /// Yields null; there is no browsing-filter form for a constant.
      /// </summary>
      protected override IBrowsingFilter ToBrowsingFilterInternal()
      { return null; }
      /// <summary>
      /// bool.ToString gives an element named True or False.
      /// </summary>
      [ExcludeFromCodeCoverage]
      public override void ToXml(XmlWriter writer)
      { writer.WriteStartElement(m_Value.ToString()); writer.WriteEndElement(); }
   }
   
}
