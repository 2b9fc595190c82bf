// Stand-in for the servers that the SDK talks to (its API, the IP check host, the speed-test
// files and the error reporter), on a loopback address: dotnet run -- --urls http://localhost:5080
namespace Backend
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;

    using Microsoft.AspNetCore.Builder;
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.Logging;

    public static class BackendServer
    {
        /// <summary>
        /// The error reporter's events, as received.
        /// </summary>
        public static List<string> ReceivedEvents { get; } = new List<string>();

        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        public static WebApplication Create(string[] args)
        {
            var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
            var settings = data["Settings"].AsObject();

            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();

            // A key ending in ".*" asks for every key under it.
            app.MapPost("{version}/Configuration/GetSettings", async (HttpRequest request) =>
            {
                var keys = (await JsonNode.ParseAsync(request.Body))["Settings"].AsArray().Select(k => (string)k).ToList();
                var found = new JsonObject();
                foreach (var setting in settings.Where(s => keys.Any(k => k == s.Key || (k.EndsWith(".*") && s.Key.StartsWith(k.TrimEnd('*'))))))
                {
                    found[setting.Key] = setting.Value.DeepClone();
                }

                return Success(new JsonObject { ["Settings"] = found });
            });

            app.MapPost("{version}/Tiles/GetTiles", async (HttpRequest request) =>
            {
                var ids = (await JsonNode.ParseAsync(request.Body))["Ids"].AsArray().Select(i => (string)i).ToList();
                var tiles = data["Tiles"].AsArray().Where(t => ids.Contains((string)t["Id"])).Select(t => t.DeepClone());

                return Success(new JsonObject { ["Tiles"] = new JsonArray(tiles.ToArray()) });
            });

            // Answers with what it got; waits first when asked with ?delay=milliseconds.
            app.MapMethods("{version}/Echo", new[] { "GET", "POST" }, async (HttpRequest request, int? delay) =>
            {
                await Task.Delay(delay ?? 0);
                var body = await new StreamReader(request.Body).ReadToEndAsync();

                return Success(new JsonObject { ["Query"] = request.QueryString.Value, ["Body"] = body });
            });

            // Answers with the status asked for and a failed result carrying the query's code, logId and message.
            app.MapGet("{version}/Fail/{status}", (int status, string code, string logId, string message) =>
            {
                var result = new JsonObject { ["Success"] = false, ["Code"] = code, ["LogId"] = logId, ["DisplayMessage"] = message };

                return Results.Json(new JsonObject { ["Result"] = result }, statusCode: status);
            });

            app.MapGet("checkmyip", (HttpContext context) =>
                Results.Json(new JsonObject { ["IpAddress"] = context.Connection.RemoteIpAddress?.ToString() }));

            app.MapGet("speedtest/{size:int}", (int size) => Results.Bytes(new byte[size], "application/octet-stream"));

            // Any project id and body are accepted without checking the auth header, unlike
            // Sentry, which rejects events without a valid key. The reply is an empty 200, where
            // Sentry returns the stored event's id.
            app.MapPost("api/{projectId}/store", async (HttpRequest request) =>
            {
                var sentryEvent = await new StreamReader(request.Body).ReadToEndAsync();
                lock (ReceivedEvents)
                {
                    ReceivedEvents.Add(sentryEvent);
                }

                Console.WriteLine("Error reporter got: " + sentryEvent);
                return Results.Ok();
            });

            return app;
        }

        private static IResult Success(JsonObject reply)
        {
            reply["Result"] = new JsonObject { ["Success"] = true };
            return Results.Json(reply);
        }
    }
}
