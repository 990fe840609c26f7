using System;
using System.Linq;
using System.Text;
using System.Text.Json;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.Utilities;
using Data.Field;
using Data.Field.Feature;

namespace Brimeto.OBVANEX.FieldApp.Common.StressTest
{
    /// <summary>
    /// Debug test: fills the open job with complete forms of the project's first template, each
    /// field holding test text and the form placed at the last position; with sendToWeb they are
    /// then synced to the service.
    /// </summary>
    public class FormCreationTest
    {
        public FormCreationTest(int count, bool sendToWeb)
        {
            var controller = ApplicationController.Instance;
            var project = controller.DataManager.CurrentProject;
            var job = controller.DataManager.CurrentJob;
            if (project == null || job == null)
            {
                throw new InvalidOperationException("Open a project first.");
            }
            var store = FieldStore.Local;
            var type = store.GetFeatureTypes(project.Id).FirstOrDefault();
            if (type == null)
            {
                throw new InvalidOperationException("The project has no form templates.");
            }

            // The position is read once before the loop, so every form gets the same point; with
            // no position source or no fix the forms get no geometry.
            var position = controller.PositionSource == null ? null : controller.PositionSource.MostRecentPosition;
            // A count of zero or less creates nothing, yet the log line and, with sendToWeb, the
            // sync still run.
            for (int i = 1; i <= count; i++)
            {
                // Created and Modified share one timestamp, so a new form never looks edited.
                var now = DateTime.Now;
                var feature = new CollectedFeature
                {
                    Id = Guid.NewGuid().ToString(),
                    ProjectId = project.Id,
                    JobId = job.Id,
                    TypeId = type.Id,
                    Status = FeatureStatus.Complete,
                    Created = now,
                    Modified = now
                };
                foreach (var field in type.Fields)
                {
                    // Every field gets text whatever its type, numbered from 1: the third form
                    // holds "Test 3" in each field.
                    feature.Values[field.Name] = string.Format("Test {0}", i);
                }
                if (position != null)
                {
                    feature.Geometry.Add(new[] { position.Latitude, position.Longitude, position.Altitude });
                }
                store.SaveFeature(feature);
            }
            Log.Instance.InfoFormat("FormCreationTest: {0} forms of {1} created", count, type.Name);

            if (sendToWeb)
            {
                controller.Sync();
            }
        }
    }

    /// <summary>
    /// Debug test: adds tasks to the open project; with sendToWeb each is stored at the service
    /// (where the sync reads the project's jobs) and the project is then synced.
    /// </summary>
    public class JobCreation
    {
        public JobCreation(int count, bool sendToWeb)
        {
            var controller = ApplicationController.Instance;
            var project = controller.DataManager.CurrentProject;
            if (project == null)
            {
                throw new InvalidOperationException("Open a project first.");
            }
            var store = FieldStore.Local;
            // The client exists only with sendToWeb; each job is then uploaded right after its
            // local save, before the sync.
            var client = sendToWeb ? controller.CreateServiceClient() : null;
            for (int i = 1; i <= count; i++)
            {
                var job = new Job
                {
                    Id = Guid.NewGuid().ToString(),
                    ProjectId = project.Id,
                    Name = string.Format("Test task {0} ({1:g})", i, DateTime.Now),
                    Status = "New",
                    Description = "Created by the developer tests"
                };
                store.SaveJob(job);
                if (client != null)
                    client.Upload("projects/" + project.Id + "/jobs/" + job.Id + ".json", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(job, FieldStore.JsonOptions)));
            }
            Log.Instance.InfoFormat("JobCreation: {0} tasks created", count);

            if (sendToWeb)
            {
                controller.Sync();
            }
        }
    }
}
