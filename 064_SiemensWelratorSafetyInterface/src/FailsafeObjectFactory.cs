/*
 * Converts core objects, blocks and existing failsafe objects into a requested failsafe interface
 * type, wrapping them with a supplement builder when one is registered for that type. Creation has
 * two stages: a core-object factory resolved per object produces a base IFObject, then Decorate or
 * TryDecorate looks up a builder for the target type in m_SupplementDictionary and either builds a
 * supplement or casts the base object directly. Builders arrive through Register, either as
 * packages from the universal package service or one at a time, and must be registered before the
 * lookups that need them. Throwing variants raise on any failure, while Try variants report false,
 * None or drop the failing elements.
 */
namespace Siemens.Welrator.Safety.Interface
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using FOM;
    using FOM.Internal;
    using FOM.Supplements;
    using ServiceContainer;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Welrator.Safety.Interface.Utilities;
    using IFObject = FOM.IFObject;
    using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

    /// <summary>
    /// The IBrowsable overloads are implemented explicitly, so callers reach them only through the
    /// IAbstractFailsafeObjectFactory&lt;IBrowsable&gt; interface; each one narrows to ICoreObject
    /// and delegates to the public core-object methods.
    /// </summary>
    class FailsafeObjectFactory : AbstractFactory, IFailsafeObjectFactory, IFailsafeCoreObjectFactory, IFailsafeBrowsableFactory, IFomPackageInitialization, IFomPackageRegistry
    {
        /// <summary>
        /// Keyed by the exact requested interface type. A node can exist without a builder when it
        /// was created only as the base of a concrete builder; such nodes still carry links to more
        /// specific nodes.
        /// </summary>
        private readonly IDictionary<Type, SupplementBuilderNode> m_SupplementDictionary = new Dictionary<Type, SupplementBuilderNode>();

        #region Construction and Destruction

        public FailsafeObjectFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        #endregion

        #region Service methods (overwrite)

        /// <inheritdoc/>
        protected override void RegisterServices()
        {
            // InitializationCommonPackages resolves this service later, so it can only run after
            // this registration has taken place.
            this.Register<IUniversalFomPackageService>(Dlcs.UniversalFomPackageService);
        }
        #endregion

        #region Initialization methods

        /// <summary>
        /// Registers all common packages.
        /// </summary>
        public void InitializationCommonPackages()
        {
            // Adds every package listed by the service to this factory's builder registry.
            Resolve<IUniversalFomPackageService>().UniversalFomPackages.ForEach(Register);
        }

        #endregion

        #region Create (sofety) methods

        // create method for FBlock from automation interface
        /// <inheritdoc/>
        public T CreateBlock<T>(Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block, FBlockExtensions.FBlockIdentity blockIdentity)
            where T : class, IFObject
        {
            if (block == null)
                throw new ArgumentNullException(nameof(block));

            // The block's core object selects the core factory, which builds an IFBlock; Decorate
            // then converts it to T and throws if no builder or cast produces a T.
            return this.Decorate<T>(GetCoreObjectFactory(block.CoreObject).CreateBlock<IFBlock>(block, blockIdentity));
        }

        // safe create method for ICoreObjects
        /// <inheritdoc/>
        public T Create<T>(ICoreObject obj)
            where T : class, IFObject
        {
            // Unlike the other public overloads there is no null check here; obj goes straight to
            // the core-factory lookup.
            return this.Decorate<T>(GetCoreObjectFactory(obj).Create<IFObject>(obj));
        }

        /// <inheritdoc/>
        public IEnumerable<T> Create<T>(IEnumerable<ICoreObject> objects)
            where T : class, IFObject
        {
            if (objects == null)
                throw new ArgumentNullException(nameof(objects));

            IList<T> res = new List<T>();
            foreach (var coreObject in objects)
            {
                // Any failure for one element throws and discards the whole result. The list is
                // filled eagerly, so errors surface during this call rather than during
                // enumeration.
                res.Add(Decorate<T>(GetCoreObjectFactory(coreObject).Create<IFObject>(coreObject)));
            }
            return res;
        }

        // unsafe create method for ICoreObjects
        /// <inheritdoc/>
        public bool TryCreate<T>(ICoreObject obj, out T failsafeObject)
            where T : class, IFObject
        {
            IFObject intermediate;

            if (!GetCoreObjectFactory(obj).TryCreate(obj, out intermediate))
            {
                failsafeObject = default(T);
                return false;
            }
            // From here a builder's FomFailsafeObjectCreationException is swallowed and reported
            // as false.
            return TryDecorate(intermediate, out failsafeObject);
        }

        /// <inheritdoc/>
        public IEnumerable<T> TryCreateList<T>(IEnumerable<ICoreObject> objects)
            where T : class, IFObject
        {
            if (objects == null)
                throw new ArgumentNullException(nameof(objects));

            // A failed core creation or decoration yields null, which is filtered out, so the
            // result keeps input order but may be shorter than the input; ToList forces all work
            // to happen now.
            return objects.Select(x => TrySafeDecorate<T>(TrySafeCreate(x))).Where(x => x != null).ToList();
        }

        /// <inheritdoc/>
        public Option<T> TryCreate<T>(ICoreObject obj) where T : class, IFObject
        {
            if (!TryCreate<T>(obj, out var result))
                return Option.None<T>();

            return Option.Some(result);
        }

        /// <inheritdoc/>
        public T Create<T>(IFObject obj)
            where T : class, IFObject
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            // A supplement is unwrapped to its base object first, so decoration always starts from
            // the underlying IFObject, e.g. when turning a supplement for one interface into a
            // supplement for another.
            return Decorate<T>(UnwrapPossibleSupplement(obj));
        }
        /// <inheritdoc/>
        public bool TryCreate<T>(IFObject obj, out T decoration)
            where T : class, IFObject
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            // Reuses the sequence path with one element. If a builder exists but fails, that path
            // still returns the unwrapped object when it is already a T.
            decoration = TryCreate<T>(new[] { obj }).SingleOrDefault();
            return decoration != null;
        }

        /// <inheritdoc/>
        public IEnumerable<T> TryCreate<T>(IEnumerable<IFObject> objects)
            where T : class, IFObject
        {
            if (objects == null)
                throw new ArgumentNullException(nameof(objects));

            // The result is lazy: unwrapping and building run only when the caller enumerates it,
            // and any exception other than a creation exception appears at that point.
            return TryDecorate<T>(objects.Select(UnwrapPossibleSupplement));
        }

        /// <inheritdoc/>
        public void Delete<T>(IEnumerable<T> objects) where T : class, FOM.IFObject
        {
            // Every object is deleted through the context of the first object's core object, so
            // all of them are expected to share that context. An empty sequence does nothing; a
            // null sequence makes Any throw ArgumentNullException.
            if (objects.Any())
                objects.First().ExtractEncapsulatedCoreObject().Context.DeleteObjects(objects.Select(t => t.ExtractEncapsulatedCoreObject()).ToArray());
        }
        #endregion

        // internal safe method for browsable objects
        /// <inheritdoc cref="IAbstractFailsafeObjectFactory{IBrowsable}" />
        T IAbstractFailsafeObjectFactory<IBrowsable>.Create<T>(IBrowsable browsable)
        {
            if (browsable == null)
                throw new ArgumentNullException(nameof(browsable));

            // Only browsables that are also core objects can be converted; anything else is a
            // caller error here, unlike in the Try overloads.
            if (!(browsable is ICoreObject coreObject))
                throw new ArgumentException($"{nameof(browsable)} must be of type {nameof(ICoreObject)}.");

            return this.Create<T>(coreObject);
        }

        /// <inheritdoc cref="IAbstractFailsafeObjectFactory{IBrowsable}" />
        IEnumerable<T> IAbstractFailsafeObjectFactory<IBrowsable>.Create<T>(IEnumerable<IBrowsable> browsableObjects)
        {
            // A null element fails the is-check and so also raises this ArgumentException.
            if (browsableObjects.Any(browsable => !(browsable is ICoreObject)))
                throw new ArgumentException($"All elements in {nameof(browsableObjects)} must be of type {nameof(ICoreObject)}.");

            return this.Create<T>(browsableObjects.Cast<ICoreObject>());
        }

        // internal try method for browsable objects
        /// <inheritdoc cref="IAbstractFailsafeObjectFactory{Basics.Browsing.IBrowsable}" />
        bool IAbstractFailsafeObjectFactory<IBrowsable>.TryCreate<T>(IBrowsable browsable, out T failsafeObject)
        {
            // A null browsable fails the type test and yields false instead of throwing.
            if (!(browsable is ICoreObject))
            {
                failsafeObject = default;
                return false;
            }
            return TryCreate<T>(browsable as ICoreObject, out failsafeObject);
        }

        /// <inheritdoc cref="IAbstractFailsafeObjectFactory{Basics.Browsing.IBrowsable}" />
        Option<T> IAbstractFailsafeObjectFactory<IBrowsable>.TryCreate<T>(IBrowsable browsable)
        {
            if (!(browsable is ICoreObject))
            {
                return Option.None<T>();
            }

            return TryCreate<T>(browsable as ICoreObject);
        }

        /// <inheritdoc cref="IAbstractFailsafeObjectFactory{IBrowsable}" />
        IEnumerable<T> IAbstractFailsafeObjectFactory<IBrowsable>.TryCreateList<T>(IEnumerable<IBrowsable> browsableObjects)
        {
            // OfType silently drops non-core elements and nulls, so they simply do not appear in
            // the result.
            return TryCreateList<T>(browsableObjects.OfType<ICoreObject>());
        }

        #region IFomPackageRegistry

        /// <inheritdoc/>
        public void Register(IFomPackage fomPackage)
        {
            if (fomPackage == null)
                throw new ArgumentNullException(nameof(fomPackage));

            if (fomPackage.SupplementBuilders == null)
                throw new ArgumentException($"FomPackage {fomPackage.GetType().Name} has {nameof(fomPackage.SupplementBuilders)} property null.");

            if (fomPackage.SupplementBuilders.Any(x => x == null))
                throw new ArgumentException($"FomPackage {fomPackage.GetType().Name} contains null builders.");

            // Collects every interface type across all builders in the package.
            var interfaceTypesOverlapping = fomPackage.SupplementBuilders.SelectMany(x => x.InterfaceTypes);
            // Example: builder A declares {IX, IY} and builder B declares {IY}; the count is 3 but
            // only 2 are distinct, so the package is rejected.
            if (interfaceTypesOverlapping.Count() != interfaceTypesOverlapping.Distinct().Count())
                throw new ArgumentException($"FomPackage {fomPackage.GetType().Name} contains builders with overlapping {nameof(IFSupplementBuilder.InterfaceTypes)}.");

            // Only nodes that already hold a builder count as conflicts; placeholder nodes created
            // as bases of concrete builders do not block registration.
            var existingBuilder = fomPackage.SupplementBuilders.FirstOrDefault(x => x.InterfaceTypes.Any(type => m_SupplementDictionary.TryGetValue(type, out var node) && node.Builder != null));
            if (existingBuilder != null)
                throw new ArgumentOutOfRangeException($"supplement Package {fomPackage.GetType().Name} contains Builder for type {existingBuilder.InterfaceTypes} which is already registered.");

            // The checks above run before this loop, so duplicates are detected before the
            // dictionary is changed.
            foreach (var builder in fomPackage.SupplementBuilders)
            {
                Register(builder);
            }
        }

        /// <inheritdoc/>
        public void Register(IFSupplementBuilder builder)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));

            if (builder.InterfaceTypes == null || !builder.InterfaceTypes.Any())
                throw new ArgumentException("builder.BaseInterfaceType is null or does not contain any type for builder " + builder.GetType().Name + ".");

            foreach (var interfaceType in builder.InterfaceTypes)
            {
                // A missing node is created on demand; a placeholder left by an earlier concrete
                // builder's base list is filled here instead.
                if (!m_SupplementDictionary.ContainsKey(interfaceType))
                {
                    m_SupplementDictionary.Add(interfaceType, new SupplementBuilderNode());
                }

                // This check fires before the node's write-once setter would raise
                // InvalidOperationException, giving a clearer error.
                if (m_SupplementDictionary[interfaceType].Builder != null)
                    throw new ArgumentOutOfRangeException($"Builder for type {interfaceType} already registered with FOF.");

                m_SupplementDictionary[interfaceType].Builder = builder;
            }

            // Concrete builders link each base interface node to the nodes of their own interface
            // types. Example: a builder for {IC} with base {IB} adds node IC to the links of node
            // IB, so a request for IB can resolve to the IC builder.
            if(builder is IFConcreteSupplementBuilder concreteBuilder)
            {
                foreach (var baseInterface in concreteBuilder.BaseInterfaceTypes)
                {
                    if (!m_SupplementDictionary.ContainsKey(baseInterface))
                    {
                        m_SupplementDictionary.Add(baseInterface, new SupplementBuilderNode());
                    }

                    foreach (var interfaceType in concreteBuilder.InterfaceTypes)
                    {
                        // The node for interfaceType always exists at this point because the loop
                        // above added it.
                        m_SupplementDictionary[baseInterface].Concretisations.Add(m_SupplementDictionary[interfaceType]);
                    }
                }
            }
        }
        #endregion

        #region Private helper methods

        private IFObject TrySafeCreate(ICoreObject coreObject)
        {
            // The return value is discarded; the result is whatever out value the core factory
            // sets, and TrySafeDecorate treats null as failure.
            GetCoreObjectFactory(coreObject).TryCreate(coreObject, out IFObject intermediate);
            return intermediate;
        }

        private T TrySafeDecorate<T>(IFObject fObject)
            where T : class, IFObject
        {
            T result = null;
            if (fObject != null)
            {
                TryDecorate<T>(fObject,
                    out result);
            }
            return result;
        }
        /// <summary>
        /// Builder exceptions propagate here, unlike in TryDecorate. Without a builder the object
        /// itself is passed on, and CastTo throws if it is not a T.
        /// </summary>
        private T Decorate<T>(IFObject obj)
            where T : class, IFObject
        {
            IFObject decoration;
            if (TryGetBuilder(obj, typeof(T), out var builder))
            {
                decoration = builder.Build(obj);
            }
            else
            {
                decoration = obj;
            }

            return CastTo<T>(decoration);
        }

        private bool TryGetBuilder(IFObject obj, Type type, out IFSupplementBuilder builder)
        {
            // Only an exact key match counts; no search is made through the interfaces that T
            // extends.
            if(!m_SupplementDictionary.TryGetValue(type, out var builderNode))
            {
                builder = null;
                return false;
            }

            return ResolveBuilder(builderNode, obj).IsSome(out builder);
        }

        /// <summary>
        /// Resolves depth-first: linked nodes are tried before this node's own builder, so the most
        /// specific builder that accepts obj wins. buildInfo is threaded from ancestor to
        /// descendant through each concrete builder's UpdateBuildInfo.
        /// </summary>
        private Option<IFSupplementBuilder> ResolveBuilder(SupplementBuilderNode builderNode, IFObject obj, Option<object> buildInfo = default)
        {
            var concreteBuilder = builderNode.Builder as IFConcreteSupplementBuilder;

            if(concreteBuilder != null)
                buildInfo = concreteBuilder.UpdateBuildInfo(obj, buildInfo);

            // Empty child results are discarded and Distinct collapses the same builder reached
            // along several paths before SingleOptional decides the outcome.
            var superBuilder = Option.SingleOptional(builderNode.Concretisations
                .Select(node => ResolveBuilder(node, obj, buildInfo))
                .DiscardEmpty()
                .Distinct());

            // Example: node IB holds builder B and its linked node IC holds concrete builder C. If
            // C.CanBuild(obj) is true, C is returned; otherwise IC yields None and B is
            // considered.
            if (superBuilder.IsSome())
                return superBuilder;

            var builder = builderNode.Builder;

            if(builder != null)
            {
                // Plain builders are always accepted, while concrete builders must confirm that
                // they can build for this object.
                if (concreteBuilder == null || (concreteBuilder != null && concreteBuilder.CanBuild(obj)))
                    return Option.Some(builder);
            }

            return Option.None<IFSupplementBuilder>();     
        }

        /// <summary>
        /// When decoration fails, an object that is already a T is yielded unchanged; all other
        /// failures are silently dropped.
        /// </summary>
        private IEnumerable<T> TryDecorate<T>(IEnumerable<IFObject> objects)
            where T : class, IFObject
        {
            foreach (var obj in objects)
            {
                if (TryDecorate<T>(obj, out var decoration))
                {
                    yield return decoration;
                }
                else if (obj is T)
                {
                    decoration = (T)obj;
                    yield return decoration;
                }
            }
        }

        /// <summary>
        /// Only FomFailsafeObjectCreationException is swallowed, so other exceptions still
        /// propagate. A build result that is not a T also produces false through the as-cast.
        /// </summary>
        private bool TryDecorate<T>(IFObject obj, out T result)
            where T : class, IFObject
        {
            result = null;

            if (TryGetBuilder(obj, typeof(T), out var builder))
            {
                try
                {
                    result = builder.Build(obj) as T;
                }
                catch (FomFailsafeObjectCreationException)
                {
                }
            }
            else
            {
                result = obj as T;
            }

            return result != null;
        }

        /// <summary>
        /// Removes one level of wrapping only; an object that is not a supplement is returned
        /// unchanged.
        /// </summary>
        private IFObject UnwrapPossibleSupplement(IFObject obj)
        {
            if (obj is IFSupplementObject supplementObject)
            {
                return supplementObject.FObject;
            }
            return obj;
        }

        private T CastTo<T>(IFObject obj)
            where T : class, IFObject
        {
            // A null obj also lands here and throws, with ">undefined<" reported in place of both
            // type names.
            if (obj as T == null)
            {
                string coreObjTypeName = GetCoreObjectTypeName(obj);
                string fObjTypeName = obj != null ? obj.GetType().ToString() : ">undefined<";
                throw new FomFailsafeObjectCreationException(
                    "Invalid FailsafeObjectFactory convert for IFObject "
                    + fObjTypeName
                    + " to " + typeof(T).FullName
                    + ". A builder for the target type "
                    + (m_SupplementDictionary.ContainsKey(typeof(T)) ? "is" : "is NOT")
                    + " registered."
                    + Environment.NewLine
                    + "The underlaying ICoreObject type from the IFObject wich cannot be converted was " + coreObjTypeName + "."
                    + Environment.NewLine
                    + "A common reason for this exception is that you wanted to get a FOM-Interface for a Core- or FOM-Object that, "
                    + "by its classification or properties, does not support the requested interface."
                    + Environment.NewLine
                    + "If a suitable builder is not registered, you may have forgotten to register the "
                    + "requested interface with the calling dlc.");
            }

            return obj as T;
        }

        private string GetCoreObjectTypeName(IFObject obj)
        {
            string coreObjTypeName = ">undefined<";
            if (obj != null)
            {
                // The object is unwrapped first so the encapsulated core object of the base object
                // is reported, not that of the supplement.
                coreObjTypeName = UnwrapPossibleSupplement(obj).ExtractEncapsulatedCoreObject().GetType().ToString();
            }

            return coreObjTypeName;
        }

        private IFailsafeCoreObjectFactory GetCoreObjectFactory(ICoreObject coreObject)
        {
            // The lookup is keyed by the individual core object, so different objects can be
            // served by different core factories.
            return Resolve<IFailsafeCoreObjectFactory>(coreObject);
        }

        #endregion
        /// <summary>
        /// One node in a graph of builder nodes: Builder is write-once and may stay null, while
        /// Concretisations holds the nodes of more specific interface types consulted first by
        /// ResolveBuilder.
        /// </summary>
        private class SupplementBuilderNode
        {
            private IFSupplementBuilder m_Builder;

            public IFSupplementBuilder Builder
            {
                get { return m_Builder; }
                set
                {
                    // Any second assignment throws, even one that sets null or the same builder
                    // again.
                    if (m_Builder != null)
                        throw new InvalidOperationException();

                    m_Builder = value;
                }
            }

            public List<SupplementBuilderNode> Concretisations { get; set; } = new List<SupplementBuilderNode>();
        }
    }
}
