/*
 * Checks that the parameters of a generic interface appear in the section order Input, Return,
 * Output, InOut, and throws PolymorphicPartException if they do not. Each section is mapped to a
 * rank from 0 to 3. The loop keeps the highest rank seen so far and fails when a later parameter
 * has a lower rank. For example, Input(0), Output(2), Return(1) fails at Return because 1 < 2, and
 * the message then lists "Input, Output, Return".
 */
using System;
using System.Text;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
  internal class CheckGenericInterfaceSections
  {
    public void Check(IInstruction genericInterface)
    {
      if (genericInterface == null)
        throw new ArgumentNullException(nameof (genericInterface));
      // A null list or a single entry cannot be out of order, so the check passes at once.
      if (genericInterface.LibraryParameterInfo == null || genericInterface.LibraryParameterInfo.Length <= 1)
        return;
      // The highest rank seen so far; it only grows while the loop runs.
      int highestSectionOrder = 0;
      for (int index = 0; index < genericInterface.LibraryParameterInfo.Length; ++index)
      {
        ILibraryParameterInfo libraryParameterInfo = genericInterface.LibraryParameterInfo[index];
        if (libraryParameterInfo != null)
        {
          // The -1 never reaches the comparison, because an unlisted section throws in the default
          // branch.
          int sectionOrder = -1;
          switch (libraryParameterInfo.Section)
          {
            case Section.Input:
              sectionOrder = 0;
              break;
            case Section.InOut:
              sectionOrder = 3;
              break;
            case Section.Output:
              sectionOrder = 2;
              break;
            case Section.Return:
              sectionOrder = 1;
              break;
            default:
              throw new PolymorphicPartException(string.Format("The parameter name '{0}' in the generic interface of element {1} has an invalid section '{2}'. Valid sections are Input, Return, Output, InOut.", (object) libraryParameterInfo.Name, (object) ((IIdent) genericInterface).Display(), (object) libraryParameterInfo.Section.ToString()));
          }
          // A lower rank after a higher one means a section came too late. Equal ranks pass, so
          // repeated sections such as two Inputs are allowed.
          if (sectionOrder < highestSectionOrder)
          {
            StringBuilder stringBuilder = new StringBuilder(string.Format("The sections of the parameters of the generic interface '{0}' should be in order: Input, Return, Output, InOut.", (object) ((IIdent) genericInterface).Display()));
            stringBuilder.Append(" But they are in order: ");
            // This marks where the list starts, so a separator is added only before the second and
            // later entries.
            int listStart = stringBuilder.Length;
            // Lists every section for the message; null entries are skipped as above.
            for (int parameterIndex = 0; parameterIndex < genericInterface.LibraryParameterInfo.Length; ++parameterIndex)
            {
              ILibraryParameterInfo listedParameterInfo = genericInterface.LibraryParameterInfo[parameterIndex];
              if (listedParameterInfo == null)
                continue;
              if (stringBuilder.Length > listStart)
                stringBuilder.Append(", ");
              stringBuilder.Append(listedParameterInfo.Section.ToString());
            }
            throw new PolymorphicPartException(stringBuilder.ToString());
          }
          if (sectionOrder != highestSectionOrder && sectionOrder > highestSectionOrder)
            highestSectionOrder = sectionOrder;
        }
      }
    }
  }
}
