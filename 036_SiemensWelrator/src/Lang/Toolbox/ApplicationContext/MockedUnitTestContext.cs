namespace Siemens.Welrator.Lang.Toolbox.ApplicationContext
{
    /// <class_purpose>
    /// One running instance of class MockedUnitTestContext exists a running unit test, that uses mocks instead of the real service implementation. 
    /// This class can be used by the running code, to adapt its behaviour, when running in unit test in a different mode than
    /// in live Software.
    /// </class_purpose>
    public sealed class MockedUnitTestContext : UnitTestContext
    {
        /// <summary>
        /// Whether a context of this type is currently active; 
        /// </summary>
        public static new bool IsRunning => Current == Mode.MockedUnitTest;

        /// <summary>
        /// Passes the mocked mode, which is what the static IsRunning compares the current mode
        /// against.
        /// </summary>
        public MockedUnitTestContext() : base(Mode.MockedUnitTest) { }
    }
}
