// Stands in for the host framework's name service DLC ("Siemens.Automation.ObjectFrame.NameService"): it judges names of the
// objects of the in-memory context. A name is taken where an object of the type below the scope (its children, or all objects
// below it) has it, case ignored, or where it was reserved by GetUniqueValue and not released yet; a taken name is made unique
// by a number appended (Name_1, Name_2, ...). Only the name attribute (ICoreAttributes.Name) is judged.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Automation.ObjectFrame.NameService
{
    [DlcServiceId("Siemens.Automation.ObjectFrame.NameService")]
    public sealed class NameServiceDlc : INameService, IDlc
    {
        readonly HashSet<Tuple<object, string>> m_Reserved = new HashSet<Tuple<object, string>>();

        public NameServiceResult GetUniqueValue(ICoreContext context, object scope, IObjectTypeInfo objectType, object attributeInfo, string value, object reserved1 = null, object reserved2 = null)
            => GetUniqueValue(context, scope, objectType, attributeInfo, value, reserved1, reserved2, default(TRefBehaviour));

        /// <summary>The value where it is free in the scope, else one made unique from it; the value given back stays reserved until released.</summary>
        public NameServiceResult GetUniqueValue(ICoreContext context, object scope, IObjectTypeInfo objectType, object attributeInfo, string value, object reserved1, object reserved2, TRefBehaviour trefBehaviour)
        {
            string unique = Unique(value, name => Taken(context, scope, objectType, attributeInfo, name, false, null));
            lock (m_Reserved)
            {
                m_Reserved.Add(Tuple.Create(scope, unique.ToUpperInvariant()));
            }
            return new NameServiceResult(unique == value ? NameServiceReturn.Succeeded : NameServiceReturn.ReplacedByUniqueVersion, unique);
        }

        public NameServiceResult GetUniqueValue(ICoreObject coreObject, object attributeInfo, string value, bool siblingsOnly, TRefBehaviour trefBehaviour = default(TRefBehaviour))
        {
            string unique = Unique(value, name => Taken(coreObject.Context, coreObject.GetParent(), coreObject.GetObjectType(), attributeInfo, name, !siblingsOnly, coreObject));
            return new NameServiceResult(unique == value ? NameServiceReturn.Succeeded : NameServiceReturn.ReplacedByUniqueVersion, unique);
        }

        public NameServiceResult IsUniqueValue(ICoreObject coreObject, object attributeInfo, object value, bool siblingsOnly = true, TRefBehaviour trefBehaviour = default(TRefBehaviour))
        {
            bool taken = Taken(coreObject.Context, coreObject.GetParent(), coreObject.GetObjectType(), attributeInfo, value as string, !siblingsOnly, coreObject);
            return new NameServiceResult(taken ? NameServiceReturn.Unchanged : NameServiceReturn.Succeeded, value);
        }

        public NameServiceResult IsUniqueValue(ICoreContext context, object scope, IObjectTypeInfo objectType, object attributeInfo, string value, bool siblingsOnly, object reserved1, object reserved2, TRefBehaviour trefBehaviour)
        {
            bool taken = Taken(context, scope, objectType, attributeInfo, value, !siblingsOnly, null);
            return new NameServiceResult(taken ? NameServiceReturn.Unchanged : NameServiceReturn.Succeeded, value);
        }

        public NameServiceResult SetUniqueValue(ICoreObject coreObject, object attributeInfo, string value, bool siblingsOnly = false)
        {
            var attributes = (ICoreAttributes)coreObject.GetAttributeSet(typeof(ICoreAttributes));
            NameServiceResult result = GetUniqueValue(coreObject, attributeInfo, value ?? attributes.Name, siblingsOnly);
            attributes.Name = (string)result.Value;
            return result;
        }

        public ICoreObject[] Lookup(ICoreContext context, object scope, object attributeInfo, string value, params object[] filters)
        {
            return Below(context, scope, true).Where(o => Same(o.GetName(), value)).ToArray();
        }

        public void ReleaseValue(ICoreContext context, object scope, IObjectTypeInfo objectType, object attributeInfo, object value, object reserved1 = null, object reserved2 = null)
        {
            lock (m_Reserved)
            {
                m_Reserved.Remove(Tuple.Create(scope, (value as string ?? string.Empty).ToUpperInvariant()));
            }
        }

        bool Taken(ICoreContext context, object scope, IObjectTypeInfo objectType, object attributeInfo, string name, bool deep, ICoreObject except)
        {
            string attribute = (attributeInfo as IAttributeInfo)?.Name ?? attributeInfo as string ?? "Name";
            if (attribute != "Name" && !attribute.EndsWith(".Name", StringComparison.Ordinal))
            {
                throw new NotSupportedException($"the name service stand-in judges names only, not '{attribute}'");
            }
            lock (m_Reserved)
            {
                if (m_Reserved.Contains(Tuple.Create(scope, (name ?? string.Empty).ToUpperInvariant())))
                {
                    return true;
                }
            }
            return Below(context, scope, deep).Any(o => o != except && (objectType == null || o.GetObjectType().IsTypeOf(objectType)) && Same(o.GetName(), name));
        }

        static IEnumerable<ICoreObject> Below(ICoreContext context, object scope, bool deep)
        {
            IEnumerable<CoreObjectInMemory> objects = (context as CoreContext)?.Objects ?? Enumerable.Empty<CoreObjectInMemory>();
            var parent = scope as ICoreObject;
            return objects.Where(o => parent == null || Under(o, parent, deep));
        }

        static bool Under(CoreObjectInMemory coreObject, ICoreObject scope, bool deep)
        {
            for (ICoreObject parent = coreObject.Parent; parent != null; parent = deep ? (parent as CoreObjectInMemory)?.Parent : null)
            {
                if (parent == scope)
                {
                    return true;
                }
            }
            return false;
        }

        static bool Same(string name, string value) => string.Equals(name, value, StringComparison.OrdinalIgnoreCase);

        static string Unique(string value, Func<string, bool> taken)
        {
            string unique = value;
            for (int i = 1; taken(unique); i++)
            {
                unique = $"{value}_{i}";
            }
            return unique;
        }

        PreDetachResults IDlc.CanUnload => PreDetachResults.Allow;

        string IDlc.ClassName => GetType().FullName;

        IWorkingContext IDlc.WorkingContext => m_WorkingContext;

        IWorkingContext m_WorkingContext;

        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        void IDlc.PostAttach()
        {
        }

        void IDlc.PreDetach()
        {
        }

        void IDlc.Detach()
        {
        }

        IDlc IDlc.Clone(IWorkingContext workingContext) => null;
    }
}
