// Jobs of the PLC languages' model classes (part 029): the model's objects (blocks, networks,
// interfaces ...) are created through their type classes, and their attribute sets, or the model
// accesses the language code uses, are written and read back.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.ModelAccess;

namespace Start.Jobs
{
    static class LangModel
    {
        static readonly Assembly s_Model = typeof(CodeBlockData).Assembly;

        [Job("lang-model", "TYPE SET NAME=VALUE... - creates an object of the model type TYPE (e.g. CodeBlockData), writes attributes of its attribute set SET (e.g. ICodeBlockData) and prints them read back through a new set")]
        static string Model(string[] args)
        {
            Type type = Find(args[0], t => t.IsSealed && CreateInstance(t) != null);
            Type set = Find(args[1], t => t.IsInterface && typeof(IAttributeSet).IsAssignableFrom(t));
            // The type's shortest CreateInstance, without parent and parameters.
            MethodInfo create = CreateInstance(type);
            var coreObject = (ICoreObject)Invoke(create, new object[create.GetParameters().Length].Select((_, i) => i == 0 ? (object)new CoreContext() : null).ToArray());
            return ModelValues.SetAndReadBack(set, coreObject.GetAttributeSet(set), () => coreObject.GetAttributeSet(set), args.Skip(2));
        }

        [Job("lang-access", "CLASS.METHOD NAME=VALUE... - builds a code block with a network (and its debug information) and its loadable binaries, takes the model access CLASS.METHOD (e.g. CompileUnitDataAccess.FromCompileUnit) on it, writes the access's properties and prints them read back through a new access")]
        static string Access(string[] args)
        {
            int dot = args[0].LastIndexOf('.');
            MethodInfo factory = (dot > 0 ? Find(args[0].Substring(0, dot), t => t.IsClass).GetMethod(args[0].Substring(dot + 1), BindingFlags.Public | BindingFlags.Static) : null)
                ?? throw new ArgumentException($"no model access '{args[0]}'");
            var context = new CoreContext();
            ICoreObject block = CodeBlockData.CreateInstance(context);
            ICoreObject network = CompileUnitData.CreateInstance(context, block, null);
            // The debug information's type class is not in this part: its object is created by id.
            context.CreateObject(TypeId.InvalidId, network, new CreateParams { ChildRelationId = CompileUnitData.CompileUnitToDebugInformations });
            context.CreateObject(LoadablePlusCodeBlockData.TypeId, block, new CreateParams { ChildRelationId = Parent4LoadableBinaryData.LoadableBinaries });
            ICoreObject container = SupervisionContainerData.CreateInstance(context);
            string parameter = factory.GetParameters()[0].Name;
            object target = parameter.StartsWith("compileUnit") ? network : parameter.StartsWith("supervisionContainer") ? container : block;

            Type returned = factory.ReturnType;
            bool modelAccess = returned.IsGenericType && returned.GetGenericTypeDefinition() == typeof(IModelAccess<>);
            Type access = modelAccess ? returned.GetGenericArguments()[0] : returned;
            // A model access is taken as the language code takes it on first use: creating its object if
            // the access allows that. Read back, a new access must find that object.
            object written = modelAccess ? Invoke(returned.GetMethod("CreateIfNecessary"), Invoke(factory, target)) : Invoke(factory, target);
            Func<object> read = () => modelAccess ? returned.GetProperty("ModelAccess").GetValue(Invoke(factory, target)) : Invoke(factory, target);
            try
            {
                return ModelValues.SetAndReadBack(access, written, read, args.Skip(1));
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static MethodInfo CreateInstance(Type type)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(m => m.Name == "CreateInstance" && m.GetParameters()[0].ParameterType == typeof(ICoreContext)
                    && m.GetParameters().Skip(1).All(p => p.ParameterType == typeof(ICoreObject) || p.ParameterType == typeof(ICreateParams)))
                .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
        }

        static Type Find(string name, Func<Type, bool> kind)
        {
            Type[] types = s_Model.GetTypes().Where(t => (t.Name == name || t.FullName == name) && kind(t)).ToArray();
            if (types.Length != 1)
            {
                throw new ArgumentException(types.Length == 0 ? $"no '{name}' in the model" : $"'{name}' stands more than once in the model; give its full name");
            }
            return types[0];
        }

        static object Invoke(MethodInfo method, params object[] args)
        {
            try
            {
                return method.Invoke(method.IsStatic ? null : args[0], method.IsStatic ? args : new object[0]);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
