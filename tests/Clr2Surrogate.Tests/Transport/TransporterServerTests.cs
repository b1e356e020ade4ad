/*
 * Checks a TransporterServer and a TransporterConnection talking over a named pipe whose server id
 * is new for each test. The constructor starts TestServer, connects the client channel and starts
 * the connection with a handler that answers server-initiated requests by prefixing "client:".
 * TestServer chooses its behaviour from the request's Text, so each test picks a path: echo,
 * throw, call back to the client, or stop the server. Call runs each request on the thread pool
 * under a five-second limit.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Cynorix.ClrExtension.Common.Messages;
using Cynorix.ClrExtension.Common.Transporters;
using Cynorix.ClrExtension.Common.Transporters.EnvelopeFormatters;
using Xunit;

namespace Cynorix.ClrExtension.Tests.Transport
{
    public class TransporterServerTests : IDisposable
    {
        private readonly TestServer _server = new TestServer();
        private readonly ITransportClientChannel _channel = new NamedPipeChannelProvider().CreateClientChannel();
        private readonly TransporterConnection _client;

        public TransporterServerTests()
        {
            string serverId = Guid.NewGuid().ToString();
            _server.StartServer(serverId);
            _channel.Connect(serverId);
            _client = new TransporterConnection(_channel, request => new TestResponse { Text = "client:" + ((TestRequest)request).Text });
            _client.Start();
        }

        public void Dispose()
        {
            _channel.Dispose();
            _server.Dispose();
        }

        /// <summary>
        /// The second size is three times PackageSize, so that request must be split over several
        /// packages and reassembled; seed 1 gives the same data on every run.
        /// </summary>
        [Theory]
        [InlineData(10)]
        [InlineData(3 * EnvelopeFormatter.PackageSize)]
        public void Request_IsAnsweredWithItsIdAndWholeData(int size)
        {
            var request = new TestRequest { Data = new byte[size] };
            new Random(1).NextBytes(request.Data);

            TestResponse response = Call(request);

            // The server's handler never sets Id, yet the response must carry the request's.
            Assert.Equal(request.Id, response.Id);
            Assert.Equal(request.Data, response.Data);
        }

        [Fact]
        public void HandlerException_IsThrownToCaller()
        {
            // The handler's exception type and message must reach the caller unchanged.
            Assert.Equal("fail", Assert.Throws<InvalidOperationException>(() => Call(new TestRequest { Text = "throw" })).Message);
        }

        [Fact]
        public void Handler_GetsClientAnswerBeforeItAnswers()
        {
            // While answering, the server sends its own request "inner" to the client, which
            // answers "client:inner"; the server prefixes "server:", giving "server:client:inner".
            Assert.Equal("server:client:inner", Call(new TestRequest { Text = "callback" }).Text);
        }

        [Fact]
        public void LostConnection_EndsWaitingRequest()
        {
            // The server stops while the request is unanswered; the waiting call must end with an
            // IOException rather than running out the five seconds.
            Assert.Throws<IOException>(() => Call(new TestRequest { Text = "stop" }));
        }

        [Fact]
        public void ClientDisconnect_RaisesClientDisconnected()
        {
            var disconnected = new ManualResetEvent(false);
            _server.ClientDisconnected += () => disconnected.Set();

            _channel.Disconnect();

            Assert.True(disconnected.WaitOne(5000));
        }

        [Fact]
        public void PackageLengthBeyondPackageSize_EndsTheStream()
        {
            // Bytes 4 to 7 hold a length of PackageSize + 1, one over the limit, and the buffer
            // holds that many bytes after the 8-byte header, so the data is complete and the
            // length alone decides; ReceivePackage must return false.
            var package = new byte[8 + EnvelopeFormatter.PackageSize + 1];
            BitConverter.GetBytes(EnvelopeFormatter.PackageSize + 1).CopyTo(package, 4);
            var formatter = new EnvelopeFormatter((buffer, offset, count) => { }, envelope => { });

            Assert.False(formatter.ReceivePackage(new MemoryStream(package)));
        }

        private TestResponse Call(TestRequest request)
        {
            Task<TestResponse> call = Task.Run(() => _client.ExecuteSynchroneousRequest<TestRequest, TestResponse>(request));
            // WaitAny returns 0 if the call finished within five seconds and -1 otherwise, so a
            // hang fails the test instead of blocking it; GetResult then rethrows the call's own
            // exception rather than an AggregateException.
            Assert.Equal(0, Task.WaitAny(new Task[] { call }, 5000));
            return call.GetAwaiter().GetResult();
        }

        [Serializable]
        private class TestRequest : TransporterRequest
        {
            public string Text { get; set; }

            public byte[] Data { get; set; }
        }

        [Serializable]
        private class TestResponse : TransporterResponse
        {
            public string Text { get; set; }

            public byte[] Data { get; set; }
        }

        private class TestServer : TransporterServer<object>
        {
            public TestServer()
                : base(null)
            {
            }

            protected override TransporterResponse HandleRequest(TransporterRequest request)
            {
                var testRequest = (TestRequest)request;
                switch (testRequest.Text)
                {
                    case "throw":
                        throw new InvalidOperationException("fail");
                    case "callback":
                        return new TestResponse { Text = "server:" + ExecuteSynchroneousRequest<TestRequest, TestResponse>(new TestRequest { Text = "inner" }).Text };
                    case "stop":
                        // Falls through to the echo response after stopping.
                        StopServer();
                        break;
                }

                return new TestResponse { Data = testRequest.Data };
            }
        }
    }
}
