namespace Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;

using SE = Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;

using DOLPrivate.FLDInterface;
using System;

internal class ReferenceBuilderHelper : SE.IFLDNetUpdateReferenceBuilderHelper, IFLDReferenceBuilderHelper
{
    private IFLDReference m_Reference;

    public ReferenceBuilderHelper(IFLDReference reference)
    {
        if (reference == null)
            throw new ArgumentNullException("reference");

        m_Reference = reference;
    }

    private IFLDReference Reference { get { return this.m_Reference; } }

    private IFLDNet Net { get { return this.Reference.Net; } }

    /// <summary>
    /// Returns null when the reference has no net, so TryDelete can return false instead of
    /// failing.
    /// </summary>
    private IFLDNetBuilderHelper NetBuilder { get { return this.Net == null ? null : this.Net.NetBuilder; } }

    #region Methods

    /// <summary>
    /// Loescht die Referenz der Refernz aus dem Netz.
    /// Verbindungen zur Referenz werden ebenfalls aus der Referenz entfernt (wenn die Bedingungen erfuellt werden).
    /// </summary>
    public void Delete(bool deleteIdentXRef = true, bool unconnect = true)
    {
        // Throwing counterpart of TryDelete; a reference without a net cannot be removed.
        if (this.Net == null) // ehemals intern, da merkwuerdigerweise Gate die NetBuilder kennt, aber nicht das Net
        {
            throw new Siemens.Welrator.Lang.FLDiagram.DOL.NetException("Reference.Net is null");
        }

        this.NetBuilder.Delete(this.Reference, deleteIdentXRef, unconnect);
    }

    /// <summary>
    /// Loescht die Referenz der Refernz aus dem Netz.
    /// Verbindungen zur Referenz werden ebenfalls aus der Referenz entfernt (wenn die Bedingungen erfuellt werden).
    /// </summary>
    public bool TryDelete(bool deleteIdentXRef = true, bool unconnect = true)
    {
        bool alreadyDeleted = false;
        if (this.NetBuilder != null) // ehemals intern, da merkwuerdigerweise Gate die NetBuilder kennt, aber nicht das Net
        {
            // The result is true when the net builder removed the reference, false when there is
            // no net or the builder's TryDelete returns false.
            alreadyDeleted = this.NetBuilder.TryDelete(this.Reference, deleteIdentXRef, unconnect);
        }

        return alreadyDeleted;
    }

    #endregion Methods

    #region IFLDNetUpdateReferenceBuilderHelper
    void SE.IFLDNetUpdateReferenceBuilderHelper.Delete()
    {
        // The update interface always deletes the ident cross reference and disconnects the wires.
        this.Delete(true, true);
    }
    #endregion
}
