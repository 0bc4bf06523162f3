using System;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    using System;
    /// <summary>
    /// Implements MessageId for Consistency Check messages. Every Consistency Check message has an MessageId.
    /// A MessageId consists out of four parts: ProductId, ComponentId, ComponentScope and LocalId.
    /// <remarks>
    /// Constructors can be overloaded as needed.
    /// </remarks>
    /// </summary>
    public class CheckConsistencyMessageCode : ICheckConsistencyMessageCode, IEquatable<ICheckConsistencyMessageCode>
    {
        /// <summary>
        /// Initializes a new instance of the MessageCode class.
        /// </summary>
        /// <param name="productId">Consistency Check Tool = 1</param>
        /// <param name="componentId">Example: B = Block, I = Message Translation Interface, P = PLInterface, AS = AutomationSystemInterface, S = SwMgmt, IPI = IPI</param>
        /// <param name="componentScope">Example: IPI component scope: ST = Send True (From AS to MC7+), SF = Send False (From MC7+ to AS)</param>
        /// <param name="localId">The local number.</param>
        /// <param name="context">The context of the message (check or repair).</param>
        public CheckConsistencyMessageCode(int productId, string componentId, string componentScope, int localId, MessageContext context)
        {
            // Only null is rejected. Empty strings and any int values are accepted as they are.
            if (componentId == null)
            {
                throw new ArgumentNullException("componentId");
            }

            if (componentScope == null)
            {
                throw new ArgumentNullException("componentScope");
            }

            this.ProductId = productId;
            this.ComponentId = componentId;
            this.ComponentScope = componentScope;
            this.LocalId = localId;
            this.Context = context;
        }

        #region **************** ICheckConsistencyMessageCode Members ****************

        /// <summary>
        /// The MessageContext.
        /// </summary>
        public MessageContext Context { get; private set; }
        /// <summary>
        /// The ProductId.
        /// </summary>
        public int ProductId { get; private set; }
        /// <summary>
        /// The ComponentId.
        /// </summary>
        public string ComponentId { get; private set; }
        /// <summary>
        /// The ComponentScope.
        /// </summary>
        public string ComponentScope { get; private set; }
        /// <summary>
        /// The LocalId.
        /// </summary>
        public int LocalId { get; private set; }
        #endregion

        #region **************** IEquatable Implementations ****************
        /// <summary>
        /// Compares two Messages.
        /// </summary>
        /// <param name="other">The obj to be comparded to.</param>
        /// <returns>True, if compared product id, local id, context and component id are equal to the passed ones, False otherwise.</returns>
        public bool Equals(ICheckConsistencyMessageCode other)
        {
            if (other == null)
            {
                return false;
            }

            // ComponentScope is not compared, so codes that differ only in scope count as equal.
            return this.ProductId == other.ProductId && this.LocalId == other.LocalId
                && this.Context == other.Context
                && this.ComponentId == other.ComponentId;
        }
        #endregion

        #region **************** Object Members ****************
        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override int GetHashCode()
        {
            // Uses only fields that Equals compares, so equal codes share a hash. Different codes
            // can collide: ProductId 1 with LocalId 2 and ProductId 1 with LocalId 3 both give 3.
            return this.ProductId | this.LocalId;
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <param name="obj">See base class.</param>
        /// <returns>See base class.</returns>
        public override bool Equals(object obj)
        {
            // Only a CheckConsistencyMessageCode can match here. Any other
            // ICheckConsistencyMessageCode implementation becomes null and compares false,
            // although Equals(ICheckConsistencyMessageCode) would accept it.
            return this.Equals(obj as CheckConsistencyMessageCode);
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override string ToString()
        {
            switch (this.Context)
            {
                case MessageContext.Check:
                    // Numbers are hex, padded to four digits, and ComponentScope is left out.
                    // ProductId 1, ComponentId "B", LocalId 26 gives "C0001:B:001A".
                    return string.Format("C{0:X4}:{1}:{2:X4}", this.ProductId, this.ComponentId, this.LocalId);
                case MessageContext.Repair:
                    return string.Format("R{0:X4}:{1}:{2:X4}", this.ProductId, this.ComponentId, this.LocalId);
                default:
                    // A context other than Check or Repair still yields text, with the context
                    // name in front of the code.
                    return string.Format("Unknown ContextType: {0}{1:X4}:{2}:{3:X4}", this.Context.ToString(), this.ProductId, this.ComponentId, this.LocalId);
            }
        }
    #endregion
    }
}
