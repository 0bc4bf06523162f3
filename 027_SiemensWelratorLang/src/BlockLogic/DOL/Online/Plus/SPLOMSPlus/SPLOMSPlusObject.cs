using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus
{
    /// <summary>
    /// The data mapper over an object of the AS object model (an OMS+ object), which the transformators read and write
    /// the object through.
    /// </summary>
    public class SPLOMSPlusObject : IAsDataMapper
    {
        private SPLOMSPlusObject(Object asObject)
        {
            AsObject = asObject;
        }

        public Object AsObject { get; }

        public Rid RID => AsObject?.RID;

        public Rid ClassRID => new Rid(AsObject?.ClassObject?.ClassRID ?? 0);

        public string Name => AsObject?.Name;

        public ObjectStateType ObjectState => AsObject?.ObjectState ?? default(ObjectStateType);

        public bool IsClass(uint classRid)
        {
            return AsObject?.ClassObject != null && AsObject.ClassObject.IsClass(classRid);
        }

        /// <summary>
        /// Reads the attribute. The result fails where the read does; the value is then the type's default.
        /// </summary>
        public (IDataAccessResult, T) TryGetData<T>(uint aid)
        {
            Error error = GetAttribute(aid, out T value);
            return (DataAccessResult.FromOmspError(error), value);
        }

        public IDataAccessResult SetData<T>(uint aid, T value)
        {
            using (Value omsValue = new Value())
            {
                Error error = omsValue.SetValue(value);
                if (!error.Failed)
                {
                    error = AsObject.SetVariable(new Aid(aid), omsValue);
                }
                return DataAccessResult.FromOmspError(error);
            }
        }

        public Error GetAttribute(uint aid, out Value value)
        {
            value = new Value();
            return AsObject.GetVariable(new Aid(aid), value);
        }

        public Error GetAttribute<T>(uint aid, out T value)
        {
            value = default(T);
            using (Value omsValue = new Value())
            {
                Error error = AsObject.GetVariable(new Aid(aid), omsValue);
                return error.Failed ? error : omsValue.GetValue(ref value);
            }
        }

        public Error GetAttribute<T>(uint[] path, out T value)
        {
            value = default(T);
            using (Value omsValue = new Value())
            {
                Error error = AsObject.GetVariableSubrange(path, omsValue);
                return error.Failed ? error : omsValue.GetValue(ref value);
            }
        }

        public Error GetVariableSubrange(uint[] path, Value value)
        {
            return AsObject.GetVariableSubrange(path, value);
        }

        public Error GetLink(Aid aid, Value value)
        {
            return AsObject.GetLink(aid, value);
        }

        public IncompleteLink[] GetIncompleteLinks()
        {
            return AsObject.GetIncompleteLinks();
        }

        public Error GetFlag(FlagsObject flag, out bool value)
        {
            return AsObject.GetFlag(flag, out value);
        }

        public Error SetFlag(uint flagMask, bool apply)
        {
            return AsObject.SetFlag(flagMask, apply);
        }

        public byte[] GetBlockAttributesHash()
        {
            return AsObject.GetBlockAttributesHash();
        }

        public Error CalculateLoadMemorySize(out uint loadSize)
        {
            return AsObject.CalculateLoadMemorySize(out loadSize);
        }

        /// <summary>
        /// Creates the mapper over the object. Where it takes the object over, the caller's reference is cleared, so
        /// the object is used (and disposed) through the mapper alone; else the caller keeps it.
        /// </summary>
        public static IAsDataMapper Create(ref Object asObject, bool takeOver)
        {
            var mapper = new SPLOMSPlusObject(asObject);
            if (takeOver)
            {
                asObject = null;
            }
            return mapper;
        }

        /// <summary>
        /// Creates the mapper over the object of the device (under the proxy root) that stands for the ES object, found
        /// by the ES object's rid. Where the device has no such object the result tells why, and the mapper stands
        /// over none.
        /// </summary>
        public static Error Create(IRidService ridService, ProxyRoot proxyRoot, ICoreObject esObject, out IAsDataMapper asDataMapper, bool takeOver)
        {
            Object asObject = null;
            Error error = proxyRoot.GetObjectFromID((uint)ridService.GetBlockRid(esObject), ref asObject);
            asDataMapper = Create(ref asObject, takeOver);
            return error;
        }
    }
}
