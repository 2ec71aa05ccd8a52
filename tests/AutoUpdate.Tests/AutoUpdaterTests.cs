/*
 * Drives AutoUpdater end to end against a LocalCloud that serves a temporary catalogue over
 * loopback HTTP. Each test publishes catalogue entries and package files and builds requests with
 * Requests. It then checks login, CheckVersion's filtering, DoUpdateTask's download, unpacking and
 * copying, and the versions written to pluginfos.json. CheckVersion narrows the request list in
 * place through ref and runs before DoUpdateTask, whose progress flows through every request's
 * callback into one shared queue and whose end is signalled by a finish callback. xUnit makes a
 * new instance per test, so each test has its own cloud and install root, which Dispose removes.
 * Parallel runs are turned off for the assembly because the cloud's location travels in
 * process-wide environment variables and the record files sit in the shared base directory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Calrebex.Module.AutoUpdate.Core;
using Calrebex.Module.AutoUpdate.Core.EventHandler;
using Calrebex.Module.AutoUpdate.Core.Model;
using Calrebex.Module.AutoUpdate.Core.Model.Enum;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutoUpdate.Tests
{
    public class AutoUpdaterTests : IDisposable
    {
        /// <summary>
        /// The cloud's constructor also deletes pluginfos.json and update_pluginfos.json, so every
        /// test starts with no recorded versions and no saved list.
        /// </summary>
        private readonly LocalCloud _cloud = new LocalCloud();
        /// <summary>
        /// The random suffix keeps one test's installed files apart from another's.
        /// </summary>
        private readonly string _installRoot = Path.Combine(Path.GetTempPath(), "installed_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A concurrent queue lets the update callbacks enqueue from whatever thread raises them,
        /// while the assertions enumerate the events afterwards.
        /// </summary>
        private readonly ConcurrentQueue<ProgressDataEvent> _events = new ConcurrentQueue<ProgressDataEvent>();

        public void Dispose()
        {
            _cloud.Dispose();
            if (Directory.Exists(_installRoot))
            {
                Directory.Delete(_installRoot, true);
            }
        }

        /// <summary>
        /// Requests carry no SoftwareVersion, so any identity found in the catalogue is expected to
        /// count as an upgrade. Each one installs into its own folder, for example
        /// Requests("Manual") saves under installRoot/Manual. All of them report to the same queue,
        /// so assertions filter events by ID.
        /// </summary>
        private IList<SoftwareUpgradeReq> Requests(params string[] identities)
        {
            return identities.Select(identity => new SoftwareUpgradeReq
            {
                SoftwareIdentity = identity,
                SavePath = Path.Combine(_installRoot, identity),
                DataCallBack = new ProgressDataCallBack(e => _events.Enqueue(e))
            }).ToList();
        }

        private static void RunUpdate(AutoUpdater updater, IList<SoftwareUpgradeReq> list)
        {
            // Blocks until DoUpdateTask calls its finish callback, and fails the test after 60
            // seconds instead of hanging when that callback never comes.
            using (var finished = new ManualResetEventSlim())
            {
                updater.DoUpdateTask(list, () => finished.Set());
                Assert.True(finished.Wait(TimeSpan.FromSeconds(60)), "finish was not called");
            }
        }

        /// <summary>
        /// Returns the raw JSON text of the record, or an empty string before anything is recorded,
        /// so DoesNotContain checks also pass when the file was never written.
        /// </summary>
        private static string Recorded()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "pluginfos.json");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        private static byte[] ZipWithTopFolder(string topFolder, byte[] payload)
        {
            using (var memory = new MemoryStream())
            {
                // leaveOpen true keeps the memory stream usable after the archive is disposed.
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    // Stored without compression, the random payload keeps the zip at about its
                    // own size, large enough for the download to need several range requests.
                    using (var stream = zip.CreateEntry(topFolder + "/data.bin", CompressionLevel.NoCompression).Open())
                    {
                        stream.Write(payload, 0, payload.Length);
                    }
                    using (var writer = new StreamWriter(zip.CreateEntry(topFolder + "/conf/app.txt").Open()))
                    {
                        writer.Write("conf");
                    }
                }
                // The archive has been disposed by this point, which writes its central directory;
                // reading the bytes inside the inner using would give an incomplete zip.
                return memory.ToArray();
            }
        }

        [Fact]
        public void Login_SucceedsForCatalogueAccount()
        {
            // Null content writes only the catalogue entry. The first Publish also creates the
            // catalogue with its single tester account, so the login tests publish before logging
            // in.
            _cloud.Publish("Plugin", "1.2.0", "Plugin.zip", null);

            var rsp = new AutoUpdater().Login("tester", "secret");

            Assert.True(rsp.Success);
            Assert.True(rsp.Timestamp > 0);
        }

        [Fact]
        public void Login_FailsWithErrorForWrongPassword()
        {
            _cloud.Publish("Plugin", "1.2.0", "Plugin.zip", null);

            var rsp = new AutoUpdater().Login("tester", "wrong");

            Assert.False(rsp.Success);
            Assert.False(string.IsNullOrEmpty(rsp.ErrorCode));
            Assert.False(string.IsNullOrEmpty(rsp.ErrorMsg));
        }

        [Fact]
        public void CheckVersion_KeepsOnlyEntriesWithAnUpgradeAndSavesThem()
        {
            // Unknown is never published, so CheckVersion is expected to drop it and keep Manual.
            _cloud.Publish("Manual", "2.0.0", "Manual.txt", Encoding.UTF8.GetBytes("manual"));
            var progress = new List<int>();
            var updater = new AutoUpdater { CheckVersionProgressEvent = progress.Add };
            var list = Requests("Unknown", "Manual");

            Assert.True(updater.CheckVersion(ref list));

            Assert.Equal(new[] { "Manual" }, list.Select(item => item.SoftwareIdentity));
            // With two requests the progress event is expected once per request, at 1 of 2 and 2
            // of 2, that is 50 and 100.
            Assert.Equal(new[] { 50, 100 }, progress);
            string saved = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "update_pluginfos.json"));
            Assert.Contains("Manual", saved);
            Assert.DoesNotContain("Unknown", saved);
        }

        [Fact]
        public void GetSoftwareUpgradeList_ReturnsTheListSavedByCheckVersion()
        {
            _cloud.Publish("Manual", "2.0.0", "Manual.txt", Encoding.UTF8.GetBytes("manual"));
            var list = Requests("Manual");
            new AutoUpdater().CheckVersion(ref list);

            // A second AutoUpdater reads the list back from update_pluginfos.json, so the saved
            // list, SavePath included, outlives the instance that did the check.
            var saved = new AutoUpdater().GetSoftwareUpgradeList();

            var item = Assert.Single(saved);
            Assert.Equal("Manual", item.SoftwareIdentity);
            Assert.Equal(Path.Combine(_installRoot, "Manual"), item.SavePath);
        }

        [Fact]
        public void DoUpdateTask_DownloadsUnpacksCopiesAndRecordsEachPackage()
        {
            // 2,500,000 bytes from the fixed seed 7 give the same incompressible payload on every
            // run.
            var payload = new byte[2500000];
            new Random(7).NextBytes(payload);
            _cloud.Publish("Plugin", "1.2.0", "Plugin.zip", ZipWithTopFolder("Plugin", payload));
            _cloud.Publish("Manual", "2.0.0", "Manual.txt", Encoding.UTF8.GetBytes("manual v2"));
            var updater = new AutoUpdater();
            var list = Requests("Plugin", "Manual");
            updater.CheckVersion(ref list);

            RunUpdate(updater, list);

            // The zip's top folder Plugin is expected to be dropped, so data.bin lands directly in
            // the Plugin save folder rather than in Plugin/Plugin.
            Assert.Equal(payload, File.ReadAllBytes(Path.Combine(_installRoot, "Plugin", "data.bin")));
            Assert.Equal("conf", File.ReadAllText(Path.Combine(_installRoot, "Plugin", "conf", "app.txt")));
            Assert.Equal("manual v2", File.ReadAllText(Path.Combine(_installRoot, "Manual", "Manual.txt")));
            Assert.True(_cloud.RangeRequests > 3, "the zip should take several range requests");
            // Value carries the step as an object and is cast back to EUpdateStep; both packages
            // report into the same queue, so ID tells them apart.
            Assert.Contains(_events, e => e.ID == "Plugin" && (EUpdateStep)e.Value == EUpdateStep.Decompress && e.Status == EDataStatus.Sucessed);
            Assert.Contains(_events, e => e.ID == "Plugin" && (EUpdateStep)e.Value == EUpdateStep.Finish);
            Assert.Contains(_events, e => e.ID == "Manual" && (EUpdateStep)e.Value == EUpdateStep.CopyFile && e.Status == EDataStatus.Sucessed);
            Assert.Contains("\"Version\":\"1.2.0\"", Recorded());
            Assert.Contains("\"Version\":\"2.0.0\"", Recorded());
            // Once recorded at the catalogue's version, nothing is left to upgrade.
            list = Requests("Plugin", "Manual");
            Assert.False(updater.CheckVersion(ref list));
        }

        [Fact]
        public void DoUpdateTask_UnsupportedExtensionFailsAndRecordsNothing()
        {
            // The .bin extension is neither the zip nor the text kind handled in the other tests,
            // and the test expects a Failed event for it.
            _cloud.Publish("Firmware", "3.0.0", "Firmware.bin", new byte[] { 1, 2, 3 });
            var updater = new AutoUpdater();
            var list = Requests("Firmware");
            updater.CheckVersion(ref list);

            RunUpdate(updater, list);

            Assert.Contains(_events, e => e.ID == "Firmware" && e.Status == EDataStatus.Failed);
            Assert.DoesNotContain("Firmware", Recorded());
        }

        [Fact]
        public void DoUpdateTask_Md5MismatchFailsAndRecordsNothing()
        {
            _cloud.Publish("Manual", "2.0.0", "Manual.txt", Encoding.UTF8.GetBytes("manual v2"));
            // The folder keeps the published bytes while HTTP now sends different ones, so the
            // downloaded file no longer matches what was published.
            _cloud.Served["Manual.txt"] = Encoding.UTF8.GetBytes("tampered!");
            var updater = new AutoUpdater();
            var list = Requests("Manual");
            updater.CheckVersion(ref list);

            RunUpdate(updater, list);

            Assert.Contains(_events, e => (EUpdateStep)e.Value == EUpdateStep.Download && e.Status == EDataStatus.Failed);
            // A failed download is expected to leave nothing in the save folder and nothing in the
            // record.
            Assert.False(File.Exists(Path.Combine(_installRoot, "Manual", "Manual.txt")));
            Assert.DoesNotContain("Manual", Recorded());
        }

        [Fact]
        public void CheckVersion_RefusesFileNameWithFolderPart()
        {
            // The sub folder must exist for Publish to write the file; the catalogue then names a
            // file with a folder part.
            Directory.CreateDirectory(Path.Combine(_cloud.Folder, "sub"));
            _cloud.Publish("Manual", "2.0.0", "sub/Manual.txt", Encoding.UTF8.GetBytes("manual"));
            var list = Requests("Manual");

            Assert.False(new AutoUpdater().CheckVersion(ref list));
            // The entry exists in the catalogue, yet it is expected to be removed from the list
            // because its file name is refused.
            Assert.Empty(list);
        }
    }
}
