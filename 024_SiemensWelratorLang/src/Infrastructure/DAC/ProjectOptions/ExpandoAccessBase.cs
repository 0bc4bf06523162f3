/*
 * Stores and reads one typed project option as a named expando attribute on the environment root
 * object of the project in the working context. SetValue, GetValue and IsReadOnly each resolve
 * that root object again through the core persistence, so the context is the only state kept. A
 * read returns the subclass's DefaultValue when no attribute is stored. The read-only answer comes
 * from the core attributes of the project object. Subclasses supply only Name and DefaultValue.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Infrastructure.DACPrivate.ProjectOptions;

namespace Siemens.Welrator.Lang.Infrastructure.DAC.ProjectOptions
{
    internal abstract class ExpandoAccessBase<T> : IProjectOptionAccess<T>
    {
        private readonly IWorkingContext m_Context;

        protected ExpandoAccessBase(IWorkingContext context)
        {
            m_Context = context ?? throw new ArgumentNullException(nameof(context));
        }

        protected abstract T DefaultValue { get; }

        public abstract string Name { get; }

        public Type Type => typeof(T);

        public void SetValue(T value)
        {
            var coreObject = m_Context.GetCorePersistence().ProjectContext.EnvironmentRootObject;
            var attributeSet = GetAttributeSet(coreObject);

            attributeSet.SetAttribute(Name, value);
        }

        public T GetValue()
        {
            var coreObject = m_Context.GetCorePersistence().ProjectContext.EnvironmentRootObject;
            var simulationEnabled = GetExpandoAttribute(coreObject, Name, DefaultValue);

            return simulationEnabled;
        }

        public bool IsReadOnly()
        {
            var coreObject = m_Context.GetCorePersistence().ProjectContext.EnvironmentRootObject;

            return IsFromReadonlyProject(coreObject);
        }

        private static IGenericAttributeSet GetAttributeSet(ICoreObject coreObject)
        {
            return (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
        }

        private static T GetExpandoAttribute(ICoreObject coreObject, string attributeName, T defaultValue)
        {
            var attributeList = GetAttributeSet(coreObject);
            return GetAttribute(attributeList, attributeName, defaultValue);
        }

        /// <summary>
        /// A null attribute value means the option was never written and yields defaultValue. A
        /// stored value of another type makes the cast throw InvalidCastException rather than fall
        /// back to the default.
        /// </summary>
        private static T GetAttribute(IGenericAttributeSet genericAttributes, string attributeName, T defaultValue = default)
        {
            if (genericAttributes == null)
                throw new ArgumentNullException(nameof(genericAttributes));

            var attributeObject = genericAttributes.GetAttribute(attributeName);
            if (attributeObject != null)
            {
                return (T)attributeObject;
            }

            return defaultValue;
        }

        private static bool IsFromReadonlyProject(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException(nameof(coreObject));

            // If the root object is itself project data it is used directly; otherwise its
            // Environment link is followed to reach the project.
            var project = coreObject.IsTypeOf(Automation.DomainModel.ProjectData.FullName) ? coreObject : (coreObject.GetLinkedObject(Automation.ObjectFrame.CoreObject.Environment));

            if (project == null)
                return false; //an E6 project or such w/o a project attribute fallback

            var projectAttributes = project.GetAttributeSet<ICoreAttributes>();
            return projectAttributes.IsReadOnly;

        }
    }
}
