using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// The outcome of a library operation: the error messages collected so far. <see cref="Add"/> takes in
    /// the messages of another result and returns this one, so that results chain.
    /// </summary>
    public sealed class Result
    {
        private readonly List<string> m_Errors = new List<string>();

        private Result()
        {
        }

        public static Result CreateEmpty()
        {
            return new Result();
        }

        public static Result CreateError(string message)
        {
            var result = new Result();
            result.m_Errors.Add(message);
            return result;
        }

        public bool HasErrors => m_Errors.Count > 0;

        public IEnumerable<string> Errors => m_Errors;

        public Result CreateCopy()
        {
            var copy = new Result();
            copy.m_Errors.AddRange(m_Errors);
            return copy;
        }

        public Result Add(Result other)
        {
            if (other != null && !ReferenceEquals(other, this))
            {
                m_Errors.AddRange(other.m_Errors);
            }
            return this;
        }

        public override string ToString()
        {
            return string.Join("\n", m_Errors.ToArray());
        }
    }
}
