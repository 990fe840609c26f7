using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.MGISSDK.Utilities;
using Brimeto.OBVANEX.FieldApp.Common;
using Data.Field;
using Data.Field.Feature;
using TerraFlex.Core.Features;

namespace Brimeto.OBVANEX.FieldApp.Data
{
    /// <summary>
    /// Exchanges the data with the sign-in and sync service. The service keeps, per account:
    /// projects/ID/project.json and image.jpg, jobs/JOB.json (the job) with jobs/JOB/ (its forms,
    /// fetched when the job is downloaded), templates/TYPE.json, forms/FORM.json (the forms it has
    /// received) and files/ (their photos and signatures).
    /// </summary>
    public class SyncManager
    {
        private readonly ServiceClient _client;
        private readonly FieldStore _store;

        public SyncManager(ServiceClient client, FieldStore store)
        {
            _client = client;
            _store = store;
        }

        /// <summary>
        /// The state of the last sync; StateChanged tells when it changes.
        /// </summary>
        public static SyncStates State { get; private set; }

        /// <summary>
        /// Static like State, so it is raised with a null sender.
        /// </summary>
        public static event EventHandler StateChanged;

        public int ProjectsDownloaded { get; private set; }

        public int FormsUploaded { get; private set; }

        /// <summary>
        /// Downloads the account's projects with their images, jobs and templates, then uploads the
        /// completed forms not sent yet. Returns what was done.
        /// </summary>
        public string Sync()
        {
            // Set before any service call, so listeners see a sync in progress.
            SetState(SyncStates.SyncPending);
            try
            {
                // Only names ending in "/" are project folders; the name without the slash is the
                // project id.
                foreach (var entry in List("projects/").Where(e => e.EndsWith("/")))
                {
                    DownloadProject(entry.TrimEnd('/'));
                }
                // Forms are sent for every project on the device, not only for those just
                // downloaded.
                foreach (var project in _store.GetProjects())
                {
                    UploadForms(project);
                }
            }
            catch (Exception)
            {
                // On any failure the state becomes SyncedError and the exception goes on to the
                // caller. Work already done stays saved.
                SetState(SyncStates.SyncedError);
                throw;
            }
            SetState(SyncStates.Synced);
            Log.Instance.InfoFormat("Sync: {0} projects downloaded, {1} forms uploaded", ProjectsDownloaded, FormsUploaded);
            return string.Format("{0} projects downloaded, {1} forms uploaded", ProjectsDownloaded, FormsUploaded);
        }

        private void DownloadProject(string projectId)
        {
            var path = "projects/" + projectId + "/";
            var project = JsonSerializer.Deserialize<Project>(_client.Download(path + "project.json"), FieldStore.JsonOptions);
            // The id comes from the folder name and overrides any id in the JSON.
            project.Id = projectId;
            _store.SaveProject(project);

            var image = _client.Download(path + "image.jpg");
            // Null is taken as no image, and any image already stored is kept.
            if (image != null)
                _store.SaveProjectImage(projectId, image);

            var entries = List(path);
            if (entries.Contains("templates/"))
            {
                foreach (var name in List(path + "templates/").Where(n => n.EndsWith(".json")))
                {
                    var type = JsonSerializer.Deserialize<FeatureType>(_client.Download(path + "templates/" + name), FieldStore.JsonOptions);
                    type.Id = Path.GetFileNameWithoutExtension(name);
                    _store.SaveFeatureType(projectId, type);
                }
            }
            // Ids of the jobs the service lists, used below to find local jobs it no longer has.
            var served = new HashSet<string>();
            if (entries.Contains("jobs/"))
            {
                foreach (var name in List(path + "jobs/").Where(n => n.EndsWith(".json")))
                {
                    served.Add(Path.GetFileNameWithoutExtension(name));
                    var job = JsonSerializer.Deserialize<Job>(_client.Download(path + "jobs/" + name), FieldStore.JsonOptions);
                    job.Id = Path.GetFileNameWithoutExtension(name);
                    job.ProjectId = projectId;
                    var local = _store.GetJob(projectId, job.Id);
                    // A job keeps its local Downloaded state across syncs; a job new to the device
                    // starts not downloaded.
                    job.Downloaded = local != null && local.Downloaded;
                    _store.SaveJob(job);
                }
            }
            // A job gone from the service stays while it has forms not sent yet ("local files
            // only"); otherwise it goes.
            foreach (var job in _store.GetJobs(projectId).Where(j => !j.IsDefaultJob && !served.Contains(j.Id)))
            {
                if (_store.GetFeatures(projectId, job.Id).Any(f => !f.Uploaded))
                {
                    job.PendingDelete = true;
                    _store.SaveJob(job);
                }
                else
                {
                    _store.DeleteJob(job);
                }
            }
            ProjectsDownloaded++;
        }

