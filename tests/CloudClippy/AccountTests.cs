/*
 * Runs Account's upload, listing, download, delete, notification and login calls against a server
 * started once for the fixture on a free loopback port. The connection setting is pointed at that
 * server before the tests run. Most tests take a fresh account from NewAccount, which requests a
 * long id and connects. They read TextElements or FileElements only after a GetTextElements or
 * GetFileElements call. NewFile and the download test record every path they write in files, and
 * those paths are deleted when the server stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CloudClippy.Model;
using CloudClippy.Properties;
using CloudClippy.Utils;
using NUnit.Framework;
using Server = CloudClippyServer.CloudClippyServer;

namespace Tests
{
    /// <summary>
    /// The account jobs, through Account as TrayMenuModel uses it, against the service's stand-in on this machine.
    /// </summary>
    [TestFixture]
    public class AccountTests
    {
        /// <summary>
        /// Shared by all tests. AutomaticDeleteIsNotifiedOnce changes its DownloadLimit and must
        /// put it back.
        /// </summary>
        private Server server;
        private readonly List<string> files = new List<string>();

        [OneTimeSetUp]
        public void StartServer()
        {
            // Binding port 0 lets the system pick a free port. The listener is stopped before the
            // server starts so the server can bind that port itself.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            server = new Server(((IPEndPoint)port.LocalEndpoint).Port);
            port.Stop();
            server.Start();
            Settings.Default.ConnectionUrl = server.ConnectionUrl;
        }

        [OneTimeTearDown]
        public void StopServer()
        {
            server.Dispose();
            // Only the recorded files are deleted; the folders NewFile created are left in place.
            files.ForEach(File.Delete);
        }

        [Test]
        public void NewAnonymousAccountConnects()
        {
            var creator = new Account();
            // The second Account is given only the creator's long id, so this shows that the id
            // alone connects an anonymous account.
            Assert.That(creator.RequestNewLongId(), Is.True);

            var account = new Account();
            account.SetAccount(creator.CloudClippyID);

            Assert.That(account.Connect(false), Is.True);
            Assert.That(account.AccountInfo.SavedElements, Is.EqualTo(0));
        }

        [Test]
        public void PostedTextIsListedDecoded()
        {
            var account = NewAccount();
            account.PostText("Grüße\nvom Clipboard");

            account.GetTextElements();

            Assert.That(account.TextElements, Has.Count.EqualTo(1));
            Assert.That(account.TextElements[0].Content, Is.EqualTo("Grüße\nvom Clipboard"));
            // 19 counts characters: "Grüße" is 5, the newline 1, "vom" 3, the space 1 and
            // "Clipboard" 9. In UTF-8 bytes it would be 21, because ü and ß take two bytes each.
            Assert.That(account.TextElements[0].Length, Is.EqualTo(19));
        }

        [Test]
        public void PostedFileIsListed()
        {
            var account = NewAccount();
            account.PostFile(NewFile("report.txt", 1000));

            account.GetFileElements();

            Assert.That(account.FileElements, Has.Count.EqualTo(1));
            Assert.That(account.FileElements[0].Filename, Is.EqualTo("report.txt"));
            Assert.That(account.FileElements[0].Size, Is.EqualTo(1000));
        }

        /// <summary>
        /// An upload aborted while it runs ends as cancelled, which the tray menu passes over silently, and
        /// stores nothing.
        /// </summary>
        [Test]
        public void AbortedUploadIsCancelled()
        {
            var account = NewAccount();
            // The handler aborts on the first transfer status report, so the upload is stopped
            // while it runs rather than before it starts.
            account.transferDataStatusChanged += delegate { account.AbortUpload(); };

            Assert.Throws<OperationCanceledException>(() => account.PostFile(NewFile("big.bin", 1000000)));
            account.GetFileElements();
            Assert.That(account.FileElements, Is.Empty);
        }

        [Test]
        public void TextIsDownloaded()
        {
            var account = NewAccount();
            account.PostText("to the other PC");
            account.GetTextElements();

            Assert.That(account.DownloadText(account.TextElements[0].Id), Is.EqualTo("to the other PC"));
        }

        [Test]
        public void FileIsDownloadedWithTheSameBytes()
        {
            var account = NewAccount();
            // 70000 random bytes are compared byte for byte with the download, so any change in
            // transfer encoding shows up.
            var file = NewFile("picture.png", 70000);
            account.PostFile(file);
            account.GetFileElements();

            var downloaded = account.DownloadFile(account.FileElements[0].Id);
            // The downloaded path is recorded so teardown deletes it too.
            files.Add(downloaded);

            Assert.That(Path.GetFileName(downloaded), Is.EqualTo("picture.png"));
            Assert.That(File.ReadAllBytes(downloaded), Is.EqualTo(File.ReadAllBytes(file.FullName)));
        }

        /// <summary>
        /// The link that is opened in the browser or copied shows the element.
        /// </summary>
        [Test]
        public void ElementLinkShowsTheElement()
        {
            var account = NewAccount();
            account.PostText("seen in the browser");
            account.GetTextElements();

            // A plain WebClient without any login fetches the Url, so the link works on its own,
            // as it must when opened in a browser.
            using (var browser = new WebClient())
            {
                Assert.That(browser.DownloadString(account.TextElements[0].Url), Does.Contain("seen in the browser"));
            }
        }

        [Test]
        public void DeletedElementIsGone()
        {
            var account = NewAccount();
            account.PostText("short-lived");
            account.GetTextElements();

            account.DeleteElement(account.TextElements[0].Id);
            account.GetTextElements();

            Assert.That(account.TextElements, Is.Empty);
        }

        /// <summary>
        /// A post from another PC on the same account is notified, with its element; one's own post is not.
        /// </summary>
        [Test]
        public void OnlyAnotherPcsPostIsNotified()
        {
            var account = NewAccount();
            var otherPc = new Account();
            // The second Account logs into the same account with the long id alone, acting as
            // another PC.
            otherPc.SetAccount(account.CloudClippyID);
            otherPc.Connect(false);
            var notified = new List<Notification>();
            account.collectionChanged += delegate { };
            account.notificationArrived += notified.Add;
            account.PostText("first");
            account.CheckNotificationList();

            // The check after each of this account's own posts must report nothing.
            account.PostText("own");
            account.CheckNotificationList();
            Assert.That(notified, Is.Empty);

            otherPc.PostText("from the other PC");
            account.CheckNotificationList();
            Assert.That(notified, Has.Count.EqualTo(1));
            Assert.That(notified[0].Type, Is.EqualTo(NotificationType.PostedNewElement));
            Assert.That(((TextElement)notified[0].CloudElement).Content, Is.EqualTo("from the other PC"));
        }

        /// <summary>
        /// An element deleted at its download limit is notified once, for the automatic-delete window.
        /// </summary>
        [Test]
        public void AutomaticDeleteIsNotifiedOnce()
        {
            var account = NewAccount();
            var notified = new List<Notification>();
            account.collectionChanged += delegate { };
            account.notificationArrived += notified.Add;
            account.PostText("downloaded once only");
            account.CheckNotificationList();
            account.GetTextElements();
            // With a limit of 1, the single download below reaches it and the element is deleted.
            // The finally restores 10 because the server is shared by all tests.
            server.DownloadLimit = 1;
            try
            {
                account.DownloadText(account.TextElements[0].Id);
            }
            finally
            {
                server.DownloadLimit = 10;
            }

            account.CheckNotificationList();
            // The second check must not report the same deletion again, so the count stays at 1.
            account.CheckNotificationList();

            Assert.That(notified, Has.Count.EqualTo(1));
            Assert.That(notified[0].Type, Is.EqualTo(NotificationType.AutomaticDeleteByDownloadLimit));
        }

        /// <summary>
        /// At the element count limit a post still succeeds: the service deletes the oldest element for it.
        /// </summary>
        [Test]
        public void PostAtTheCountLimitDeletesTheOldest()
        {
            var account = NewAccount();
            var limit = account.AccountInfo.ElementCountLimit;
            // The loop runs from 0 to limit inclusive, so limit + 1 texts are posted. With a limit
            // of 3, "text 0" to "text 3" make four posts, and three remain.
            for (var i = 0; i <= limit; i++)
            {
                account.PostText("text " + i);
            }

            account.GetTextElements();

            Assert.That(account.TextElements, Has.Count.EqualTo(limit));
            Assert.That(account.TextElements.Select(t => t.Content), Does.Not.Contain("text 0").And.Contain("text " + limit));
        }

        /// <summary>
        /// After register.php gave the account an e-mail and password, those log in, also with a plus sign and
        /// an ampersand in the e-mail; a wrong password and the long id alone are refused.
        /// </summary>
        [Test]
        public void ProtectedAccountLogsInOnlyWithItsPassword()
        {
            var longId = NewAccount().CloudClippyID;
            // The plus sign and the ampersand must go through Uri.EscapeDataString. Unescaped, the
            // ampersand would split the form field and the plus would read as a space.
            var email = "tester+" + longId + "&co@mailhost.example";
            using (var browser = new WebClient())
            {
                browser.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                browser.UploadString(server.BaseUrl + "register.php",
                    "email=" + Uri.EscapeDataString(email) + "&password=secret&longId=" + longId);
            }

            var byPassword = new Account();
            // The password is passed as its MD5 sum, not as plain text.
            byPassword.SetAccount(email, Md5.GetMd5Sum("secret"));
            Assert.That(byPassword.Connect(false), Is.True);

            var wrongPassword = new Account();
            wrongPassword.SetAccount(email, Md5.GetMd5Sum("guess"));
            Assert.That(Assert.Throws<LoginException>(() => wrongPassword.Connect(false)).LoginErrorEnum,
                Is.EqualTo(LoginErrorEnum.WrongPasswordOrEmail));

            var byLongId = new Account();
            byLongId.SetAccount(longId);
            // Once the account has a password, its long id alone is refused.
            Assert.That(Assert.Throws<LoginException>(() => byLongId.Connect(false)).LoginErrorEnum,
                Is.EqualTo(LoginErrorEnum.AnonymousLoginNotAllowed));
        }

        /// <summary>
        /// The results of RequestNewLongId and Connect are not checked here; the tests that need
        /// them assert on them themselves.
        /// </summary>
        private static Account NewAccount()
        {
            var account = new Account();
            account.RequestNewLongId();
            account.Connect(false);
            return account;
        }

        private FileInfo NewFile(string name, int size)
        {
            // Each file gets its own new folder, so the same name can be written by several tests,
            // and the downloaded file keeps that name.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            var bytes = new byte[size];
            // Seeding Random with the size makes the content the same for a given size on every
            // run.
            new Random(size).NextBytes(bytes);
            File.WriteAllBytes(path, bytes);
            files.Add(path);
            return new FileInfo(path);
        }
    }
}
