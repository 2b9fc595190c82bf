/*
 * Sends JSON HTTP requests through one HttpClient and turns each outcome into an
 * ApiResponseWrapper instead of an exception. The POST and GET helpers build a request message
 * from ApiRequestData and hand it to PerformRequestAsync, as the public send methods do.
 * PerformRequestAsync checks connectivity, sends, and maps each failure kind to a
 * RequestStatusCode and localized message. SendMessageAsync registers the request for cancellation
 * when it has an id, adds API headers and records Sentry breadcrumbs before and after. It then
 * deserializes the body for success and error statuses alike. Relative target URLs resolve against
 * the base address set by SetApiBaseUrl.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Dordenor.Common;
using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Exceptions;
using Dordenor.Sdk.Abstractions.Services;
using Dordenor.Sdk.Portable.Extensions;
using Dordenor.Sdk.Portable.Infrastructure;
using Dordenor.Sdk.Portable.Sentry.Data;
using Newtonsoft.Json;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
  public class HttpClientService : IHttpClientService
  {
    private readonly IStringsService stringsService;
    private readonly IRequestCancellationManager requestCancellationManager;
    private readonly IConnectionStateManager connectionStateManager;
    /// <summary>
    /// Created once in the constructor; the default headers set there apply to every request it
    /// sends.
    /// </summary>
    private readonly HttpClient httpClient;
    private readonly HttpClientHandler httpClientHandler;
    private readonly JsonSerializerSettings defaultJsonSerializerSettings;
    private readonly IUnknownErrorManager unknownErrorManager;
    private readonly ISentryClient sentryClient;
    private readonly ILocalizationService localizationService;
    private bool disposed;

    /// <summary>
    /// Empty until SetApiBaseUrl runs; ApiBaseUrl and ApiVersion return these values.
    /// </summary>
    private string apiBaseUrl = String.Empty;
    private string apiVersion = String.Empty;

    public HttpClientService(
      ILifetimeScope scope,
      IStringsService stringsService,
      IRequestCancellationManager requestCancellationManager,
      IConnectionStateManager connectionStateManager,
      IUnknownErrorManager unknownErrorManager,
      ISentryClient sentryClient,
      ILocalizationService localizationService)
    {
      this.stringsService = stringsService;
      this.requestCancellationManager = requestCancellationManager;
      this.connectionStateManager = connectionStateManager;
      this.unknownErrorManager = unknownErrorManager;
      this.sentryClient = sentryClient;
      this.localizationService = localizationService;

      defaultJsonSerializerSettings = new StandardJsonSerializerSettings();

      // ResolveOptional gives null when the scope has no handler registered; the client then uses
      // its default handler, and GZip decompression is not switched on here.
      httpClientHandler = scope.ResolveOptional<HttpClientHandler>();

      if (httpClientHandler != null)
      {
        httpClientHandler.AutomaticDecompression = DecompressionMethods.GZip;
        httpClient = new HttpClient(httpClientHandler);
      }
      else
      {
        httpClient = new HttpClient();
      }

      httpClient.DefaultRequestHeaders.Accept.Clear();
      httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
      // Advertises gzip with quality 1.
      httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip", 1));
      httpClient.DefaultRequestHeaders.TryAddWithoutValidation("Accept-Charset", "UTF-8");
    }

    public void SetApiBaseUrl(string apiBaseUrl, string apiVersion)
    {
      this.apiBaseUrl = apiBaseUrl;
      this.apiVersion = apiVersion;
      // new Uri throws UriFormatException when apiBaseUrl is not an absolute URI.
      var baseUri = new Uri(this.apiBaseUrl);

      if (!this.apiVersion.EndsWith("/"))
        this.apiVersion += "/";

      httpClient.BaseAddress = new Uri(baseUri, this.apiVersion);
    }

    /// <summary>
    /// Set timeout for all requests.
    /// </summary>
    /// <param name="timeout">Timeout.</param>
    public void SetTimeout(TimeSpan timeout)
    {
      // HttpClient accepts a new Timeout only before its first request is sent; an expired timeout
      // surfaces from SendMessageAsync as TimeoutException.
      httpClient.Timeout = timeout;
    }

    /// <summary>
    /// Send POST request to endpoint.
    /// </summary>
    /// <typeparam name="TOut">Response type.</typeparam>
    /// <typeparam name="TArgs">Arguments type.</typeparam>
    /// <returns>Task of DoPostAsync.</returns>
    public async Task<ApiResponseWrapper<TOut>> DoPostAsync<TArgs, TOut>(ApiRequestData<TArgs> requestData) where TOut : ServiceResponse
    {
      // The message and its content are disposed once PerformRequestAsync returns.
      using (var reqMsg = new HttpRequestMessage(HttpMethod.Post, requestData.TargetUrl))
      {
        // Without a serializer in the request data, a new ApiDataSerializer is used.
        IApiDataSerializer serializer = requestData.DataSerializer ?? new ApiDataSerializer();

        reqMsg.Content = new StringContent(serializer.ToPost(requestData.ApiRequestArgs), Encoding.UTF8, "application/json");
        return await PerformRequestAsync<TOut>(reqMsg, requestData.RequestId, requestData.AllowRepeat, requestData.JsonSerializerSettings).ConfigureAwait(false);
      }
    }

    public async Task<ApiResponseWrapper<TOut>> DoGetAsync<TArgs, TOut>(ApiRequestData<TArgs> requestData) where TOut : ServiceResponse
    {
      IApiDataSerializer serializer = requestData.DataSerializer ?? new ApiDataSerializer();

      var getArgs = serializer.ToGet(requestData.ApiRequestArgs, requestData.PropertiesMap, requestData.SerializerFuncs);
      string url = requestData.TargetUrl;
      // A blank query adds nothing; otherwise a leading ? from the serializer is not doubled, so
      // "a=1" and "?a=1" both turn target "users" into "users?a=1".
      if (!string.IsNullOrWhiteSpace(getArgs))
      {
        url += (getArgs.StartsWith("?") ? "" : "?") + getArgs;
      }

      using (var reqMsg = new HttpRequestMessage(HttpMethod.Get, url))
      {
        return await PerformRequestAsync<TOut>(reqMsg, requestData.RequestId, requestData.AllowRepeat, requestData.JsonSerializerSettings).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Perform actual request.
    /// </summary>
    /// <typeparam name="TOut">Type of an output.</typeparam>
    /// <param name="reqMsg">Prepared request message.</param>
    /// <param name="requestId">Request Id for cancellation, pass as Guid.Empty if you don't need To cancel.</param>
    /// <param name="allowRepeat">Shows whether requests are allowed to repeat automatically.</param>
    /// <returns>Response with data, if applicable.</returns>
    public async Task<ApiResponseWrapper<TOut>> DoSendRequestAsync<TOut>(HttpRequestMessage reqMsg, Guid requestId, bool allowRepeat) where TOut : ServiceResponse
    {
      // Null settings make a successful body deserialize with the default settings.
      return await PerformRequestAsync<TOut>(reqMsg, requestId, allowRepeat, null).ConfigureAwait(false);
    }

    /// <summary>
    /// Perform actual request.
    /// </summary>
    /// <typeparam name="TOut">Type of an output.</typeparam>
    /// <param name="reqMsg">Prepared request message.</param>
    /// <param name="requestId">Request Id for cancellation, pass as Guid.Empty if you don't need To cancel.</param>
    /// <returns>Response with data, if applicable.</returns>
    public async Task<ApiResponseWrapper<TOut>> DoSendRequestAsync<TOut>(HttpRequestMessage reqMsg, Guid requestId, bool allowRepeat, JsonSerializerSettings jsonSerializerSettings) where TOut : ServiceResponse
    {
      return await PerformRequestAsync<TOut>(reqMsg, requestId, allowRepeat, jsonSerializerSettings).ConfigureAwait(false);
    }

    public string ApiBaseUrl { get => apiBaseUrl; }
    public string ApiVersion { get => apiVersion; }

    /// <summary>
    /// Each exception kind caught below sets the wrapper's StatusCode instead of propagating, and
    /// the wrapper is returned afterwards.
    /// </summary>
    private async Task<ApiResponseWrapper<TOut>> PerformRequestAsync<TOut>(HttpRequestMessage requestMessage, Guid requestId, bool allowRepeat, JsonSerializerSettings jsonSerializerSettings) where TOut : ServiceResponse
    {
      var resp = new ApiResponseWrapper<TOut>()
      {
        InputRequestMessage = requestMessage,
        AllowRepeat = allowRepeat,
        JsonSerializerSettings = jsonSerializerSettings
      };

      try
      {
        // Inside the try, so a missing connection becomes the NoConnectionException status and
        // nothing is sent.
        CheckInternetConnection();

        // Each request gets its own source, which the cancellation manager can trigger through
        // requestId while the send runs; it is disposed when the send ends.
        using (var cancellationTokenSource = new CancellationTokenSource())
        {
          await SendMessageAsync(cancellationTokenSource, resp, requestMessage, requestId, jsonSerializerSettings).ConfigureAwait(false);
        }
      }
      catch (OperationCanceledException)
      {
        // Only reached on a real cancellation, because SendMessageAsync turns an uncancelled
        // OperationCanceledException into a TimeoutException.
        resp.StatusCode = RequestStatusCode.OperationCancelled;
        resp.StatusErrorMessage = stringsService.Format("sdk.operationCancelledException");
      }
      catch (ObjectDisposedException)
      {
        resp.StatusCode = RequestStatusCode.ObjectDisposed;
      }
      catch (TimeoutException e)
      {
        resp.StatusCode = RequestStatusCode.TimeoutException;
        resp.StatusErrorMessage = stringsService.Format("sdk.timeoutException");
        await LogSentryAsync(e, requestMessage, ErrorLevel.Warning).ConfigureAwait(false);
      }
      catch (WebException e)
      {
        resp.StatusCode = RequestStatusCode.WebException;
        resp.StatusErrorMessage = stringsService.Format("sdk.webException");
        await LogSentryAsync(e, requestMessage, ErrorLevel.Warning).ConfigureAwait(false);
      }
      catch (JsonSerializationException e)
      {
        // Caught for the successful-body deserialization; failures on error bodies are swallowed
        // inside SendMessageAsync. No message is set here.
        resp.StatusCode = RequestStatusCode.JsonSerializationException;
        await LogSentryAsync(e, requestMessage, ErrorLevel.Error).ConfigureAwait(false);
      }
      catch (NoConnectionException)
      {
        resp.StatusCode = RequestStatusCode.NoConnectionException;
        resp.StatusErrorMessage = stringsService.Format("sdk.noInternetConnection");
      }
      catch (Exception e)
      {
        // The unknown error manager gets the wrapper first, then the exception is reported to
        // Sentry.
        await unknownErrorManager.HandleAsync<TOut>(e, resp).ConfigureAwait(false);
        await LogSentryAsync(e, requestMessage, ErrorLevel.Warning).ConfigureAwait(false);
      }
      finally
      {
        // Runs on every path, including when the id was Guid.Empty and never added.
        requestCancellationManager.DeleteRequest(requestId);
      }

      return resp;
    }

    private async Task SendMessageAsync<TOut>(
      CancellationTokenSource cancellationTokenSource, ApiResponseWrapper<TOut> resp,
      HttpRequestMessage requestMessage, Guid requestId, JsonSerializerSettings jsonSerializerSettings) where TOut : ServiceResponse
    {
      // Guid.Empty marks a request that cannot be cancelled, so its source is not registered.
      if (requestId != Guid.Empty)
      {
        requestCancellationManager.AddRequest(requestId, cancellationTokenSource);
      }

      // A random number from 0 to 9,999,999 that links the request and response breadcrumbs; it is
      // not guaranteed to be unique.
      var breadcrumbId = new Random().Next(10000000);
      requestMessage.Headers.Add("X-Api-Date-Format", "iso");
      // The application language is lowercased, e.g. "EN" becomes "en".
      requestMessage.Headers.Add("X-Api-Resource-Language-Context", localizationService.GetApplicationLanguage().ToLower());

      await LogBreadcrumbBeforeRequestAsync(requestMessage, breadcrumbId).ConfigureAwait(false);

      HttpResponseMessage respMsg = null;
      Stopwatch sw = new Stopwatch();
      sw.Start();
      try
      {
        // The token lets a cancellation through requestId abort the send.
        respMsg = await httpClient.SendAsync(requestMessage, cancellationTokenSource.Token).ConfigureAwait(false);
      }
      catch (OperationCanceledException) when (!cancellationTokenSource.IsCancellationRequested)
      {
        // Nobody cancelled this request, so the HttpClient's own timeout ran out.
        throw new TimeoutException();
      }
      finally
      {
        sw.Stop();
      }

      // Sending finished without throwing, so respMsg is set here.
      LogBreadcrumbAfterRequest(requestMessage, respMsg, breadcrumbId, sw.Elapsed);

      // Headers and HTTP status are stored for success and failure alike.
      resp.ResponseHeaders = respMsg.Headers;
      resp.HttpStatusCode = respMsg.StatusCode;

      if (respMsg.IsSuccessStatusCode)
      {
        string respMsgContentString =
          await respMsg.Content.ReadAsStringAsync().ConfigureAwait(false);

        // Caller settings are used when given, otherwise the defaults; a
        // JsonSerializationException here is handled by PerformRequestAsync.
        resp.ApiResponse =
          JsonConvert.DeserializeObject<TOut>(respMsgContentString, jsonSerializerSettings ?? defaultJsonSerializerSettings);

        // A 2xx body can still carry a failed Result. StatusCode is not changed for it, but it is
        // reported to Sentry as a BackendApiException with the result's code and message codename.
        if (resp.ApiResponse != null && resp.ApiResponse.Result != null
          && !resp.ApiResponse.Result.Success)
        {
          await LogSentryAsync(new BackendApiException(resp.ApiResponse.Result.Code, resp.ApiResponse.Result.MessageCodename), requestMessage, ErrorLevel.Warning).ConfigureAwait(false);
        }
      }
      else
      {
        // A non-2xx status gets a generic message from the HTTP code first, which the body may
        // override below.
        resp.StatusCode = RequestStatusCode.HttpException;
        resp.StatusErrorMessage =
          HttpErrorTranslator.GetErrorMsgForHttpCode(resp.HttpStatusCode, stringsService);

        try
        {
          string errContentString =
            await respMsg.Content.ReadAsStringAsync().ConfigureAwait(false);

          // Error bodies always use the default settings, even when the caller passed its own.
          resp.ApiResponse = JsonConvert.DeserializeObject<TOut>(errContentString, defaultJsonSerializerSettings);

          // The message is replaced only when the body carries a display message; otherwise the
          // generic HTTP text stays.
          if (!string.IsNullOrWhiteSpace(resp.ApiResponse?.Result?.DisplayMessage))
          {
            resp.StatusErrorMessage = resp.ApiResponse.Result.DisplayMessage;
          }
        }
        catch (Exception)
        {
          // we may get content that does not fit deserialization attempt, we do not care about that
        }
      }
    }

    private void CheckInternetConnection()
    {
      // Throws NoConnectionException, which PerformRequestAsync turns into a status.
      if (!connectionStateManager.IsConnectedToInternet)
        throw new NoConnectionException();
    }

    private async Task LogSentryAsync(Exception exception, HttpRequestMessage requestMessage, ErrorLevel errorLevel)
    {
      if (exception == null || requestMessage == null)
        return;

      try
      {
        var endQueryStringIndex = requestMessage.RequestUri.AbsoluteUri.IndexOf('?');
        exception.Data.Add("Request method", requestMessage.Method.Method);
        exception.Data.Add("Request URI", endQueryStringIndex < 0 || endQueryStringIndex >= requestMessage.RequestUri.AbsoluteUri.Length - 1 ? requestMessage.RequestUri.AbsoluteUri : requestMessage.RequestUri.AbsoluteUri.Substring(0, endQueryStringIndex));
        await exception.SendToSentryAsync(errorLevel).ConfigureAwait(false);
      }
      catch (Exception)
      {
        //Sending to sentry should not crash request
      }
    }

    private async Task LogBreadcrumbBeforeRequestAsync(HttpRequestMessage requestMessage, int breadcrumbId)
    {
      if (requestMessage == null)
        return;

      try
      {
        // The uuid ties this request breadcrumb to the response breadcrumb added after sending.
        var breadcrumb = new Breadcrumb("network.request", BreadcrumbType.Http)
        {
          Level = BreadcrumbLevel.Info,
          Message = "Network request - Request Message",
          Data = new System.Collections.Generic.Dictionary<string, string>()
          {
            {"uuid", breadcrumbId.ToString() },
            {"url", requestMessage.RequestUri.ToString() },
            {"method", requestMessage.Method.Method },
          }
        };

        // Only POST bodies are added; GET arguments are already in the URL.
        if (requestMessage.Content != null && requestMessage.Method == HttpMethod.Post)
        {
          // The POST body goes into the breadcrumb as it is; the reporter's LogScrubber masks the
          // password, token and card-number values in it before an event is sent.
          breadcrumb.Data.Add("content", await requestMessage.Content.ReadAsStringAsync());
        }

        sentryClient.AddTrail(breadcrumb);
      }
      catch (Exception)
      {
        //Sending to sentry should not crash request
      }
    }

    private void LogBreadcrumbAfterRequest(HttpRequestMessage requestMessage, HttpResponseMessage responseMessage, int breadcrumbId, TimeSpan duration)
    {
      if (requestMessage == null || responseMessage == null)
        return;

      try
      {
        // Duration is the TimeSpan text, e.g. 00:00:01.2500000 for 1.25 seconds.
        var breadcrumb = new Breadcrumb("network.response", BreadcrumbType.Http)
        {
          Level = BreadcrumbLevel.Info,
          Message = "Network request - Response Message",
          Data = new System.Collections.Generic.Dictionary<string, string>()
          {
            {"uuid", breadcrumbId.ToString() },
            {"url", requestMessage.RequestUri.ToString() },
            {"method", requestMessage.Method.Method },
            {"status_code", responseMessage.StatusCode.ToString() },
            {"reason", responseMessage.ReasonPhrase },
            {"duration", duration.ToString() }
          }
        };

        sentryClient.AddTrail(breadcrumb);
      }
      catch (Exception)
      {
        //Sending to sentry should not crash request
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      // The flag makes repeated Dispose calls do nothing.
      if (!disposed)
      {
        if (disposing)
        {
          Clean();
        }

        disposed = true;
      }
    }

    protected virtual void Clean()
    {
      // The handler is null when none was resolved in the constructor.
      httpClientHandler?.Dispose();
      httpClient.Dispose();
    }
  }
}
