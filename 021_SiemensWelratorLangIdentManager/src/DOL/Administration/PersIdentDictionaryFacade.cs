using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration
{
/// <summary>
/// Enhanced Ident Dictionary Facade for Persistent Idents
/// </summary>
internal class PersIdentDictionaryFacade : TempIdentDictionaryFacade
{
    /// <summary>
    /// The interface access tree
    /// </summary>
    protected IInterfaceAccessTree m_InterfaceAccTree;

    /// <summary>
    /// The simatic storage tree
    /// </summary>
    protected ISimaticStorageTree m_SimaticStorageTree;

    /// <summary>
    /// Initializes a new instance of the <see cref="PersIdentDictionaryFacade"/> class.
    /// </summary>
    public PersIdentDictionaryFacade()
    {
        m_SimaticStorageTree = new SimaticStorageTree();
        m_InterfaceAccTree = new InterfaceAccessTree();
    }

    /// <summary>
    /// Gets the interface access tree.
    /// </summary>
    /// <value>The interface access tree.</value>
    public override IInterfaceAccessTree InterfaceAccessTree
    {
        get { return m_InterfaceAccTree; }
    }

    /// <summary>
    /// Gets the simatic storage tree.
    /// </summary>
    /// <value>The simatic storage tree.</value>
    public override ISimaticStorageTree SimaticStorageTree
    {
        get { return m_SimaticStorageTree; }
    }

    /// <summary>
    /// Clears the Ident Dictionaries.
    /// </summary>
    internal override void ClearDictionaries()
    {
        // The base dictionaries are cleared first, and then the two trees owned by this class.
        base.ClearDictionaries();
        m_InterfaceAccTree.Clear();
        m_SimaticStorageTree.Clear();
    }
}
}
