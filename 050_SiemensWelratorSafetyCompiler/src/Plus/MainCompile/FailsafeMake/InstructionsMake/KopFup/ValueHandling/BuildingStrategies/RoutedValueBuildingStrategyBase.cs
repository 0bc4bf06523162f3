/*
 * Base for strategies that build an interface value from a plain data type, an ident and a
 * cross-reference location given at construction. The public Build first records the runtime
 * group. On each call it then asks the factory for a user pin made from those three values and
 * hands the pin, with the coded tree, to the subclass's abstract Build.
 */
using System;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    abstract class RoutedValueBuildingStrategyBase : IInterfaceValueBuildingStrategy
    {
        protected RoutedValueBuildingStrategyBase(TypeClass plainDataType, IIdentWrapper identWrapper, CrossRefLocation plainXrefLocation, IInterfaceValueFactory interfaceValueFactory)
        {
            // Only the ident wrapper and the factory are checked for null; the data type and the
            // location are stored as given.
            if (identWrapper == null)
            {
                throw new ArgumentNullException("identWrapper");
            }
            if (interfaceValueFactory == null)
            {
                throw new ArgumentNullException("interfaceValueFactory");
            }

            this.PlainDataType = plainDataType;
            this.PlainIdentWrapper = identWrapper;
            this.PlainXrefLocation = plainXrefLocation;
            this.InterfaceValueFactory = interfaceValueFactory;
        }

        protected IIdentWrapper PlainIdentWrapper
        {
            get;
            private set;
        }
        private CrossRefLocation PlainXrefLocation
        {
            get;
            set;
        }

        protected IInterfaceValueFactory InterfaceValueFactory
        {
            get;
            private set;
        }


        protected TypeClass PlainDataType
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until the first Build call, then set again on each call.
        /// </summary>
        protected IFRuntimegroup Runtimegroup
        {
            get;
            private set;
        }

        public IInterfaceValue Build(ICodedTree codedTree, IFRuntimegroup runtimegroup)
        {
            // Stored before the subclass's Build runs so that subclasses can read Runtimegroup
            // there; it keeps the value from the latest call.
            this.Runtimegroup = runtimegroup;
            IFUserPin userPin = this.InterfaceValueFactory.CreateUserPin(this.PlainDataType, this.PlainIdentWrapper, this.PlainXrefLocation);

            return this.Build(userPin, codedTree);
        }
        protected abstract IInterfaceValue Build(IFUserPin userPin, ICodedTree codedTree);
    }
}
