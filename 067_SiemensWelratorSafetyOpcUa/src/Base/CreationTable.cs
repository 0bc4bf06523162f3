using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// An abstract class that defines the concept of how to create an object with <see cref="Get"/>-method.
    /// </summary>
    public abstract class CreationConcept
    {
        /// <summary>
        /// An abstract method for the get concept.
        /// </summary>
        public abstract object Get();
    }

    /// <summary>
    /// A simple repository class for <see cref="CreationConcept"/>
    /// </summary>
    public class CreationTable
    {
        /// <summary>
        /// Creates creation table.
        /// </summary>
        /// <returns>Returns a new created <see cref="CreationTable"/> instance.</returns>
        public static CreationTable Create() => new CreationTable();

        /// <summary>
        /// Gets encapsulated concepts.
        /// </summary>
        private Dictionary<Type, CreationConcept> Table { get; } = new Dictionary<Type, CreationConcept>();

        /// <summary>
        /// Gets encapsulated concept of given type, if it exists.
        /// </summary>
        /// <typeparam name="T">Specifies a type used to find the concept.</typeparam>
        /// <returns>Returns an encapsuled concept of given type or the default value (null).</returns>
        public T Get<T>() where T : class => Table.ContainsKey(typeof(T)) ? Table[typeof(T)].Get() as T : null;

        /// <summary>
        /// Adds an concept to the repository.
        /// </summary>
        /// <typeparam name="T">Type of the concept.</typeparam>
        /// <param name="concept">Concept to add.</param>
        public void AddConcept<T>(CreationConcept concept) => Table.Add(typeof(T), concept);

        /// <summary>
        /// Add a singleton item to the repository.
        /// To obtain the singleton instance use the interface.
        /// </summary>
        /// <typeparam name="TInterface">Interface of the <see cref="TImplementation"/></typeparam>
        /// <typeparam name="TImplementation">Implementation of the <see cref="TInterface"/></typeparam>
        public void AddSingletonConcept<TInterface, TImplementation>() where TImplementation : class, new()
        {
            // Registered under the interface type, so Get must be called with TInterface, not with
            // the implementation type.
            AddConcept<TInterface>(SingletonConcept.Create<TImplementation>());
        }

        /// <summary>
        /// Add a transient item to the repository. 
        /// To obtain a new instance of <see cref="TInterface"/> use the interface reference when calling create method.
        /// A transient instance means, that a new instance is created for every create call of an interface type.
        /// This is usually the default, when using IoC Containers.
        /// </summary>
        /// <typeparam name="TInterface">Interface of the <see cref="TImplementation"/></typeparam>
        /// <typeparam name="TImplementation">Implementation of the <see cref="TInterface"/></typeparam>
        public void AddTransientConcept<TInterface, TImplementation>() where TImplementation : class, new()
        {
            // Each Get call runs the constructor again and returns a fresh instance.
            AddConcept<TInterface>(TransientConcept.Create<TImplementation>());
        }

        /// <summary>
        /// Add a transient item. This means a new object is created by a create call. 
        /// </summary>
        /// <typeparam name="T">Implementation type.</typeparam>
        public void AddTransientConcept<T>() where T : class, new()
        {
            // Registers the type under itself, so Get<T> uses the concrete type as the key.
            AddTransientConcept<T, T>();
        }
    }

    /// <summary>
    /// The <see cref="SingletonConcept"/> class implements a singleton based creation concept.
    /// </summary>
    public class SingletonConcept : CreationConcept
    {
        /// <summary>
        /// Gets or sets backing for singleton concept. Only used internally.
        /// </summary>
        public object Backing { get; private set; }

        /// <summary>
        /// Gets or sets function for singleton concept. Only used internally.
        /// </summary>
        public Func<object> Func { get; private set; }

        /// <summary>
        /// Creates singleton concept. Only function used, singleton object created new for each call.
        /// </summary>
        /// <typeparam name="T">Concept type.</typeparam>
        /// <returns>Returns a CreationConcept instance.</returns>
        public static CreationConcept Create<T>() where T : class, new()
        {
            // Uses the parameterless constructor required by the new() constraint.
            return Create(() => new T());
        }

        /// <summary>
        /// Creates singleton concept. Only function used, singleton object created new for each call.
        /// </summary>
        /// <param name="func">Constructor function to use.</param>
        /// <returns>Returns a CreationConcept instance.</returns>
        public static CreationConcept Create(Func<object> func) => new SingletonConcept { Func = func };

        /// <summary>
        /// Gets concept.
        /// </summary>
        /// <returns>Returns a new singleton instance.</returns>
        public override object Get() => Backing != null ? Backing : Func.Invoke();
    }

    /// <summary>
    /// Simple <see cref="TransientConcept"/> implementation class.
    /// </summary>
    public class TransientConcept : CreationConcept
    {
        /// <summary>
        /// Gets constructor function. Only used internally.
        /// </summary>
        public Func<object> Func { get; private set; }

        /// <summary>
        /// Creates transient concept.
        /// </summary>
        /// <typeparam name="T">Concept implementation type.</typeparam>
        /// <returns>Returns concept</returns>
        public static CreationConcept Create<T>() where T : class, new() => Create(() => new T());

        /// <summary>
        /// Creates transient concept with function provider.
        /// </summary>
        /// <param name="func">Constructor function.</param>
        /// <returns>Returns new creation concept instance.</returns>
        public static CreationConcept Create(Func<object> func) => new TransientConcept { Func = func };

        /// <summary>
        /// Gets instance of concepts default implementation.
        /// </summary>
        /// <returns>Returns new instance.</returns>
        public override object Get() => Func.Invoke();
    }
}
