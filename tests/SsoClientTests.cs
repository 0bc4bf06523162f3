using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Siemens.UMC.PSLSSO.Client.Exception;
using Start;
using Stubs.DesktopSso;
using Xunit;

namespace Tests
{
    public class SsoClientTests
    {
        static ErrorCode Fails(string job, params string[] args)
        {
            return Assert.Throws<ConfigurationException>(() => Host.Run(job, args)).ErrorCode;
        }

        [Fact]
        public void SignOnReadsTheUserAndSignOffEndsTheSession()
        {
            using (new DesktopSsoService("alice:secret:Alice Smith", "bob:pw"))
            {
                Assert.Equal(ErrorCode.NoSession, Fails("sso-user"));

                Assert.StartsWith("Alice Smith (user id 1, domain ", Host.Run("sso-logon", "alice", "secret"));
                Assert.StartsWith("Alice Smith (user id 1, domain ", Host.Run("sso-user"));
                Assert.Equal("signed off", Host.Run("sso-logout"));

                Assert.Equal(ErrorCode.NoSession, Fails("sso-user"));
                Assert.Equal(ErrorCode.NoSession, Fails("sso-logout"));
            }
        }

        [Fact]
        public void RefusedSignOnGivesTheServicesReasonAndKeepsNoSession()
        {
            using (new DesktopSsoService("alice:secret"))
            {
                Assert.Equal(ErrorCode.AuthenticationFailed, Fails("sso-logon", "alice", "wrong"));
                Assert.Equal(ErrorCode.BadParameter, Fails("sso-logon", "alice", ""));
                Assert.Throws<ArgumentNullException>(() => Host.Run("sso-logon", "", "secret"));
                Assert.Equal(ErrorCode.NoSession, Fails("sso-user"));
            }
        }

        [Fact]
        public void WithoutTheServiceThereIsNoConnection()
        {
            Assert.Equal(ErrorCode.NoConnection, Fails("sso-user"));
        }

        [Fact]
        public void ChangeOfUserEndsWithTheAbortedLogonWindow()
        {
            using (new DesktopSsoService("alice:secret"))
            {
                Assert.Equal("change of user requested: logon window aborted", Host.Run("sso-change-user", "de-DE", "alice"));
            }
        }

        [Fact]
        public void WatchReportsTheNewSessionTheLogoutAndTheLostService()
        {
            Task<string> watch;
            TextWriter error = Console.Error;
            var notices = new Notices();
            Console.SetError(notices);
            try
            {
                using (new DesktopSsoService("alice:secret:Alice Smith"))
                {
                    watch = Task.Run(() => Host.Run("sso-watch", "3"));
                    // The job says when its handler is attached; the first job of a run loads every part first.
                    SpinWait.SpinUntil(() => notices.Watching.IsSet || watch.IsCompleted, TimeSpan.FromMinutes(2));
                    if (!notices.Watching.IsSet && watch.IsCompleted)
                    {
                        watch.GetAwaiter().GetResult();
                    }
                    Assert.True(notices.Watching.IsSet, "sso-watch did not say it is watching within two minutes");
                    Host.Run("sso-logon", "alice", "secret");
                    Host.Run("sso-logout");
                }
            }
            finally
            {
                Console.SetError(error);
            }

            string changes = watch.Result;
            Assert.Contains("NewSession: Alice Smith (user id 1, domain ", changes);
            Assert.Contains("Logout", changes);
            Assert.Contains("NoConnection", changes);
        }

        /// <summary>What a job writes on the error output; set once sso-watch says it is watching.</summary>
        sealed class Notices : StringWriter
        {
            public ManualResetEventSlim Watching { get; } = new ManualResetEventSlim();

            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                if (value.StartsWith("watching", StringComparison.Ordinal))
                {
                    Watching.Set();
                }
            }
        }

        [Fact]
        public void RequestsAreWrittenWithTheServicesNames()
        {
            string logon = Host.Run("sso-to-json", "logon", "alice", "secret");
            Assert.StartsWith("{\"password\":\"secret\",\"user\":\"alice\",\"reqId\":", logon);
            Assert.EndsWith(",\"action\":\"CreateSessionByCredentials\"}", logon);

            string change = Host.Run("sso-to-json", "change-user", "de-DE", "bob");
            Assert.StartsWith("{\"user\":\"bob\",\"authnmethod\":\"pwd\",\"language\":\"de-DE\",\"override\":true,", change);
            Assert.StartsWith("{\"moreNotifications\":[\"loginAborted\"],", Host.Run("sso-to-json", "register-abort"));
        }

        [Fact]
        public void ResponsesAreReadAndMalformedOnesRefused()
        {
            Assert.Equal("getCurrentUserResponse Success: Al (user id 7, domain D)", Host.Run("sso-from-json", "response",
                "{\"action\":\"getCurrentUserResponse\",\"result\":\"Success\",\"currentUser\":{\"domainid\":\"D\",\"user\":{\"id\":7,\"fullname\":\"Al\",\"language\":\"de-DE\"}}}"));
            Assert.Equal("no user", Host.Run("sso-from-json", "session", "{\"action\":\"currentUser\"}"));
            Assert.Equal("logonAborted", Host.Run("sso-from-json", "notification", "{\"action\":\"loginAborted\"}"));
            Assert.Equal("no payload", Host.Run("sso-from-json", "response", ""));

            Assert.Throws<JsonReaderException>(() => Host.Run("sso-from-json", "response", "{\"action\":\"logoutResp"));
            Assert.Throws<JsonSerializationException>(() => Host.Run("sso-from-json", "response", "{\"result\":\"Nope\"}"));
        }
    }
}
