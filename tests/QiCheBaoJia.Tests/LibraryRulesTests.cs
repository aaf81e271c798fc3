/*
 * Checks the library behaviour the app's jobs depend on: how feed URLs are built and signed, how a
 * request goes through HttpClient's default proxy and has its flagged replies decrypted, and how
 * favourites, car numbers, settings and cached files persist in isolated storage. The tests share
 * the isolated store and the process-wide HttpClient.DefaultProxy, so the "Isolated" collection
 * runs them one at a time. Request tests install a TestServer as that proxy, which answers each
 * target from a lookup function, and await the WebHelper callbacks through Run. Encrypt builds
 * replies in the form the library's decryption reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TorneFen.Phone;
using TorneFen.Phone.Data;
using TorneFen.Phone.Feed;
using TorneFen.Phone.Model;
using TorneFen.Phone.Security;
using Xunit;
using City = TorneFen.Phone.Model.City;
using News = TorneFen.Phone.Feed.News;

namespace QiCheBaoJia.Tests
{
    /// <summary>
    /// Tests that share the isolated store or the process-wide proxy run alone.
    /// </summary>
    [CollectionDefinition("Isolated", DisableParallelization = true)]
    public class IsolatedCollection { }

    /// <summary>
    /// Rules of the library that the jobs rest on: URL building and signing, the request and its
    /// reply decryption, local storage.
    /// </summary>
    [Collection("Isolated")]
    public class LibraryRulesTests
    {
        /// <summary>
        /// Runs once, before any test in the class: it wipes the whole application store, then
        /// re-creates the cache directory and the database, so no test sees files left by an
        /// earlier run.
        /// </summary>
        static LibraryRulesTests()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                store.Remove();
            }
            // The directory is created before InitialDB, because the store removed just above no
            // longer has it.
            AppData.CreateDirectory(AppData.DataCacheDirectory);
            DataStore.InitialDB();
        }

        private const string Api = "http://api.autoapp.example/webapi/";

        [Fact]
        public void FeedUrlsUseLowercaseKeysEncodedValuesAndQueryIdFirst()
        {
            // queryid is written before the other keys, and keys are lowercase whatever their
            // name.
            Assert.Equal(Api + "list.ashx?queryid=34&masterid=5", Car.SerialList(5).BaseUrl);
            Assert.Equal(Api + "list.ashx?queryid=17", Car.MasterList().BaseUrl);
            // Values are form-encoded: the space becomes "+" and "&" becomes "%26", so a value
            // cannot split the query.
            Assert.Equal(Api + "piece.ashx?name=hot+brand%26more", Config.GetPieceUrl("hot brand&more").BaseUrl);
            Assert.Equal(Api + "reviewtopic.ashx?serialid=9&op=get&pageindex=1&pagesize=25&level=2", Car.ReviewList(9, 2).BaseUrl);
            // The key is lowercased and the non-ASCII value is written as the percent escapes of
            // its UTF-8 bytes.
            Assert.Equal("carname=%E5%A5%A5%E8%BF%AA", "CarName".Set("奥迪"));
            // A null value still writes the key, with an empty value.
            Assert.Equal("newsid=", Fields.NewsID.EQ<string>(null));
            // With no parameters the URL keeps no trailing "?".
            Assert.Equal("ids.ashx", Config.JoinUrlQuery("ids.ashx"));
        }

        [Fact]
        public void PagingArgumentsAreOmittedAtTheirDefaults()
        {
            // Page index 1 and page size 0 count as defaults and are dropped; any other values are
            // written in index-then-size order.
            Assert.Equal(Api + "remind.ashx?proid=3", News.NewCarNewsList(3, 1, 0).BaseUrl);
            Assert.Equal(Api + "remind.ashx?proid=3&pageindex=2&pagesize=20", News.NewCarNewsList(3, 2, 20).BaseUrl);
            // ordertype and skip are written even at their defaults. Only serialid and the paging
            // keys are left out.
            Assert.EndsWith("dealerpromotionrank.ashx?op=list&authcode=YOUR_PROMOTION_AUTH_CODE&sourceid=28&cityid=201&ordertype=1&skip=1",
                Dealer.PromotionList(201).BaseUrl);
            Assert.EndsWith("&cityid=201&ordertype=1&skip=1&serialid=7&pageindex=2&pagesize=10", Dealer.PromotionList(201, 7, 1, 1, 2, 10).BaseUrl);
            // This feed writes pageindex=1 and pagesize=100 and does not drop them, unlike
            // remind.ashx; the third argument becomes skip.
            Assert.Equal(Api + "dealerinfolist.ashx?carid=2&cityid=1&skip=5&pageindex=1&pagesize=100", Dealer.PriceList(1, 2, 5).BaseUrl);
        }

        [Fact]
        public void SignedUrlsAppendTheSignOfTheirQuery()
        {
            var signed = Dealer.PriceList(1, 2);
            // This is the BaseUrl's part from "?" onward, with skip at its default of 1.
            var query = "?carid=2&cityid=1&skip=1&pageindex=1&pagesize=100";
            Assert.True(signed.HasSign);
            // The sign is the MD5 of that query plus the sign key, appended as "&sign=".
            Assert.Equal(signed.BaseUrl + "&sign=" + AsymmetricCrypto.GetMd5Content(query + "YOUR_SIGN_KEY"), signed.GetRequestUrl());
            // Calling it twice gives the same URL, so the sign is not appended again.
            Assert.Equal(signed.GetRequestUrl(), signed.GetRequestUrl());
            var plain = Dealer.CarPrice(3);
            Assert.False(plain.HasSign);
            Assert.Equal(plain.BaseUrl, plain.GetRequestUrl());
        }

        [Fact]
        public async Task RequestGoesThroughTheProxyAndDecryptsFlaggedReplies()
        {
            // The proxy sees absolute URLs as targets, so the keys are full URLs; the master list
            // reply is the only encrypted one.
            var replies = new Dictionary<string, string>
            {
                { Dealer.CarPrice(3).BaseUrl, "[{\"price\":1}]" },
                { Car.MasterList().BaseUrl, Encrypt("[{\"name\":\"奥迪\"}]") },
                { "http://m.autosite.example/p.jpg", "JPEG" }
            };
            var targets = new List<string>();
            using (new TestServer(target =>
            {
                lock (targets) targets.Add(target);
                // Any target not listed, such as the signed price list URL, gets an empty JSON
                // array.
                return replies.ContainsKey(target) ? replies[target] : "[]";
            }))
            {
                Assert.Equal("[{\"price\":1}]", await Run(new WebHelper(Dealer.CarPrice(3))));
                Assert.Equal("[{\"name\":\"奥迪\"}]", await Run(new WebHelper(Car.MasterList())));
                // Only the URL matters here; it is checked against the recorded targets after the
                // server is gone.
                await Run(new WebHelper(Dealer.PriceList(1, 2)));

                var image = new TaskCompletionSource<string>();
                // A stream callback takes the raw body instead of the content callback; a stream
                // reply passes no decryption.
                new WebHelper("http://m.autosite.example/p.jpg") { ResponseStreamCallback = s => image.SetResult(new StreamReader(s).ReadToEnd()) }.BeginRequest();
                Assert.Equal("JPEG", await image.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            }
            // The URL that reached the proxy carried the sign.
            Assert.Contains(Dealer.PriceList(1, 2).GetRequestUrl(), targets);
        }

        [Fact]
        public async Task FailuresReachTheFailedCallbackWithAPrompt()
        {
            // A flagged reply that does not verify fails.
            using (new TestServer(target => "not encrypted"))
            {
                // Plain text for a feed whose replies are flagged as encrypted fails to verify and
                // comes back as a WebError that names the base URL.
                var error = Assert.IsType<WebError>(await Run(new WebHelper(Car.MasterList())));
                Assert.Equal(Car.MasterList().BaseUrl, error.Url);
                Assert.False(string.IsNullOrEmpty(error.PromptMessage));
            }
            // An empty address fails without throwing.
            Assert.False(string.IsNullOrEmpty(Assert.IsType<WebError>(await Run(new WebHelper(WebUrl.Empty))).PromptMessage));
            // Nothing listening.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            // A port is taken from the OS and released again, so a connection to it should be
            // refused and the request must end in the failed callback.
            closed.Start();
            var port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            var saved = HttpClient.DefaultProxy;
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
            try
            {
                Assert.IsType<WebError>(await Run(new WebHelper(Dealer.CarPrice(3))));
            }
            finally
            {
                // The proxy is restored even when the assert throws, so later tests don't inherit
                // a dead proxy.
                HttpClient.DefaultProxy = saved;
            }
        }

        [Fact]
        public void FavoritesSaveUpdateInPlaceAndListNewestFirst()
        {
            Assert.True(FavoriteData.Save(new CarSerial() { SerialID = 1, AliasName = "A" }));
            // The pause gives each save a distinct time, which is what the newest-first order
            // rests on.
            Thread.Sleep(20);
            Assert.True(FavoriteData.Save(new CarSerial() { SerialID = 2, AliasName = "B" }));
            Assert.Equal(new[] { 2, 1 }, FavoriteData.GetCarSerial().Select(s => s.SerialID));
            Thread.Sleep(20);
            // Saving series 1 again updates its entry and moves it to the front instead of adding
            // a second one.
            Assert.True(FavoriteData.Save(new CarSerial() { SerialID = 1, AliasName = "A2" }));
            var list = FavoriteData.GetCarSerial();
            Assert.Equal(new[] { 1, 2 }, list.Select(s => s.SerialID));
            Assert.Equal("A2", list[0].AliasName);
            Assert.True(FavoriteData.Has(new CarSerial() { SerialID = 2 }));
            Assert.True(FavoriteData.Remove(new CarSerial() { SerialID = 2 }));
            Assert.False(FavoriteData.Has(new CarSerial() { SerialID = 2 }));
            // Dealers are kept apart from series: the removal of series 2 leaves the dealer list
            // with only this entry.
            Assert.True(FavoriteData.Save(new DealerDetail() { DealerID = 8 }));
            Assert.True(FavoriteData.Has(new DealerDetail() { DealerID = 8 }));
            Assert.Single(FavoriteData.GetDealer());
        }

        [Fact]
        public void CarNumbersSaveUpdateInPlaceAndRemoveByLotteryId()
        {
            Assert.True(CarNumberUserData.Save(new CarNumberUser() { LotteryID = "L1", CityID = 201, Name = "甲" }));
            Assert.True(CarNumberUserData.Save(new CarNumberUser() { LotteryID = "L2", CityID = 201, Name = "乙" }));
            Assert.True(CarNumberUserData.Save(new CarNumberUser() { LotteryID = "L3", CityID = 301, Name = "丙" }));
            // L1 is saved again with a new name; the lookup below shows one L1 holding "丁".
            Assert.True(CarNumberUserData.Save(new CarNumberUser() { LotteryID = "L1", CityID = 201, Name = "丁" }));
            var list = CarNumberUserData.GetCarNumberUser(201);
            // The list is filtered by city 201, so L3 is absent; its order is not asserted, hence
            // the sort.
            Assert.Equal(new[] { "L1", "L2" }, list.Select(u => u.LotteryID).OrderBy(id => id));
            Assert.Equal("丁", list.Single(u => u.LotteryID == "L1").Name);
            Assert.True(CarNumberUserData.Remove(new CarNumberUser() { LotteryID = "L1" }));
            Assert.Equal("L2", CarNumberUserData.GetCarNumberUser(201).Single().LotteryID);
        }

        [Fact]
        public void AppDataKeepsSettingsAndCachedLists()
        {
            AppData.Add("RulesKey", 5);
            // A second Add under the same key replaces the value.
            AppData.Add("RulesKey", 6);
            int value;
            Assert.True(AppData.TryGet("RulesKey", out value));
            Assert.Equal(6, value);
            Assert.False(AppData.TryGet("RulesMissingKey", out value));

            AppData.AddList("rules-list", new List<City>() { new City() { CityID = 201, CityName = "北京" } });
            Assert.Equal("北京", AppData.GetList<City>("rules-list").Single().CityName);
            // An empty list reads back as null, the same result as a key that was never stored.
            AppData.AddList("rules-empty", new List<City>());
            Assert.Null(AppData.GetList<City>("rules-empty"));
            Assert.Null(AppData.GetFile<City>("rules-missing"));
            Assert.NotNull(AppConfig.DefaultCarSerial); // none saved yet
        }

        [Fact]
        public void SavesWorkAfterTheStoreIsCleared()
        {
            AppData.AddFile("rules-before", new City() { CityID = 1 });
            // After the clear, AddFile must still work on the emptied store.
            AppData.ClearLocalFile();
            AppData.AddFile("rules-after", new City() { CityID = 2 });
            Assert.Equal(2, AppData.GetFile<City>("rules-after").CityID);
            // The database is set up again, as the static constructor does, for the tests that
            // follow the clear.
            DataStore.InitialDB();
        }

        [Fact]
        public void AsIntKeepsTheDefaultForText()
        {
            // Text that isn't a number gives the default; surrounding spaces still parse.
            Assert.Equal(7, "abc".AsInt(7));
            Assert.Equal(12, " 12 ".AsInt(7));
        }

        /// <summary>
        /// The reply encryption that AsymmetricCrypto.Decrypt reads: MD5 of the text, then the
        /// text's bytes plus the key bytes (mod 255), base64.
        /// </summary>
        private static string Encrypt(string plain)
        {
            var key = Encoding.UTF8.GetBytes("YOUR_PRIVATE_KEY");
            var bytes = Encoding.UTF8.GetBytes(plain);
            for (int i = 0; i < bytes.Length; i++)
            {
                // Each byte gets the key byte at the same position, with the key repeating. For
                // example 200 + 100 = 300, which wraps to 45.
                int c = bytes[i] + key[i % key.Length];
                bytes[i] = (byte)(c > 255 ? c - 255 : c);
            }
            // The MD5 of the plain text goes in front of the base64 body, so the decryption can
            // check what it recovers.
            return AsymmetricCrypto.GetMd5Content(plain) + Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Runs the request; the content on success, the WebError on failure.
        /// </summary>
        private static Task<object> Run(WebHelper request)
        {
            var done = new TaskCompletionSource<object>();
            // Only one of the two callbacks is expected to fire; TrySetResult keeps a second call
            // from throwing.
            request.ResponseContentCallback = content => done.TrySetResult(content);
            request.RequestFailedCallback = error => done.TrySetResult(error);
            request.BeginRequest();
            // If neither callback fires within ten seconds, the task fails with a TimeoutException
            // instead of hanging the test.
            return done.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// A loopback HTTP proxy that answers every request target itself; it is the process's
        /// default proxy while it lives.
        /// </summary>
        private sealed class TestServer : IDisposable
        {
            private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// The proxy is read when the field is initialised, before the constructor replaces it,
            /// so Dispose can put back the earlier proxy.
            /// </summary>
            private readonly IWebProxy _saved = HttpClient.DefaultProxy;

            public TestServer(Func<string, string> reply)
            {
                _listener.Start();
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port);
                Task.Run(async () =>
                {
                    while (true)
                    {
                        TcpClient client;
                        // Stopping the listener in Dispose makes the pending accept throw, which
                        // ends the loop.
                        try { client = await _listener.AcceptTcpClientAsync(); }
                        catch (Exception) { return; }
                        using (client)
                        using (var stream = client.GetStream())
                        {
                            var reader = new StreamReader(stream, Encoding.ASCII);
                            // The second token of the request line is the target; through a proxy
                            // it is the full URL.
                            var target = reader.ReadLine().Split(' ')[1];
                            // The headers are read up to the blank line and ignored.
                            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                            var body = Encoding.UTF8.GetBytes(reply(target));
                            // Content-Length and Connection: close let the client read exactly one
                            // reply per connection.
                            var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                            stream.Write(head, 0, head.Length);
                            stream.Write(body, 0, body.Length);
                        }
                    }
                });
            }

            public void Dispose()
            {
                // The proxy is restored before the listener stops, so no new request is sent to
                // the closing port.
                HttpClient.DefaultProxy = _saved;
                _listener.Stop();
            }
        }
    }
}
