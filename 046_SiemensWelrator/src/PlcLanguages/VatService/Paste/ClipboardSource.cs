/*
 * Puts selected variable-table lines on the clipboard or into a drag operation, and decides
 * whether they may be copied, cut or moved. Each public entry point first turns the incoming view
 * objects into line sources. It then checks the per-line CanCopy or CanCut flags and, to provide
 * data, writes into an independent formatter taken from the formatter cache. It writes the scope
 * path, a "CF_VAT" entry with the serialized lines in the Selected role, the view-specific parent
 * (for drags only), and a "CF_TAGS" entry with ident XML in the Extended role. The ident access,
 * parent and serializer are required at construction; the scope provider may be null.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Forms;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.TEA.Openness;
  using Siemens.Welrator.PlcLanguages.Edit.Symbols;
  using Siemens.Welrator.PlcLanguages.VatService.Resources;
  using Siemens.Automation.CommonServices.ClipboardService;
  using Siemens.Automation.DomainServices;
  using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;

  /// <summary>
  /// Serializes the selected varlines in a versatile format.
  /// Encapsulates serialization for VAT internal paste operations.
  /// </summary>
  internal class ClipboardSource : IClipboardSourceBulkSupport
  {
    private readonly IIdentAccess m_identAccess;
    private readonly IClipboardFormattable m_viewSpecificParent;
    private readonly IVarLineClipboardSerializer m_lineSerializer;
    private readonly IObjectScopeProvider m_scopeProvider;

    public ClipboardSource(IIdentAccess identAccess, IClipboardFormattable viewSpecificParent, IVarLineClipboardSerializer lineSerializer, IObjectScopeProvider scopeProvider)
    {
      if (identAccess == null)
      {
        throw new ArgumentNullException("identAccess");
      }
      if (viewSpecificParent == null)
      {
        throw new ArgumentNullException("viewSpecificParent");
      }
      if(lineSerializer == null)
      {
        throw new ArgumentNullException("lineSerializer");
      }
      m_identAccess = identAccess;
      m_viewSpecificParent = viewSpecificParent;
      m_lineSerializer = lineSerializer;
      // The scope provider is not null-checked like the other three; when it is null,
      // SetScopeObject leaves the formatter's source scope path unset.
      m_scopeProvider = scopeProvider;
    }

    /// <inheritdoc cref="IClipboardSourceBulkSupport.CanCopy(IList)"/>
    public bool CanCopy(IList sourceObjects)
    {
      if (sourceObjects == null)
      {
        throw new ArgumentNullException("sourceObjects");
      }
      var lines = ConvertToClipboardSourceList(sourceObjects);
      return CanCopyInternal(lines);
    }

    /// <inheritdoc cref="IClipboardSourceBulkSupport.CanCut(IList)"/>
    public bool CanCut(IList sourceObjects)
    {
      if (sourceObjects == null)
      {
        throw new ArgumentNullException("sourceObjects");
      }
      var lines = ConvertToClipboardSourceList(sourceObjects);
      return CanCutInternal(lines);
    }

    /// <inheritdoc cref="IClipboardSourceBulkSupport.DoBeginDrag(IList, IFormatterCache)"/>
    public DragDropEffects DoBeginDrag(IList sourceObjects, IFormatterCache formatterCache)
    {
      if (sourceObjects == null)
      {
        throw new ArgumentNullException("sourceObjects");
      }
      if (formatterCache == null)
      {
        throw new ArgumentNullException("formatterCache");
      }
      var lines = ConvertToClipboardSourceList(sourceObjects);
      // Only a drag passes true, so only drags add the view-specific parent. An empty selection
      // writes nothing here and then yields DragDropEffects.None below.
      ProvideClipboardData(lines, formatterCache, true);
      var effect = GetAllowedDragDropEffects(lines);
      return effect;
    }

    /// <inheritdoc cref="IClipboardSourceBulkSupport.ProvideCopyData(IList, IFormatterCache, bool)"/>
    public void ProvideCopyData(IList sourceObjects, IFormatterCache formatterCache, bool byRef)
    {
      var lines = ConvertToClipboardSourceList(sourceObjects);
      // Copy data is written without the view-specific parent; byRef plays no part in what is
      // written.
      ProvideClipboardData(lines, formatterCache, false);
    }

    /// <inheritdoc cref="IClipboardSourceBulkSupport.ProvideCutData(IList, IFormatterCache, bool)"/>
    public void ProvideCutData(IList sourceObjects, IFormatterCache formatterCache, bool byRef)
    {
      var lines = ConvertToClipboardSourceList(sourceObjects);
      // Cut data is written only when every line allows cutting; otherwise the formatter is left
      // untouched.
      if (CanCutInternal(lines))
      {
        ProvideClipboardData(lines, formatterCache, false);
      }
    }

    private void ProvideClipboardData(IList<IVarLineClipboardSource> lines, IFormatterCache formatterCache, bool needsViewSpecificParent)
    {
      // The as-cast yields null if the cache has no independent formatter. In that case, as with
      // an empty selection, nothing at all is written.
      var formatter = formatterCache.GetWritableFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter;
      if (formatter == null || lines.Count == 0)
      {
        return;
      }
      // The scope path is set before any entry is added, then the selected lines, then the shared
      // ident XML.
      SetScopeObject(formatter);
      AddSelectedObjectFormattable(lines, formatter, needsViewSpecificParent);
      AddExtendedObjectFormattable(lines, formatter);
    }

    private void SetScopeObject(IIndependentFormatter formatter)
    {
      if (m_scopeProvider != null)
      {
        formatter.SourceScopePath = m_scopeProvider.ScopePath;
      }
    }

    private void AddSelectedObjectFormattable(IList<IVarLineClipboardSource> lines, IIndependentFormatter formatter, bool needsViewSpecificParent)
    {
      formatter.Add(GetClipboardFormatable(lines), ClipboardObjectRoles.Selected);

      if(needsViewSpecificParent)
      {
        formatter.Add(m_viewSpecificParent, ClipboardObjectRoles.ViewSpecificParent);
      }
    }

    private void AddExtendedObjectFormattable(IList<IVarLineClipboardSource> lines, IIndependentFormatter formatter)
    {
      // The capacity is only a hint, because each line decides through ProvideRefId how many ids,
      // possibly none, it appends.
      var refIdList = new List<int>(lines.Count);
      for (int i = 0; i < lines.Count; i++)
      {
        lines[i].ProvideRefId(refIdList);
      }

      // If no line contributed a reference id, the CF_TAGS entry is omitted and only CF_VAT (plus
      // the parent for drags) is on the clipboard.
      if (refIdList.Count != 0)
      {
        var sharedIdentsXml = m_identAccess.GetXmlForIdents(refIdList);
        IClipboardFormattable extendedObjects = new GenericClipboardFormattable("CF_TAGS", sharedIdentsXml);
        formatter.Add(extendedObjects, ClipboardObjectRoles.Extended);
      }
    }

    private IClipboardFormattable GetClipboardFormatable(IList<IVarLineClipboardSource> lines)
    {
      var xmlText = m_lineSerializer.Serialize(lines);

      IClipboardFormattable formattable = new GenericClipboardFormattable("CF_VAT", xmlText);
      return formattable;
    }

    private DragDropEffects GetAllowedDragDropEffects(IList<IVarLineClipboardSource> lines)
    {
      if (lines.Count == 0)
      {
        return DragDropEffects.None;
      }
      if (CanCutInternal(lines))
      {
        // A cuttable selection allows copy, move and link. Example: if two lines are selected and
        // the second reports CanCut false, only Copy is allowed.
        return DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;
      }
      return DragDropEffects.Copy;
    }

    private IList<IVarLineClipboardSource> ConvertToClipboardSourceList(IList sourceObjects)
    {
      // The result keeps the input's length and order. Every element must be an IVarLineView whose
      // Line implements IVarLineClipboardSource, or the casts throw InvalidCastException.
      var result = new IVarLineClipboardSource[sourceObjects.Count];
      for (int i = 0; i < sourceObjects.Count; i++)
      {
        var lineView = (IVarLineView)sourceObjects[i];
        result[i] = (IVarLineClipboardSource)lineView.Line;
      }
      return result;
    }

    private bool CanCopyInternal(IList<IVarLineClipboardSource> lines)
    {
      // An empty selection is never copyable; otherwise the first line reporting CanCopy false
      // decides the result.
      if(lines.Count == 0)
      {
        return false;
      }
      for (int i = 0; i < lines.Count; i++)
      {
        if(!lines[i].CanCopy)
        {
          return false;
        }
      }
      return true;
    }

    private bool CanCutInternal(IList<IVarLineClipboardSource> lines)
    {
      // Same rule as CanCopyInternal but on CanCut: an empty selection or any non-cuttable line
      // makes the whole selection non-cuttable.
      if (lines.Count == 0)
      {
        return false;
      }
      for (int i = 0; i < lines.Count; i++)
      {
        if (!lines[i].CanCut)
        {
          return false;
        }
      }
      return true;
    }
  }
}
