using System;
using System.IO;
using System.Linq;
using System.Text;
using Brimeto.OBVANEX.FieldApp.Common;
using Brimeto.OBVANEX.FieldApp.Data;
using Data.Field;
using Data.Field.Feature;
using Xunit;

namespace Tests.Forms
{
    /// <summary>
    /// The rules sync and the form list rest on, on the data kept on the device and at the service stand-in.
    /// </summary>
    [Collection("Phone")]
    public class SyncRulesTests
    {
        [Fact]
        public void OnlyNewCompleteFormsGoUpAndAJobGoneFromTheServiceStaysWhileItHasFormsNotSent()
        {
            using (var data = new FormsData())
            {
                // This test drives the client and store directly, with no phone.
                var client = new ServiceClient(data.Server.Url, null);
                client.SignIn("ann", "secret");
                var store = new FieldStore(Path.Combine(data.Folder, "device"));
                new SyncManager(client, store).Sync();
                var bridge = store.GetJob("roads", "bridge");
                // Marking bridge downloaded makes it a job held on the device.
                bridge.Downloaded = true;
                store.SaveJob(bridge);
                // One Complete and one Draft form, in different jobs.
                store.SaveFeature(new CollectedFeature { Id = "done", ProjectId = "roads", JobId = "signs", TypeId = "sign", Status = FeatureStatus.Complete });
                store.SaveFeature(new CollectedFeature { Id = "draft", ProjectId = "roads", JobId = "bridge", TypeId = "sign", Status = FeatureStatus.Draft });
                // Both jobs are removed at the service before the next sync.
                client.Delete("projects/roads/jobs/signs.json");
                client.Delete("projects/roads/jobs/bridge.json");

                var sync = new SyncManager(client, store);
                sync.Sync();
                // Only the Complete form goes up. The Draft stays on the device.
                Assert.Equal(1, sync.FormsUploaded);
                Assert.Equal(new[] { "done.json" }, client.List("projects/roads/forms/"));
                // A job gone from the service is only marked PendingDelete, even after its form
                // was sent in this same sync.
                Assert.True(store.GetJob("roads", "signs").PendingDelete);
                // Bridge still has a form not sent, so it stays downloaded.
                Assert.True(store.GetJob("roads", "bridge").Downloaded);

                // Sent now: the job goes; the one with a draft stays. Nothing new goes up.
                sync = new SyncManager(client, store);
                sync.Sync();
                // The form already sent is not sent again.
                Assert.Equal(0, sync.FormsUploaded);
                // The marked job with all its forms sent is removed on this sync.
                Assert.Null(store.GetJob("roads", "signs"));
                // Bridge still holds its draft, so it is only marked and kept.
                Assert.True(store.GetJob("roads", "bridge").PendingDelete);
            }
        }

        [Fact]
        public void AFormFileThatCannotBeReadIsListedAsCorrupt()
        {
            using (var data = new FormsData())
            {
                var phone = data.Start();
                FormsData.SyncAndPick(phone, 1);
                phone.Do("tap home_forms");
                FormsData.AddSign(phone, "Stop sign", false, false);
                // A broken file is put straight into the device's form folder.
                File.WriteAllText(Path.Combine(data.PhoneProjects, "roads", "forms", "bad.json"), "{ not json");
                phone.Do("back");
                string screen = phone.Do("tap home_forms");
                Assert.Contains("[0] Sign | Stop sign", screen);
                // The unreadable file still gets a row, listed after the readable form.
                Assert.Contains("[1] Unreadable form", screen);
            }
        }

        [Fact]
        public void ANumberFieldThatIsNotANumberIsRefusedEvenAsDraft()
        {
            using (var data = new FormsData())
            {
                var phone = data.Start();
                FormsData.SyncAndPick(phone, 1);
                phone.Do("tap home_forms");
                phone.Do("menu AddFeatureMenuItem");
                phone.Do("item list 3");
                phone.Do("type list[1].dialog_ValueField tall");
                // A value that is not a number is refused even by Save, so nothing is written.
                Assert.Contains("Not a number: Height", phone.Do("menu FormSaveMenuItem"));
                Assert.Empty(data.Forms(data.PhoneProjects, "roads"));
            }
        }
    }
}
