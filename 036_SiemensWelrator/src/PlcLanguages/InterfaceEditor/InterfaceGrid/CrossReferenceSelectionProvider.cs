using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid
{
  /// <summary>
  /// <see cref="ILocalSelectionProvider"/> for proxying selections of the block interface to the cross reference.
  /// </summary>
  public sealed class CrossReferenceSelectionProvider : LocalSelectionProvider
  {
    /// <summary>
    /// public constructor
    /// </summary>
    /// <param name="masterSelectionProvider">the master selection provider</param>
    public CrossReferenceSelectionProvider(ILocalSelectionProvider masterSelectionProvider)
    {
      if (masterSelectionProvider == null)
      {
        throw new ArgumentNullException(nameof(masterSelectionProvider));
      }

      // Register to changes of selections
      masterSelectionProvider.SelectionChanged += OnSelectionChanged;

      // Set selections of the given selection provider
      if (masterSelectionProvider.SelectionCount > 0)
      {
        IList browsables = GetBrowsables(masterSelectionProvider.GetSelectedComponents());
        SetSelectedComponents(browsables);
      }
    }

    /// <summary>
    /// Occurs when a change of the selection happened in the specified selection provider. It exposes
    /// all selected components of this selection provider as <see cref="IBrowsable"/>.
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="e">the event args</param>
    private void OnSelectionChanged(object sender, EventArgs e)
    {
      // A sender that is not a selection provider is ignored, and the previous selection stays in
      // place.
      ILocalSelectionProvider selectionProvider = sender as ILocalSelectionProvider;
      if (selectionProvider != null)
      {
        IList browsables = GetBrowsables(selectionProvider.GetSelectedComponents());
        SetSelectedComponents(browsables);
      }
    }

    /// <summary>
    /// Converts the given object list to a list of <see cref="IBrowsable"/> interface.
    /// This method supports the <see cref="IMemberContainer"/> above <see cref="IMember"/> for sections.
    /// They are resolved to all member which provides an <see cref="IBrowsable"/> for the cross reference.
    /// </summary>
    /// <param name="selectedComponents">the list of selected components</param>
    /// <returns>the <see cref="IBrowsable"/> implementing list</returns>
    private static IList GetBrowsables(ICollection selectedComponents)
    {
      // A null collection gives null rather than an empty list, and that null is passed on to
      // SetSelectedComponents.
      if (selectedComponents == null)
      {
        return null;
      }

      IList browsables = new List<IBrowsable>();
      foreach (object selectedObject in selectedComponents)
      {
        // Objects that are not interface grid objects, or that have no member, are skipped without
        // notice.
        IInterfaceGridObject coneGrigObject = selectedObject as IInterfaceGridObject;
        if (coneGrigObject != null)
        {
          IMember member = coneGrigObject.Member;
          if (member != null)
          {
            // If it is an FB as a whole: Do not add the FB, add the members. 
            if (member.IsSection)
            {
              AddAllMemberInSection(browsables, member);
            }
            else // a single member
            {
              // Members that do not offer IBrowsable are left out, so the result can be shorter
              // than the selection or empty.
              IBrowsable browsable = member.GetService<IBrowsable>();
              if (browsable != null)
              {
                browsables.Add(browsable);
              }
            }
          }
        }
      }
      return browsables;
    }

    private static void AddAllMemberInSection(IList browsables, IMember member)
    {
      // Repeats the caller's checks so that a section without children adds nothing.
      if (browsables == null || member == null || !member.IsSection || member.Children == null)
      {
        return;
      }

      foreach (IMember childMember in member.Children)
      {
        IBrowsable browsable = childMember.GetService<IBrowsable>();
        if (browsable != null)
        {
          browsables.Add(browsable);
        }
      }
    }
  }
}
