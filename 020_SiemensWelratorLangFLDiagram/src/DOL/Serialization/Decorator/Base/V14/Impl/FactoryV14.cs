using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.PouData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl
{
    /// <summary>
    /// The factory class of the decorators. The purpose of the Factory is to be as general to be implemented for one version as possible.
    /// This means when you implement a factory class for a specific serialziation version. See FactoryV14 for reference.
    /// Just implement what you need and leave the rest as it is. The rest has to be as general as possible to implement during add method calls. 
    /// </summary>
    internal class FactoryV14
    {
        /// <summary>
        /// Initializes a new instance of the FactoryV14 class.
        /// </summary>
        public FactoryV14()
        {
        }

        /// <summary>
        /// This method does not create anything. It passes the data to factory methods. This method is the reference base factory method.
        /// </summary>
        /// <param name="netBase">Parent net base object reference.</param>
        /// <param name="createReferenceExchangeToDecorate">Method reference, which creates the encapsulated exchange class when used.</param>
        /// <returns>A new ReferenceBaseV14 instance.</returns>
        public virtual ReferenceBaseV14 GetNewReferenceBase(NetBaseV14 netBase, System.Func<IExchangeReferenceV14> createReferenceExchangeToDecorate)
        {
            // Each of these methods is virtual, so a subclass for a later version can return
            // derived decorators without touching the callers.
            return new ReferenceBaseV14(
                netBase,
                createReferenceExchangeToDecorate
            );
        }

        /// <summary>
        /// This method does not create anything. It passes the data to factory methods. This method is the reference base factory method.
        /// </summary>
        /// <param name="netBase">Parent net base object reference.</param>
        /// <param name="createPartExchangeToDecorate">Method reference, which creates the encapsulated exchange class when used.</param>
        /// <returns>A new PartBaseV14 instance.</returns>
        public virtual PartBaseV14 GetNewPartBase(NetBaseV14 netBase, System.Func<IExchangePartV14> createPartExchangeToDecorate)
        {
            return new PartBaseV14(
                netBase,
                createPartExchangeToDecorate
            );
        }

        /// <summary>
        /// This method does not create anything. It passes the data to factory methods. This method is the reference base factory method.
        /// </summary>
        /// <param name="netBase">Parent net base object reference.</param>
        /// <param name="createCallPartExchangeToDecorate">Method reference, which creates the encapsulated exchange class when used.</param>
        /// <returns>A new CallPartBaseV14 instance.</returns>
        public virtual CallPartBaseV14 GetNewCallPartBase(NetBaseV14 netBase, System.Func<IExchangeCallPartV14> createCallPartExchangeToDecorate)
        {
            // The delegate is stored as given and not called here. The wrapped object is created
            // only later, when Create runs.
            return new CallPartBaseV14(
                netBase,
                createCallPartExchangeToDecorate
            );
        }

        /// <summary>
        /// This method does not create anything. It passes the data to factory methods. This method is the reference base factory method.
        /// </summary>
        /// <param name="netBase">Parent net base object reference.</param>
        /// <param name="createInstructionPartExchangeToDecorate">Method reference, which creates the encapsulated exchange class when used.</param>
        /// <returns>A new InstructionPartBaseV14 instance.</returns>
        public virtual InstructionPartBaseV14 GetNewInstructionPartBase(NetBaseV14 netBase, System.Func<IExchangeInstructionPartV14> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartBaseV14(
                netBase,
                createInstructionPartExchangeToDecorate
            );
        }

        /// <summary>
        /// This method does not create anything. It passes the data to factory methods. This method is the reference base factory method.
        /// </summary>
        /// <param name="netBase">Parent net base object reference.</param>
        /// <param name="crateWireExchangeToDecorate">Method reference, which creates the encapsulated exchange class when used.</param>
        /// <returns>A new WireBaseV14 instance.</returns>
        public virtual WireBaseV14 GetNewWireBase(NetBaseV14 netBase, System.Func<IExchangeWireV14> crateWireExchangeToDecorate)
        {
            return new WireBaseV14(
                netBase,
                crateWireExchangeToDecorate
            );
        }
    }
}
