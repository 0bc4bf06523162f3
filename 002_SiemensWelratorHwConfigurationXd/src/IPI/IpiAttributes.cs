using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI
{
    /// <summary>
    /// IAttributes adapter over a caller-owned dictionary that is written directly; a name can only
    /// be added once.
    /// </summary>
    internal class IpiAttributes:IAttributes
    {
        private readonly IDictionary<string, dynamic> m_Attributes;
        /// <summary>
        /// Creates an instance of <see cref="IpiAttributes"/>
        /// </summary>
        /// <param name="attributes">Attributes.</param>
        internal IpiAttributes (IDictionary<string,dynamic>attributes)
        {
            if (attributes == null) throw new ArgumentNullException(nameof(attributes));

            m_Attributes = attributes;
        }
        /// <summary>
        /// Reads attribute from collection as per the attribute name.
        /// </summary>
        /// <typeparam name="T">Type in which attribute value is required.</typeparam>
        /// <param name="name">Name of attribute to look in collection.</param>
        /// <returns>Value of attribute.</returns>
        T IAttributes.ReadValue<T>(string name)
        {
            // A null or empty name throws ArgumentNullException, and an unknown name throws
            // KeyNotFoundException.
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(nameof(name));

            if (!m_Attributes.TryGetValue(name, out dynamic value)) throw new KeyNotFoundException("No key found with the name:"+name);

            //checking for the type, through reflection
            if (value.GetType() != typeof(T))
            {
                return default(T);
            }

            // The dynamic value is converted to T at runtime; this cannot fail, because the type
            // check above passed.
            return value;
        }
        //The rest of the methods below are just to ensure importers will be able to successfully access the attributes.
        /// <summary>
        /// Adds attribute with integer value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name, int value) => AddAnyValue(name,value);
        /// <summary>
        /// Adds attribute with long value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name,long value) => AddAnyValue(name, value);
        /// <summary>
        /// Adds attribute with string value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name,string value)=> AddAnyValue(name,value);
        /// <summary>
        /// Adds attribute with boolean value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name,bool value) => AddAnyValue(name,value);
        /// <summary>
        /// Adds attribute with byte value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name,byte value) => AddAnyValue(name,value);
        /// <summary>
        /// Adds attribute with byte array as value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name,byte[] value)=> AddAnyValue(name,value);
        /// <summary>
        /// Adds attribute with integer array as value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name,int[] value) => AddAnyValue(name, value);
        /// <summary>
        /// Adds attribute with unsigned integer as value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name,uint value) => AddAnyValue(name,value);
        /// <summary>
        /// Adds attribute with signed byte as value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name,sbyte value) => AddAnyValue(name,value);
        /// <summary>
        /// Adds attribute with signed byte array as value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue (string name,sbyte[] value) => AddAnyValue(name,value);
        /// <summary>
        /// Adds attribute with unsigned integer array as value to collection.
        /// </summary>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        void IAttributes.AddValue(string name, uint[] value) => AddAnyValue(name, value);
        /// <summary>
        /// Determines whether attribute exist or not in collection.
        /// </summary>
        /// <param name="name">Name of attribute.</param>
        /// <returns>true if the attribute is prsent else false</returns>
        bool IAttributes.IsExist(string name) => m_Attributes.ContainsKey(name);
        /// <summary>
        /// Adds attribute with any value as type in collection.
        /// </summary>
        /// <typeparam name="T">Type of attribute value.</typeparam>
        /// <param name="name">Name of attribute to be added to collection.</param>
        /// <param name="value">Value of attribute.</param>
        private void AddAnyValue<T>(string name, T value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            // For the value-type overloads this is never true; it rejects only null strings and
            // null arrays.
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            // Duplicates throw instead of overwriting, so callers that share one instance must not
            // add the same name twice.
            if (m_Attributes.ContainsKey(name))
            {
                throw new ArgumentException(string.Format("{0} attribute already exists", name));
            }
            m_Attributes.Add(name, value);
        }
    }
}
