using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Testing;
using EvdaFen.Konnect.Testing.Locks;
using Newtonsoft.Json;
using Xunit;
using Task = System.Threading.Tasks.Task;

namespace EvdaFen.Tests.Libraries
{
    /// <summary>
    /// The lock manager reaching a simulated lock through HttpBleAdapter and a local HTTP
    /// bridge: GET /scan (adverts as JSON), GET /connect?address=, POST /write?address= (base64
    /// bytes in, the lock's notifications as a JSON array of base64 out).
    /// </summary>
    public class HttpBleAdapterTests
    {
        private const string Key = "05508227a7af2d80864a1c717ac179e5";

        [Fact]
        public async Task LockBehindTheBridge_IsFoundAndOpened()
        {
            var simulated = new LockBuilder(new TestLogger(), new TestBleAdapter(new TestLogger(), BleState.On, null, Platform.Android), 0x41)
                .AsLockType(LockType.Eleven).WithKey(Key).WithCloseAfter(0).Build();
            using (var bridge = new Bridge(simulated))
            {
                var lockManager = new LockManagerEventWrapper(new TestLogger(), new LibraryDevice(), new HttpBleAdapter(new TestLogger(), bridge.Url));

                var found = await lockManager.ScanForLock(0x41, 5);
                var opened = await lockManager.ExecuteLockOperationAsync(new LockOpenRequest(0x41, 0, 42, Key) { LockClosureDetectionMethod = LockClosureDetectionMethod.None }, 20);

                Assert.Equal(LockType.Eleven, found.LockType);
                Assert.True(opened.Open, opened.ErrorMessage);
                Assert.True(simulated.IsLockOpen);
            }
        }

        /// <summary>
        /// The bridge in front of one simulated lock, on a free port of 127.0.0.1.
        /// </summary>
        private class Bridge : IBleDeviceStateChangedCallback, IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly TestAppLock device;
            private readonly List<byte[]> notifications = new List<byte[]>();

            public Bridge(TestAppLock device)
            {
                this.device = device;
                // HttpListener needs an explicit port in its prefix, so a TcpListener bound to
                // port 0 picks a free one. It is stopped straight away so HttpListener can take
                // that port.
                var socket = new TcpListener(IPAddress.Loopback, 0);
                socket.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/";
                socket.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                // Serve runs in the background until Dispose closes the listener.
                Task.Run(Serve);
            }

            public string Url { get; }

            private async Task Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        // Once listener.Close runs, GetContextAsync throws; returning here ends
                        // the loop.
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    // /connect and /write only act for the simulated lock's own address. Any other
                    // address leaves answer null, which becomes a 404.
                    var known = context.Request.QueryString["address"] == device.DeviceInfo.Address;
                    object answer = null;
                    switch (context.Request.Url.AbsolutePath)
                    {
                        case "/scan":
                            answer = new[] { device.DeviceInfo };
                            break;
                        case "/connect" when known:
                            device.Connect(this, 5000, 0);
                            // Waits up to 2 s for the connection; if it never comes, the answer
                            // stays null and the caller gets a 404.
                            answer = SpinWait.SpinUntil(device.IsConnected, 2000) ? "connected" : null;
                            break;
                        case "/write" when known:
                            var data = Convert.FromBase64String(new StreamReader(context.Request.InputStream).ReadToEnd());
                            // Only notifications raised while Write runs end up in this answer.
                            // Clearing first drops the previous write's replies, and the lock
                            // keeps overlapping requests from mixing lists.
                            lock (notifications)
                            {
                                notifications.Clear();
                                device.Write(data, "service", "characteristic");
                                answer = notifications.Select(Convert.ToBase64String).ToArray();
                            }
                            break;
                    }

                    // A 404 still carries a body: the JSON text "null".
                    context.Response.StatusCode = answer == null ? 404 : 200;
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                    {
                        writer.Write(JsonConvert.SerializeObject(answer));
                    }
                }
            }

            public void OnDeviceStateChanged(string address, BleDeviceState oldState, BleDeviceState state, string errorCode = null)
            {
            }

            public void OnNotificationEnabled(string serviceUuid, string characteristicUuid)
            {
            }

            public bool OnNotification(string serviceUuid, string characteristicUuid, byte[] value)
            {
                // Called from inside device.Write, while the /write handler holds the
                // notifications lock.
                notifications.Add(value);
                return true;
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
