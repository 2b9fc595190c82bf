namespace Dordenor.Sdk.Portable.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Backend;

    using Dordenor.Common;
    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Definitions;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Portable.Extensions;
    using Dordenor.Sdk.Portable.Sentry.Data;
    using Dordenor.Sdk.Portable.Services;
    using Dordenor.Sdk.Portable.Services.Implementations;

    using Newtonsoft.Json;

    using Xunit;

    /// <summary>
    /// Shape of the Echo route's reply: the raw query string and body that the server received. The
    /// Result object that the server's Success helper adds is read through ApiResponse.Result.
    /// </summary>
    public class EchoResponse : ServiceResponse
    {
        public string Query { get; set; }

        public string Body { get; set; }
    }

    public class ApiTests
    {
        private static async Task<IHttpClientService> ClientAsync()
        {
            await Sdk.StartAsync();
            var client = Sdk.Resolve<IHttpClientService>();
            client.SetApiBaseUrl(Sdk.Settings.ApiBaseUrl, Sdk.Settings.ApiVersion);
            return client;
        }

        /// <summary>
        /// Shorthand for a GET whose args the client turns into query parameters. A requestId left
        /// at default is passed on as Guid.Empty.
        /// </summary>
        private static Task<ApiResponseWrapper<EchoResponse>> GetAsync(IHttpClientService client, string url, object args = null, Guid requestId = default) =>
            client.DoGetAsync<object, EchoResponse>(new ApiRequestData<object> { TargetUrl = url, ApiRequestArgs = args, RequestId = requestId });

        /// <summary>
        /// Fails unless the action makes exactly one event reach the error reporter, and returns
        /// that event's raw body. The count taken before the action is only right if no other event
        /// arrives while it runs.
        /// </summary>
        private static async Task<string> LastEventAfterAsync(Func<Task> action)
        {
            var before = BackendServer.ReceivedEvents.Count;
            await action();
            Assert.Equal(before + 1, BackendServer.ReceivedEvents.Count);
            return BackendServer.ReceivedEvents.Last();
        }

        [Fact]
        public async Task Post_and_get_reach_the_server_and_come_back_deserialized()
        {
            var client = await ClientAsync();
            var args = new { Login = "ada", Password = "secret" };

            var post = await client.DoPostAsync<object, EchoResponse>(new ApiRequestData<object> { TargetUrl = "Echo", ApiRequestArgs = args });
            var get = await client.DoGetAsync<object, EchoResponse>(new ApiRequestData<object>
            {
                TargetUrl = "Echo",
                ApiRequestArgs = new
                {
                    Name = "a b",
                    Skipped = (string)null,
                    Channel = new EntityIdentifier { Id = 3, Codename = "main" },
                    Owner = new ExternalEntityIdentifier { Id = 4, ExternalId = "e-1" },
                    Tags = new List<string> { "x", "y" },
                    Ids = new List<int> { 1, 2 },
                    Numbers = (IList<int>)new[] { 3, 4 }
                },
                PropertiesMap = new Dictionary<string, string> { { "Name", "q" } }
            });

            Assert.Equal(RequestStatusCode.Ok, post.StatusCode);
            // Echo returns the body exactly as it arrived, so equality with Newtonsoft's
            // serialization of args shows that the client posts that same JSON text.
            Assert.Equal(JsonConvert.SerializeObject(args), post.ApiResponse.Body);
            Assert.True(get.ApiResponse.Result.Success);
            // The expected query traces the flattening rules. Name is renamed to q by
            // PropertiesMap and its space is encoded as +. The null Skipped is left out. The
            // nested identifiers give only Channel.Codename and Owner.ExternalId, without their
            // numeric Ids. Each list, whether a List or an IList, is joined with commas.
            Assert.Equal("?q=a+b&Channel.Codename=main&Owner.ExternalId=e-1&Tags=x,y&Ids=1,2&Numbers=3,4", get.ApiResponse.Query);
        }

        [Fact]
        public async Task Failed_requests_give_their_status_and_message()
        {
            var client = await ClientAsync();

            var notFound = await GetAsync(client, "Missing");
            // The Fail route copies the query's message into DisplayMessage, and the client is
            // expected to report it as StatusErrorMessage. Without a message, a fixed text for a
            // server error is used instead.
            var serverError = await GetAsync(client, "Fail/500", new { message = "Boom" });
            var silentServerError = await GetAsync(client, "Fail/500");
            var slowClient = Sdk.Resolve<IHttpClientService>();
            slowClient.SetApiBaseUrl(Sdk.Settings.ApiBaseUrl, Sdk.Settings.ApiVersion);
            // The Echo delay of 2000 ms is ten times this 200 ms timeout, so the request cannot
            // finish in time and must come back as TimeoutException.
            slowClient.SetTimeout(TimeSpan.FromMilliseconds(200));
            var timedOut = await GetAsync(slowClient, "Echo", new { delay = 2000 });
            ApiResponseWrapper<EchoResponse> offline = null;
            // WhileOfflineAsync makes the connection manager see the ping host fail before the
            // action runs, so the request is expected to give up with NoConnectionException
            // instead of reaching the server.
            await Sdk.WhileOfflineAsync(async () => offline = await GetAsync(client, "Echo"));

            Assert.Equal(RequestStatusCode.HttpException, notFound.StatusCode);
            Assert.Equal("What was asked for was not found.", notFound.StatusErrorMessage);
            Assert.Equal(RequestStatusCode.HttpException, serverError.StatusCode);
            Assert.Equal("Boom", serverError.StatusErrorMessage);
            Assert.Equal("The server ran into an error.", silentServerError.StatusErrorMessage);
            Assert.Equal(RequestStatusCode.TimeoutException, timedOut.StatusCode);
            Assert.Equal("The server took too long to answer.", timedOut.StatusErrorMessage);
            Assert.Equal(RequestStatusCode.NoConnectionException, offline.StatusCode);
            Assert.Equal("No internet connection. Check your network and try again.", offline.StatusErrorMessage);
        }

        [Fact]
        public async Task Requests_are_cancelled_by_their_id_or_all_together()
        {
            var client = await ClientAsync();
            var cancellation = Sdk.Resolve<IRequestCancellationManager>();
            var first = Guid.NewGuid();
            var second = Guid.NewGuid();

            var byId = GetAsync(client, "Echo", new { delay = 10000 }, first);
            var byAll = GetAsync(await ClientAsync(), "Echo", new { delay = 10000 }, second);
            // Both 10 s requests start without being awaited. The loop waits until the
            // cancellation manager has a token for each id, since cancelling any earlier would
            // find nothing to cancel.
            while (cancellation.GetTokenForRequest(first) == null || cancellation.GetTokenForRequest(second) == null)
            {
                await Task.Delay(10);
            }

            // The first request is cancelled through its own token and the second through
            // CancelAllRequests. Each is expected to return OperationCancelled in its wrapper
            // rather than throw.
            cancellation.GetTokenForRequest(first).Cancel();
            Assert.Equal(RequestStatusCode.OperationCancelled, (await byId).StatusCode);
            cancellation.CancelAllRequests();
            Assert.Equal(RequestStatusCode.OperationCancelled, (await byAll).StatusCode);
            Assert.Equal("The operation was cancelled.", (await byAll).StatusErrorMessage);
        }

        [Fact]
        public async Task The_cancellation_registry_still_answers_after_a_repeated_id_or_a_disposed_source()
        {
            var cancellation = new RequestCancellationManager();
            var id = Guid.NewGuid();
            var source = new CancellationTokenSource();
            // Runs the action on the thread pool and fails it after 5 s, so a registry call that
            // blocks fails the test instead of hanging the run.
            Func<Action, Task> within = action => Task.Run(action).WaitAsync(TimeSpan.FromSeconds(5));

            cancellation.AddRequest(id, source);
            // A second AddRequest with the same id must throw ArgumentException and leave the
            // first source registered, which the following lookup checks with Assert.Same.
            Assert.Throws<ArgumentException>(() => cancellation.AddRequest(id, new CancellationTokenSource()));
            await within(() => Assert.Same(source, cancellation.GetTokenForRequest(id)));
            source.Dispose();
            // Once a registered source is disposed, CancelAllRequests is expected to throw
            // ObjectDisposedException, and DeleteRequest must still return within the time limit
            // afterwards.
            await Assert.ThrowsAsync<ObjectDisposedException>(() => within(cancellation.CancelAllRequests));
            await within(() => cancellation.DeleteRequest(id));
        }

        [Fact]
        public async Task Response_handler_runs_the_action_only_for_a_good_result_and_routes_failures_to_alerts()
        {
            var client = await ClientAsync();
            var handler = Sdk.Resolve<IResponseHandler>();
            var ran = 0;

            var good = await GetAsync(client, "Echo");
            var notFound = await GetAsync(client, "Missing");
            // Fail/200 gives an HTTP success whose Result has Success false, code NOPE and logId
            // log-42, with no display message.
            var failedResult = await GetAsync(client, "Fail/200", new { code = "NOPE", logId = "log-42" });

            // Only this good response should run the action, so ran ends at 1. The not-found
            // response and the failed result each give an alert instead.
            await handler.HandleAsync(good, () => ran++);
            var alerts = await Sdk.AlertsDuringAsync(() => handler.HandleAsync(notFound, () => ran++));
            var unknownAlerts = new List<string>();
            // The failed result is expected both to show an alert and to send one error event that
            // contains its log id. The expected alert shows code 0 for the unrecognised code NOPE.
            var unknownEvent = await LastEventAfterAsync(async () =>
                unknownAlerts = await Sdk.AlertsDuringAsync(() => handler.HandleAsync(failedResult, () => ran++)));

            Assert.Equal(1, ran);
            Assert.Equal(new[] { "The server could not handle the request." }, alerts);
            Assert.Equal(new[] { "An unexpected error occurred (code 0, log id log-42)." }, unknownAlerts);
            Assert.Contains("log-42", unknownEvent);
        }

        [Fact]
        public async Task Native_errors_are_found_by_android_or_ios_code()
        {
            await Sdk.StartAsync();
            var errorHandler = Sdk.Resolve<IErrorHandler>();
            // Handled is cleared because this recorder lives on Sdk and is shared by every test.
            Sdk.ModuleErrors.Handled.Clear();

            // Codes starting with A- and I- are expected to reach the module error handler as
            // NativeFailure. X-1 matches neither prefix, so it only gives the generic alert.
            await errorHandler.HandleNativeErrorAsync("A-17", null);
            await errorHandler.HandleNativeErrorAsync("I-17", null);
            var alerts = await Sdk.AlertsDuringAsync(() => errorHandler.HandleNativeErrorAsync("X-1", null));

            Assert.All(Sdk.ModuleErrors.Handled, d => Assert.Equal(TestErrorCode.NativeFailure, d.Code));
            Assert.Equal(2, Sdk.ModuleErrors.Handled.Count);
            Assert.Equal(new[] { "An unexpected error occurred (code 0)." }, alerts);
        }

        [Fact]
        public async Task Reported_events_carry_the_app_tags_and_breadcrumbs_with_secrets_scrubbed()
        {
            var client = await ClientAsync();
            // The tag plugin's key and value are expected to appear in the event's tags object as
            // tenant: t-1.
            Sdk.Bootstrap.RegisterTagPlugins(new TestTag());

            var sentEvent = await LastEventAfterAsync(async () =>
            {
                // The POST leaves a network.request breadcrumb whose data holds the JSON body. The
                // password contains a comma and braces, and it must be masked as a whole, so
                // neither hunter2 nor the trailing x}y may remain.
                await client.DoPostAsync<object, EchoResponse>(new ApiRequestData<object> { TargetUrl = "Echo", ApiRequestArgs = new { Login = "ada", Password = "hunter2,x}y" } });
                await new InvalidOperationException("boom").SendToSentryAsync(ErrorLevel.Warning);
            });

            Assert.Contains("\"environment\":\"tests\"", sentEvent);
            Assert.Contains("\"release\":\"9.9.9\"", sentEvent);
            Assert.Contains("\"platform\":\"csharp\"", sentEvent);
            Assert.Contains("\"level\":\"warning\"", sentEvent);
            Assert.Contains("\"tags\":{\"tenant\":\"t-1\"}", sentEvent);
            Assert.Contains("network.request", sentEvent);
            // The body is embedded in the event as an escaped JSON string, which is why the quotes
            // around Password are preceded by backslashes.
            Assert.Contains("Password\\\":\\\"********", sentEvent);
            Assert.DoesNotContain("hunter2", sentEvent);
            Assert.DoesNotContain("x}y", sentEvent);
        }

        [Fact]
        public async Task Breadcrumbs_can_be_ignored_and_nothing_is_sent_without_a_dsn()
        {
            var client = await ClientAsync();
            var sentryClient = Sdk.Resolve<ISentryClient>();

            await new Exception("sends the breadcrumbs kept so far").SendToSentryAsync(ErrorLevel.Info);
            // The client is shared by every test, so IgnoreBreadcrumbs is set back to false right
            // after the one event that checks it.
            sentryClient.IgnoreBreadcrumbs = true;
            var withoutTrail = await LastEventAfterAsync(async () =>
            {
                await GetAsync(client, "Echo");
                await new Exception("quiet").SendToSentryAsync(ErrorLevel.Error);
            });
            sentryClient.IgnoreBreadcrumbs = false;

            var dsn = Sdk.Settings.SentryDsn;
            // With no DSN, the send is expected to post nothing. The count is compared directly
            // here, because LastEventAfterAsync would require exactly one new event.
            Sdk.Settings.SentryDsn = null;
            var before = BackendServer.ReceivedEvents.Count;
            await new Exception("unsent").SendToSentryAsync(ErrorLevel.Error);
            Sdk.Settings.SentryDsn = dsn;

            Assert.Contains("\"breadcrumbs\":[]", withoutTrail);
            Assert.Equal(before, BackendServer.ReceivedEvents.Count);
        }

        private class TestTag : ITagPlugin
        {
            public string Key => "tenant";

            public string Value => "t-1";
        }
    }
}
