/*
 * Start hooks OnRequest and OnResponse to the channel's reader. ExecuteSynchroneousRequest then
 * blocks its caller until OnResponse completes the entry stored under the request's Id, or until a
 * null response reports a lost connection. Incoming requests run the handler given at construction
 * and send back its result or its exception under the same Id. _pendingRequests is shared between
 * caller threads and the reader thread, and every access to it is under its own lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Cynorix.ClrExtension.Common.Messages;

namespace Cynorix.ClrExtension.Common.Transporters
{
    /// <summary>
    /// Matches the responses on a channel to the waiting requests and handles the partner's requests on
    /// thread pool threads, so a handler may call the partner back before it answers.
    /// </summary>
    internal class TransporterConnection
    {
        private readonly ITransportChannel _channel;
        private readonly Func<TransporterRequest, TransporterResponse> _requestHandler;
        private readonly Dictionary<Guid, TaskCompletionSource<TransporterResponse>> _pendingRequests =
            new Dictionary<Guid, TaskCompletionSource<TransporterResponse>>();

        public TransporterConnection(ITransportChannel channel, Func<TransporterRequest, TransporterResponse> requestHandler)
        {
            _channel = channel;
            _requestHandler = requestHandler;
        }

        public void Start()
        {
            _channel.StartListening(OnRequest, OnResponse);
        }

        public TResponse ExecuteSynchroneousRequest<TRequest, TResponse>(TRequest request)
            where TRequest : TransporterRequest
            where TResponse : TransporterResponse
        {
            var completion = new TaskCompletionSource<TransporterResponse>();
            // Registered before sending, so a response that arrives at once already finds its
            // entry; an Id that is already pending makes Add throw before anything is sent.
            lock (_pendingRequests)
            {
                _pendingRequests.Add(request.Id, completion);
            }

            _channel.SendMessage(request);
            // Blocks this thread until OnResponse sets a result; called on the channel's reader
            // thread, it would wait forever, since that thread delivers the responses.
            TransporterResponse response = completion.Task.Result;
            if (response == null)
            {
                throw new IOException("The connection to the communication partner has been lost.");
            }

            if (response.Exception != null)
            {
                throw response.Exception;
            }

            return (TResponse)response;
        }

        private void OnRequest(TransporterRequest request)
        {
            // Keeping requests off the reader thread also means several requests may run at once
            // and their responses may go out in any order.
            ThreadPool.QueueUserWorkItem(state => HandleRequest(request));
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void HandleRequest(TransporterRequest request)
        {
            TransporterResponse response;
            try
            {
                response = _requestHandler(request);
            }
            catch (Exception exception)
            {
                // A failing handler still answers, so the partner's waiting call throws instead of
                // waiting forever.
                response = new ExceptionResponse { Exception = exception };
            }

            // The response carries the request's Id, which is how the partner's OnResponse finds
            // its waiter.
            response.Id = request.Id;
            // Send failures are dropped: the partner is gone, and the reader reports the lost
            // connection on its own.
            try
            {
                _channel.SendMessage(response);
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void OnResponse(TransporterResponse response)
        {
            lock (_pendingRequests)
            {
                // Null comes from the channel when the connection ends: every waiter gets null,
                // which ExecuteSynchroneousRequest turns into an IOException.
                if (response == null)
                {
                    foreach (TaskCompletionSource<TransporterResponse> completion in _pendingRequests.Values)
                    {
                        completion.SetResult(null);
                    }

                    _pendingRequests.Clear();
                }
                else
                {
                    _pendingRequests[response.Id].SetResult(response);
                    _pendingRequests.Remove(response.Id);
                }
            }
        }
    }
}