        /// <summary>
        /// Downloads a job's forms and their files; progress gets the percentage done after each.
        /// </summary>
        public void DownloadJob(Job job, Action<int> progress)
        {
            var path = "projects/" + job.ProjectId + "/";
            // A job's forms are the .json names in its jobs/JOB/ folder.
            var names = List(path + "jobs/" + job.Id + "/").Where(n => n.EndsWith(".json")).ToList();
            int done = 0;
            foreach (var name in names)
            {
                var feature = JsonSerializer.Deserialize<CollectedFeature>(_client.Download(path + "jobs/" + job.Id + "/" + name), FieldStore.JsonOptions);
                feature.Id = Path.GetFileNameWithoutExtension(name);
                feature.ProjectId = job.ProjectId;
                feature.JobId = job.Id;
                var type = _store.GetFeatureType(job.ProjectId, feature.TypeId);
                // Files are fetched only when the form's template is on the device. Otherwise the
                // form is saved without them.
                if (type != null)
                {
                    foreach (var file in feature.GetFiles(type))
                    {
                        var data = _client.Download(path + "files/" + file);
                        // Null means the service has no such file; the form is saved all the same.
                        if (data != null)
                            File.WriteAllBytes(Path.Combine(_store.FilesFolder(job.ProjectId), file), data);
                    }
                }
                // The form came from the service, so marking it Uploaded keeps UploadForms from
                // sending it back.
                feature.Uploaded = true;
                _store.SaveFeature(feature);
                // Integer percentage after each form: with 3 forms it reports 33, 66, 100. With no
                // forms the loop never divides.
                progress(++done * 100 / names.Count);
            }
            job.Downloaded = true;
            _store.SaveJob(job);
            progress(100);
        }

        private void UploadForms(Project project)
        {
            var path = "projects/" + project.Id + "/";
            // Only Complete forms not yet sent; Drafts and Corrupt forms stay on the device.
            foreach (var feature in _store.GetFeatures(project.Id, null).Where(f => f.Status == FeatureStatus.Complete && !f.Uploaded))
            {
                var type = _store.GetFeatureType(project.Id, feature.TypeId);
                if (type != null)
                {
                    // Files are sent before the form. A failure before the form's upload leaves it
                    // not Uploaded locally, so the next sync sends it again.
                    foreach (var file in feature.GetFiles(type))
                        _client.Upload(path + "files/" + file, File.ReadAllBytes(Path.Combine(_store.FilesFolder(project.Id), file)));
                }
                // Set before serializing so the service's copy says Uploaded too. The local copy
                // is saved only once the upload has succeeded.
                feature.Uploaded = true;
                _client.Upload(path + "forms/" + feature.Id + ".json", Encoding.UTF8.GetBytes(JsonSerializer.Serialize(feature, FieldStore.JsonOptions)));
                _store.SaveFeature(feature);
                FormsUploaded++;
            }
        }

        /// <summary>
        /// Names in a folder of the service's store; none when it has no such folder.
        /// </summary>
        private List<string> List(string path)
        {
            try
            {
                // Only NotFound counts as an empty folder; any other service error fails the sync.
                return _client.List(path);
            }
            catch (ServiceException ex) when (ex.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                return new List<string>();
            }
        }

        private static void SetState(SyncStates state)
        {
            State = state;
            if (StateChanged != null)
                StateChanged(null, EventArgs.Empty);
        }
    }
}
