/*
 * Declares a marker attribute with no members, and an adapter that exposes any service object as
 * IInstructionProfileBusinessLogic. The adapter resolves the CreateNewProfile method and the
 * ActiveProfile property by name once, in its constructor. Every later call goes through
 * MethodInfo.Invoke or PropertyInfo.GetValue/SetValue on the stored target.
 */
using System;
using System.Linq;
using System.Reflection;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Base
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class RequiresTransactionAttribute : Attribute
    {
        public RequiresTransactionAttribute() { }
    }

    internal class InstructProfileUsingReflection : IInstructionProfileBusinessLogic
    {
        private readonly object _target;
        private readonly MethodInfo _createProfileMethod;
        private readonly PropertyInfo _activeProfileProperty;

        public InstructProfileUsingReflection(object target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            _target = target;
            var type = target.GetType();
            // Single throws unless the type has exactly one public member with each name, so an
            // overloaded CreateNewProfile fails here. The casts throw if the member is of another
            // kind.
            _createProfileMethod = (MethodInfo)type.GetMember("CreateNewProfile").Single();
            _activeProfileProperty = (PropertyInfo)type.GetMember("ActiveProfile").Single();
        }

        public ICoreObject CreateNewProfile(ICoreObject commonFolder)
        {
            // The result is cast to ICoreObject; exceptions raised by the target arrive wrapped in
            // TargetInvocationException.
            return (ICoreObject)_createProfileMethod.Invoke(_target, new object[] { commonFolder });
        }

        public ICoreObject ActiveProfile
        {
            get
            {
                return (ICoreObject)_activeProfileProperty.GetValue(_target, null);
            }
            set
            {
                _activeProfileProperty.SetValue(_target, value, null);
            }
        }
    }
}
