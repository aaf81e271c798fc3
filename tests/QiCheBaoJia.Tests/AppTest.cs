using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using CarApi;
using PhoneHost;
using Xunit;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// Base of the job tests: one content server for the run on a free loopback port (reached through the
    /// process-wide proxy, as the app reaches it), and the app started on the phone stand-in.
    /// </summary>
    public abstract class AppTest
    {
        private static readonly object Gate = new object();
        private static bool _started;

        protected AppTest()
        {
            lock (Gate)
            {
                if (_started) return;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                CarApiServer.Start(port);
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
                _started = true;
            }
        }

        /// <summary>Starts the app; a first start (clearStore) begins with an empty isolated store.</summary>
        protected static Phone StartApp(bool clearStore = true)
        {
            if (clearStore)
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication()) store.Remove();
                CarApiServer.Clear();
            }
            return Phone.Start();
        }

        /// <summary>Waits as the user would, a few times at most on a busy machine, until the replies have arrived.</summary>
        protected static void WaitFor(Phone phone, Func<bool> done)
        {
            for (int i = 0; i < 10 && !done(); i++) phone.Do("wait");
        }

        /// <summary>Opens a page, then goes back and opens another before the first page's replies arrive, as a quick user does.</summary>
        protected static void OpenThenAnotherBeforeReplies(Phone phone, string first, string second)
        {
            phone.Frame.Navigate(new Uri(first, UriKind.Relative));
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                phone.Frame.PressBack();
                phone.Frame.Navigate(new Uri(second, UriKind.Relative));
            });
            phone.Do("wait");
        }

        /// <summary>Fills the open enquiry form, submits it and returns the one order CarApi received.</summary>
        protected static Dictionary<string, string> SubmitEnquiry(Phone phone)
        {
            phone.Do("type txtName 李女士");
            phone.Do("type txtMobile 13912345678");
            phone.Do("tap btnSubmit");
            phone.Do("wait");
            return Assert.Single(CarApiServer.Orders);
        }
    }
}
