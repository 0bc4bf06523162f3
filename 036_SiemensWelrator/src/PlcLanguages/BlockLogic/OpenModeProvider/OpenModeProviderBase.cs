/*
 * Chooses and caches a block's open mode from the candidates a subclass supplies through
 * DetermineAllOpenModes. With UntilInvalidated caching, the candidate list and the chosen mode are
 * computed once and reused until a subclass calls InvalidateOpenMode. That call clears both and
 * raises OpenModeChanged. With None caching, every call recomputes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;

public abstract class OpenModeProviderBase : IOpenModeProvider, IDisposable
{
    private IOpenMode m_OpenMode;
    private IEnumerable<IOpenMode> m_AvailableOpenModes;
    private readonly OpenModeCaching m_Caching;


    protected abstract IEnumerable<IOpenMode> DetermineAllOpenModes();

    /// <summary>
    /// The caching mode is fixed at construction, and a value other than the two handled ones makes
    /// both getters throw InvalidOperationException.
    /// </summary>
    protected OpenModeProviderBase(OpenModeCaching openModeCaching = OpenModeCaching.UntilInvalidated) => m_Caching = openModeCaching;

    IOpenMode IOpenModeProvider.GetOpenMode()
    {
        switch (m_Caching)
        {
            case OpenModeCaching.UntilInvalidated:
                {
                    if (m_OpenMode == null)
                    {
                        // Reuses a list already cached by GetAvailableOpenModes but does not store
                        // a freshly determined one, and ToList enumerates the subclass result only
                        // once.
                        IEnumerable<IOpenMode> availableOpenModes = m_AvailableOpenModes ?? DetermineAllOpenModes().ToList();
                        m_OpenMode = DetermineOpenMode(availableOpenModes);
                    }
                    break;
                }
            case OpenModeCaching.None:
                {
                    // DetermineOpenMode() is virtual, so a subclass can replace how an uncached
                    // mode is chosen.
                    m_OpenMode = DetermineOpenMode();
                    break;
                }
            default: throw new InvalidOperationException("value of m_Chaching is wrong. Should be OpenModeCaching.UntilInvalidated or OpenModeCaching.None");
        }

        return m_OpenMode;
    }

    /// <inheritdoc/>
    public IEnumerable<IOpenMode> GetAvailableOpenModes()
    {
        switch (m_Caching)
        {
            case OpenModeCaching.UntilInvalidated:
                // ??= stores the materialized list, so later calls and GetOpenMode share it until
                // invalidation.
                return m_AvailableOpenModes ??= DetermineAllOpenModes().ToList();
            case OpenModeCaching.None:
                // Without caching, the enumerable is returned as DetermineAllOpenModes produced
                // it, without ToList.
                return m_AvailableOpenModes = DetermineAllOpenModes();
            default: throw new InvalidOperationException("value of m_Chaching is wrong. Should be OpenModeCaching.UntilInvalidated or OpenModeCaching.None");
        }
    }

    event EventHandler IOpenModeProvider.OpenModeChanged
    {
        add => m_OpenModeChanged += value;
        remove => m_OpenModeChanged -= value;
    }

    protected virtual IOpenMode DetermineOpenMode()
    {
        return DetermineOpenMode(DetermineAllOpenModes());
    }

    protected IOpenMode DetermineOpenMode(IEnumerable<IOpenMode> openModes)
    {
        const string identsInconsistentId = "BL_BLOCK_READONLY_IDENTS_INCONSISTENT";
        const string knowHowProtectedId = "BL_BLOCK_READONLY_KNOW_HOW_PROTECTED";

        // Sorts by descending State: a larger first state returns -1 and goes earlier, so states
        // 1, 3, 2 become 3, 2, 1. List.Sort is not stable, so equal states may change order.
        Comparison<IOpenMode> stateComparer = (first, second) => first.State <= second.State ? first.State < second.State ? 1 : 0 : -1;

        var orderedOpenModes = openModes.ToList();
        orderedOpenModes.Sort(stateComparer);

        IOpenMode identsInconsistentOpenMode = null;
        var isKnowHowProtectedPresent = false;

        foreach (var openMode in orderedOpenModes)
        {
            // Null entries or other descriptor kinds give a null id and match neither constant.
            var messageId = (openMode?.Descriptor as MessageIdBasedOpenModeDescriptor)?.MessageId;

            if (messageId == identsInconsistentId)
            {
                // If several modes carry this id, the last one in sorted order is kept.
                identsInconsistentOpenMode = openMode;
            }
            else if (messageId == knowHowProtectedId)
            {
                isKnowHowProtectedPresent = true;
            }
        }

        // The inconsistent-identifiers mode overrides the State order only when no
        // know-how-protection mode is present.
        if (identsInconsistentOpenMode != null && !isKnowHowProtectedPresent)
        {
            return identsInconsistentOpenMode;
        }

        // Otherwise the highest State wins, and an empty list gives null, so cached GetOpenMode
        // recomputes on its next call.
        return orderedOpenModes.FirstOrDefault();
    }

    protected void InvalidateOpenMode(EventArgs args = null)
    {
        // Both caches are cleared before the event fires, so handlers calling the getters see
        // freshly determined values.
        m_OpenMode = null;
        m_AvailableOpenModes = null;
        m_OpenModeChanged?.Invoke(this, args ?? EventArgs.Empty);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        //Empty virtual function, because nothing must be overwritten
    }

    private event EventHandler m_OpenModeChanged;
}
