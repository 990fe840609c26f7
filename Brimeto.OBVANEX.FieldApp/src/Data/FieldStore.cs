using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Brimeto.MGISSDK.Data.Field;
using Brimeto.OBVANEX.FieldApp.Common;
using Data.Field.Feature;
using TerraFlex.Core.Features;

namespace Data.Field
{
    /// <summary>
    /// The projects, jobs, form templates and forms kept on the device, as JSON files in the app's
    /// data folder: Projects/ID/project.json and image.jpg, with jobs/, templates/, forms/ and the
    /// forms' photos and signatures in files/.
    /// </summary>
    public class FieldStore
    {
        /// <summary>
        /// Id of the "just collect" job, and so also its file name, jobs/default.json. SaveProject
        /// creates this job when it is missing.
        /// </summary>
        public const string DefaultJobId = "default";

        /// <summary>
        /// Enums are written by name, not number. SyncManager uses the same options, so files on
        /// the device and on the service read alike.
        /// </summary>
        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            Converters = { new JsonStringEnumConverter() }
        };

        private readonly string _folder;

        public FieldStore(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// The store in the app's data folder.
        /// </summary>
        public static FieldStore Local
        {
            // Each call gives a new store; a store holds only its folder path, so any two of them
            // see the same files.
            get { return new FieldStore(Path.Combine(ApplicationController.DataFolder, "Projects")); }
        }

        public List<Project> GetProjects()
        {
            if (!Directory.Exists(_folder))
                return new List<Project>();
            // Every subfolder is taken as a project. A folder without project.json reads as null
            // and is left out.
            return Directory.GetDirectories(_folder)
                .Select(d => Read<Project>(Path.Combine(d, "project.json")))
                .Where(p => p != null)
                .OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }

        public Project GetProject(string projectId)
        {
            return Read<Project>(Path.Combine(ProjectFolder(projectId), "project.json"));
        }

        /// <summary>
        /// Saves the project; a new one gets its "just collect" job.
        /// </summary>
        public void SaveProject(Project project)
        {
            Write(Path.Combine(ProjectFolder(project.Id), "project.json"), project);
            // The check keeps an existing default job as it is, with its Downloaded flag. Without
            // it, every re-save, as in each sync, would overwrite that job.
            if (GetJob(project.Id, DefaultJobId) == null)
            {
                SaveJob(new Job { Id = DefaultJobId, ProjectId = project.Id, IsDefaultJob = true, Downloaded = true });
            }
        }

        public byte[] GetProjectImage(string projectId)
        {
            string file = Path.Combine(ProjectFolder(projectId), "image.jpg");
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        public void SaveProjectImage(string projectId, byte[] image)
        {
            File.WriteAllBytes(Path.Combine(ProjectFolder(projectId), "image.jpg"), image);
        }

        /// <summary>
        /// The project's jobs, the "just collect" job first.
        /// </summary>
        public List<Job> GetJobs(string projectId)
        {
            // Sorting on 0 before 1 puts the default job first; the other jobs follow by name.
            return ReadAll<Job>(Path.Combine(ProjectFolder(projectId), "jobs"))
                .OrderBy(j => j.IsDefaultJob ? 0 : 1)
                .ThenBy(j => j.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }

        public Job GetJob(string projectId, string jobId)
        {
            return Read<Job>(Path.Combine(ProjectFolder(projectId), "jobs", jobId + ".json"));
        }

        public void SaveJob(Job job)
        {
            Write(Path.Combine(ProjectFolder(job.ProjectId), "jobs", job.Id + ".json"), job);
        }

        public void DeleteJob(Job job)
        {
            File.Delete(Path.Combine(ProjectFolder(job.ProjectId), "jobs", job.Id + ".json"));
        }

        public List<FeatureType> GetFeatureTypes(string projectId)
        {
            return ReadAll<FeatureType>(Path.Combine(ProjectFolder(projectId), "templates"))
                .OrderBy(t => t.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
        }

        public FeatureType GetFeatureType(string projectId, string typeId)
        {
            return Read<FeatureType>(Path.Combine(ProjectFolder(projectId), "templates", typeId + ".json"));
        }

        public void SaveFeatureType(string projectId, FeatureType featureType)
        {
            Write(Path.Combine(ProjectFolder(projectId), "templates", featureType.Id + ".json"), featureType);
        }

        /// <summary>
        /// The project's forms; with a job id, only that job's. A file that can't be read is a
        /// Corrupt form.
        /// </summary>
        public List<CollectedFeature> GetFeatures(string projectId, string jobId)
        {
            var folder = Path.Combine(ProjectFolder(projectId), "forms");
            var features = new List<CollectedFeature>();
            if (!Directory.Exists(folder))
                return features;
            // Only the forms' .json files are read here; their photos and signatures live in
            // files/.
            foreach (var file in Directory.GetFiles(folder, "*.json"))
            {
                CollectedFeature feature;
                try
                {
                    feature = JsonSerializer.Deserialize<CollectedFeature>(File.ReadAllText(file), JsonOptions);
                }
                catch (JsonException)
                {
                    // Only a parse failure becomes a Corrupt form, named after its file. Read
                    // errors still throw.
                    feature = new CollectedFeature { Id = Path.GetFileNameWithoutExtension(file), ProjectId = projectId, Status = FeatureStatus.Corrupt };
                }
                // A Corrupt form has no known job, so it is listed for every job.
                if (jobId == null || feature.JobId == jobId || feature.Status == FeatureStatus.Corrupt)
                    features.Add(feature);
            }
            return features;
        }

        public void SaveFeature(CollectedFeature feature)
        {
            Write(Path.Combine(ProjectFolder(feature.ProjectId), "forms", feature.Id + ".json"), feature);
        }

        /// <summary>
        /// Removes the project's forms and their files from the device; returns how many.
        /// </summary>
        public int RemoveFeatures(string projectId)
        {
            // The count is taken before deleting and includes Corrupt forms.
            int count = GetFeatures(projectId, null).Count;
            foreach (var name in new[] { "forms", "files" })
            {
                var folder = Path.Combine(ProjectFolder(projectId), name);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
            return count;
        }

        /// <summary>
        /// The folder holding the forms' photos and signatures.
        /// </summary>
        public string FilesFolder(string projectId)
        {
            var folder = Path.Combine(ProjectFolder(projectId), "files");
            // CreateDirectory does nothing when the folder exists, so callers always get a folder
            // that is there.
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Copies a photo or signature into the project's files; returns its name there. A file
        /// already there keeps its name.
        /// </summary>
        public string ImportFile(string projectId, string path)
        {
            var folder = FilesFolder(projectId);
            // A file already in files/ is not copied again. The check compares full paths as exact
            // strings.
            if (Path.GetDirectoryName(Path.GetFullPath(path)) == Path.GetFullPath(folder))
                return Path.GetFileName(path);
            // The "N" format gives 32 hex digits with no hyphens. For example, a.jpg becomes
            // 0f3c…9e21.jpg, so imports never take an existing name.
            string name = Guid.NewGuid().ToString("N") + Path.GetExtension(path);
            File.Copy(path, Path.Combine(folder, name));
            return name;
        }

        private string ProjectFolder(string projectId)
        {
            return Path.Combine(_folder, projectId);
        }

        /// <summary>
        /// A missing file gives null. Malformed JSON throws JsonException, which only GetFeatures
        /// catches.
        /// </summary>
        private static T Read<T>(string file) where T : class
        {
            if (!File.Exists(file))
                return null;
            return JsonSerializer.Deserialize<T>(File.ReadAllText(file), JsonOptions);
        }

        private static List<T> ReadAll<T>(string folder) where T : class
        {
            if (!Directory.Exists(folder))
                return new List<T>();
            return Directory.GetFiles(folder, "*.json").Select(f => Read<T>(f)).ToList();
        }

        private static void Write(string file, object value)
        {
            // The folder is created first, so the first save of a project, job, template or form
            // succeeds.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The runtime type is serialized, so a derived type's own members are written too.
            File.WriteAllText(file, JsonSerializer.Serialize(value, value.GetType(), JsonOptions));
        }
    }
}
