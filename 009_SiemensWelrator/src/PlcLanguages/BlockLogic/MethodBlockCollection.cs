/*
 * Lists the method blocks linked to a class block, rebuilding the list from the class core
 * object's Methods relation on each count, indexer call and enumeration, so an index taken before
 * an add or delete may name another method afterwards. Add creates through the OOP service loaded
 * from the working context's DLC manager, while Delete and DeleteAll delete the core objects
 * directly. Each change raises its event only when it succeeded.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.BlockHandling.Services.NotificationBroker;
    using Siemens.Welrator.Lang.Model.OOP;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

    /// <summary>
    /// The method blocks of a class block: the objects linked to the class over its Methods relation, read from the
    /// model on every access (so the collection needs no subscription to stay current). Methods added or deleted
    /// through the collection raise its events; new methods are created by the OOP service.
    /// </summary>
    internal sealed class MethodBlockCollection : IMethodBlockCollection
    {
        private readonly IClassBlock m_ClassBlock;

        public MethodBlockCollection(IClassBlock classBlock, ICoreObjectNotificationBroker notificationBroker)
        {
            // A null class block throws here rather than on first access, because every lookup
            // goes through the class's core object.
            m_ClassBlock = classBlock ?? throw new ArgumentNullException(nameof(classBlock));
        }

        public event MethodBlockCollectionChanged MethodBlockAdded;

        public event MethodBlockCollectionChanged MethodBlockRemoved;

        public event MethodBlockCollectionCleared CollectionCleared;

        public event MethodBlockCollectionCleared CollectionReloaded;

        public IClassBlock ClassBlock => m_ClassBlock;

        /// <summary>
        /// The class block must also be a business logic object; otherwise this cast throws on
        /// first use.
        /// </summary>
        private ICoreObject ClassCoreObject => ((IBusinessLogicObject)m_ClassBlock).CoreObject;

        /// <summary>
        /// The method blocks linked to the class, in the order of the relation.
        /// </summary>
        private List<IMethodBlock> LinkedMethodBlocks
        {
            get
            {
                var methodBlocks = new List<IMethodBlock>();
                // The linked-object collection is disposed once the method blocks are copied out,
                // so the returned list outlives it.
                using (ICoreObjectCollection linkedObjects = ClassCoreObject.GetLinkedObjects(ClassData.Methods, GetLinkedObjectsFlags.None))
                {
                    foreach (ICoreObject linkedObject in linkedObjects)
                    {
                        // Linked objects whose IECPL object is not a method block are skipped
                        // without notice.
                        if (IecplUtilities.GetIECPLObject(linkedObject) is IMethodBlock methodBlock)
                        {
                            methodBlocks.Add(methodBlock);
                        }
                    }
                }
                return methodBlocks;
            }
        }

        /// <summary>
        /// Each read builds the full list again, so a loop over this[int] bounded by Count rebuilds
        /// it twice per step.
        /// </summary>
        public int Count => LinkedMethodBlocks.Count;

        /// <summary>The method of that name (names compare without regard to case), or null.</summary>
        public IMethodBlock this[string name] => LinkedMethodBlocks.FirstOrDefault(methodBlock => string.Equals(methodBlock.Name, name, StringComparison.InvariantCultureIgnoreCase));

        /// <summary>
        /// An index outside the current list throws, as List indexing does.
        /// </summary>
        public IMethodBlock this[int index] => LinkedMethodBlocks[index];

        /// <summary>The method whose core object that is, or null.</summary>
        public IMethodBlock this[ICoreObject coreObject] => LinkedMethodBlocks.FirstOrDefault(methodBlock => Equals(methodBlock.CoreObject, coreObject));

        public bool Add(string name, int number, ProgrammingLanguage language, NameObjectCollection initialValues)
        {
            var oopService = (IOOPService)ClassCoreObject.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.OOPService");
            // A null result from the service means creation failed: the method returns false and
            // raises no event.
            if (oopService.CreateMethodBlock(ClassCoreObject, name, number, language, initialValues) == null)
            {
                return false;
            }
            MethodBlockAdded?.Invoke();
            return true;
        }

        public bool Delete(string name)
        {
            // An unknown name yields null, which the overload below turns into false.
            return Delete(this[name]);
        }

        public bool Delete(IMethodBlock methodBlock)
        {
            // The check against the current list refuses a method of another class: false is
            // returned and nothing is deleted.
            if (methodBlock == null || this[methodBlock.CoreObject] == null)
            {
                return false;
            }
            methodBlock.CoreObject.Delete();
            MethodBlockRemoved?.Invoke();
            return true;
        }

        public bool DeleteAll()
        {
            // The snapshot is taken before deleting, so deletions cannot disturb the loop. An
            // empty list returns false without raising CollectionCleared.
            List<IMethodBlock> methodBlocks = LinkedMethodBlocks;
            if (methodBlocks.Count == 0)
            {
                return false;
            }
            foreach (IMethodBlock methodBlock in methodBlocks)
            {
                methodBlock.CoreObject.Delete();
            }
            CollectionCleared?.Invoke();
            return true;
        }

        public IEnumerator<IMethodBlock> GetEnumerator()
        {
            return new MethodBlockCollectionEnumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Only the subscribers are dropped; the model and its method blocks stay untouched.
        /// </summary>
        public void Dispose()
        {
            MethodBlockAdded = null;
            MethodBlockRemoved = null;
            CollectionCleared = null;
            CollectionReloaded = null;
        }
    }
}
