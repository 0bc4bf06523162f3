using System;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools
{
    /// <summary>
    /// This attribute is used on the unit tests which cover the ident manager use cases. It allows to tag the covered use cases in format UC_CODE.
    /// </summary>
    public sealed class UseCaseTestAttribute : Attribute
    {
        /// <summary>
        /// Both values are stored as given; null or empty strings are not rejected.
        /// </summary>
        public UseCaseTestAttribute(string useCase, string testDescription)
        {
            TestedUseCase = useCase;

            TestDescription = testDescription;
        }

        /// <summary> Name on the specific test which covers the Use Case </summary>
        public string TestedUseCase { get; set; }

        /// <summary> Test description </summary>
        public string TestDescription { get; set; }
    }
}
