using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.Lang.Online.DomainModel
{
    /// <summary>
    /// The connect result, as its users build and read it: the error state of a connect, with the message that tells
    /// of a failure. Results are equal when their states are, and every success state equals every other.
    /// </summary>
    public class ConnectResult
    {
        /// <summary>The result of a connect that succeeded.</summary>
        public static readonly ConnectResult Success = new ConnectResult(OnlineErrorState.Success);

        /// <summary>The result of a connect that succeeded (as the online cache names it).</summary>
        public static readonly ConnectResult Okay = Success;

        /// <summary>The result of a connect that succeeded (as the online cache names it).</summary>
        public static readonly ConnectResult Connected = Success;

        /// <summary>The result of a connect that succeeded (as the online cache names it).</summary>
        public static readonly ConnectResult Online = Success;

        public ConnectResult(OnlineErrorState errorState)
            : this(errorState, null)
        {
        }

        public ConnectResult(OnlineErrorState errorState, IMessageCell messageCell)
        {
            ErrorState = errorState;
            MessageCell = messageCell;
        }

        /// <summary>The error state of the connect.</summary>
        public OnlineErrorState ErrorState { get; }

        /// <summary>The result as its error state.</summary>
        public static implicit operator OnlineErrorState(ConnectResult result) => result.ErrorState;

        /// <summary>The result of the error state (the online caches take their read states as connect results).</summary>
        public static implicit operator ConnectResult(OnlineErrorState errorState) => new ConnectResult(errorState);

        /// <summary>The message that tells of a failure (null where there is none).</summary>
        public IMessageCell MessageCell { get; }

        /// <summary>The message that tells of a failure, as the block logic names it.</summary>
        public IMessageCell Message => MessageCell;

        /// <summary>Whether the connect succeeded.</summary>
        public bool IsSuccess => IsSuccessState(ErrorState);

        private static bool IsSuccessState(OnlineErrorState state)
        {
            return state == OnlineErrorState.Success || state == OnlineErrorState.SUCCESS || state == OnlineErrorState.NoError
                || state == OnlineErrorState.OK || state == OnlineErrorState.Ok;
        }

        public static bool operator ==(ConnectResult left, ConnectResult right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return false;
            }
            return left == right.ErrorState;
        }

        public static bool operator !=(ConnectResult left, ConnectResult right)
        {
            return !(left == right);
        }

        public static bool operator ==(ConnectResult result, OnlineErrorState state)
        {
            return !ReferenceEquals(result, null) && (result.ErrorState == state || (result.IsSuccess && IsSuccessState(state)));
        }

        public static bool operator !=(ConnectResult result, OnlineErrorState state)
        {
            return !(result == state);
        }

        public override bool Equals(object obj)
        {
            return obj is ConnectResult other && this == other;
        }

        public override int GetHashCode()
        {
            return IsSuccess ? 1 : (int)ErrorState + 2;
        }
    }
}
