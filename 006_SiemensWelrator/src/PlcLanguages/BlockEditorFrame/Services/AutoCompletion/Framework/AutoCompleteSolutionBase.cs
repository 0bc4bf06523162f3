/*
 * Base for completion list entries: subclasses supply a name, a match test and the display
 * property adapters, while the base derives the inserted text, the intermediate state and the
 * caret position from the finishing behaviour flags. Display data is built on first access and
 * kept. When an entry is chosen, the listener returned by GetService sets the caret within the
 * newly inserted text.
 */
using System;
using System.Drawing;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
   internal abstract class AutoCompleteSolutionBase : ISolution, IAutoCompleteSolution, ISelectedSolutionListener
   {
      public const string IconColumn = "Icon";
      public const string NameColumn = "Name";

      public const string InfoColumn = "Info";
      public const string ExtraColumn = "Extra";
      public const string CommentColumn = "Comment";
      private BlockEditorSolutionPropertyContainer m_PropertyContainer;
      private readonly FinishingBehaviour m_Behaviour;
      private string m_SortName;
      protected abstract void AddPropertyAdapters(BlockEditorSolutionPropertyContainer container);

      public abstract string Name
      { get; }
      public abstract bool Matches(string input);
      protected AutoCompleteSolutionBase(FinishingBehaviour behaviour)
      { m_Behaviour = behaviour; }
      public object Solution
      { get { return this; } }
      public IPropertyContainer DisplayData
      {
         get
         {
            // Built on first access and reused afterwards, so AddPropertyAdapters runs at most
            // once per instance.
            if (m_PropertyContainer == null)
            {
               m_PropertyContainer = new BlockEditorSolutionPropertyContainer();
               AddPropertyAdapters(m_PropertyContainer);
            }
            return m_PropertyContainer;
         }
      }
      public virtual bool IsIntermediate
      {
         // True when any of the five flags checked below is set; any combination without them
         // yields false.
         get
         {
            if (Behaviour.HasFlag(FinishingBehaviour.GoInside))
            { return true; }
            if (Behaviour.HasFlag(FinishingBehaviour.TakeIndex))
            { return true; }
            if (Behaviour.HasFlag(FinishingBehaviour.DerefIntermediate))
            { return true; }

            if (Behaviour.HasFlag(FinishingBehaviour.DerefAndGoInside))
            { return true; }

            if (Behaviour.HasFlag(FinishingBehaviour.DerefAndTakeIndex))
            { return true; }

            return false;
         }
      }
      /// <summary>
      /// Goes through LazyValue with m_SortName as its storage instead of reading the virtual
      /// SortName directly on each call.
      /// </summary>
      string ISolution.SortName
      { get { return LazyValue.Get(ref m_SortName, () => SortName); } }

      public virtual string SortName
      { get { return Name; } }
      public virtual FinishingBehaviour Behaviour
      { get { return m_Behaviour; } }
      public virtual SortPosition SortPosition
      { get { return SortPosition.Normal; } }
      /// <summary>
      /// Only a request for ISelectedSolutionListener returns this instance; any other type gets
      /// null, so subclasses override to offer more services.
      /// </summary>
      public virtual object GetService(Type serviceType)
      {
         if (serviceType == typeof(ISelectedSolutionListener))
         { return this; }

         return null;
      }

      void ISelectedSolutionListener.OnSolutionSelected(SelectedSolutionInfo selectedSolutionInfo)
      {
         if (selectedSolutionInfo == null)
         { throw new ArgumentNullException(nameof(selectedSolutionInfo)); }
         // The caret position is derived from the text that was actually inserted.
         selectedSolutionInfo.CursorPosition = GetCursorPosition(selectedSolutionInfo.NewText);
      }

      protected static readonly MultiLanguageString StructuralReferenceTitle 
        = new MultiLanguageString("AutoCompletionNoneEntry", typeof(GeneralResources));

      public virtual string Info => null;

      /// <summary>An entry of an object that keeps no time of change counts as never changed.</summary>
      public virtual DateTime ModificationTime => DateTime.MinValue;

      public virtual string Extra => null;

      public virtual string Comment => null;

      public virtual Image Icon => null;

      public virtual string Value
      {
         get
         {
            // With GoInside the member separator is appended; for example, a Name of "Motor"
            // yields "Motor." so input can continue after the dot.
            if (Behaviour.HasFlag(FinishingBehaviour.GoInside))
            { return Name + "."; }

            return Name;
         }
      }
      public override string ToString()
      { return Value; }

      private int GetCursorPosition(string newText)
      {
         // Null or empty text puts the caret at 0.
         if (string.IsNullOrEmpty(newText))
         { return 0; }

         // Index-taking behaviours place the caret one before the end: a new text of length 5
         // gives 4. Any other behaviour gives 5, after the last character.
         if (Behaviour.HasFlag(FinishingBehaviour.TakeIndex) ||
                Behaviour.HasFlag(FinishingBehaviour.DerefAndTakeIndex))
         { return newText.Length - 1; } return newText.Length;
      }
   }

}
