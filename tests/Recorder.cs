using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Tests
{
    /// <summary>An object of an interface that answers each call by its method name from the answers given (a function of the
    /// call's arguments answers with its result), else with a new recorder of an interface or the type's default, and logs the
    /// calls (a setter with its value). It may be cast to any interface of the program.</summary>
    internal sealed class Recorder : RealProxy, IRemotingTypeInfo
    {
        private readonly List<string> m_Log;
        private readonly IDictionary m_Answers;

        public Recorder(Type type, List<string> log, IDictionary answers) : base(type)
        {
            m_Log = log;
            m_Answers = answers;
        }

        /// <summary>A recorder of the type whose calls nobody reads.</summary>
        public static object Of(Type type, IDictionary answers) => new Recorder(type, new List<string>(), answers).GetTransparentProxy();

        public static T Of<T>(IDictionary answers) => (T)Of(typeof(T), answers);

        public string TypeName { get; set; }

        public bool CanCastTo(Type type, object o) => type.IsAssignableFrom(GetProxiedType()) || type.IsInterface && !type.Namespace.StartsWith("System");

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            m_Log.Add(call.MethodName.StartsWith("set_") ? call.MethodName + " " + call.Args[0] : call.MethodName);
            Type returnType = ((MethodInfo)call.MethodBase).ReturnType;
            object result;
            if (m_Answers.Contains(call.MethodName))
            {
                result = m_Answers[call.MethodName];
                if (result is Func<object[], object> answer)
                {
                    result = answer(call.Args);
                }
            }
            else
            {
                result = returnType.IsInterface ? new Recorder(returnType, m_Log, m_Answers).GetTransparentProxy()
                    : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            }
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
