using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using HostRunner;
using SyncService;

namespace Tests.Forms
{
    /// <summary>
    /// The service stand-in with account ann, holding two projects: Roads (the jobs Bridge survey and Sign
    /// check, which has a form to download, and the templates Sign and Pipe) and Parks (the job Tree inventory, the
    /// template Tree); and the app started afresh against it and signed in.
    /// </summary>
    public sealed class FormsData : IDisposable
    {
        private readonly string _dataDir = Environment.GetEnvironmentVariable("ANDROID_DATA_DIR");

        public FormsData()
        {
            Folder = Path.Combine(Path.GetTempPath(), "forms-" + Guid.NewGuid().ToString("N"));
            var store = Path.Combine(Folder, "service", "files", "ann", "projects");
            Directory.CreateDirectory(store);
            File.WriteAllText(Path.Combine(Folder, "service", "accounts.txt"), "ann\tsecret\n");
            Write(store, "roads/project.json", new { Name = "Roads" });
            Write(store, "roads/templates/sign.json", new
            {
                Name = "Sign", GeometryType = "Null", Color = unchecked((int)0xFFCC0000), Fields = new object[]
                {
                    Field("Name", "Text", true), Field("Height", "Number", false), Field("Kind", "List", false, "Stop", "Yield"),
                    Field("Damaged", "YesNo", false), Field("Inspected", "Date", false), Field("Photo", "Photo", false),
                    Field("Signature", "Signature", false)
                }
            });
            Write(store, "roads/templates/pipe.json", new { Name = "Pipe", GeometryType = "Line", Fields = new[] { Field("Material", "Text", false) } });
            Write(store, "roads/jobs/bridge.json", new { Name = "Bridge survey", Status = "Open", Description = "Check the bridge" });
            Write(store, "roads/jobs/signs.json", new { Name = "Sign check", Status = "Assigned", Description = "Signs on the ring road" });
            Write(store, "roads/jobs/signs/old.json", new { TypeId = "sign", Status = "Complete", Values = new { Name = "Old stop" } });
            Write(store, "parks/project.json", new { Name = "Parks" });
            Write(store, "parks/templates/tree.json", new { Name = "Tree", GeometryType = "Point", Fields = new[] { Field("Species", "Text", true) } });
            Write(store, "parks/jobs/trees.json", new { Name = "Tree inventory", Status = "Open" });
            Server = new SyncServer(Path.Combine(Folder, "service"));
            Server.Start();
        }

        public string Folder { get; private set; }

        public SyncServer Server { get; private set; }

        /// <summary>
        /// The account's store at the service.
        /// </summary>
        public string Store
        {
            get { return Path.Combine(Folder, "service", "files", "ann", "projects"); }
        }

        /// <summary>
        /// Starts the app from scratch (its data kept between starts) and signs in.
        /// </summary>
        public PhoneProcess Start()
        {
            var phone = PhoneProcess.Start("ANDROID_DATA_DIR=" + Path.Combine(Folder, "phone"), "FIELDAPP_SERVICE_URL=" + Server.Url);
            if (phone.Screen.Contains("login_button"))
            {
                phone.Do("type login_user ann");
                phone.Do("type login_password secret");
                phone.Do("tap login_button");
            }
            return phone;
        }

        /// <summary>
        /// Syncs from home, then makes the project in row N of the project list current.
        /// </summary>
        public static string SyncAndPick(PhoneProcess phone, int project)
        {
            phone.Do("up");
            string synced = phone.Do("tap sync_data_option");
            phone.Do("dialog OK");
            phone.Do("tap home_projects");
            phone.Do("item list " + project);
            phone.Do("wait 2000");
            return synced;
        }

        /// <summary>
        /// A Sign form from the forms screen: its name, and a photo when asked; Done or Save.
        /// </summary>
        public static string AddSign(PhoneProcess phone, string name, bool photo, bool complete)
        {
            phone.Do("menu AddFeatureMenuItem");
            phone.Do("item list 3");
            phone.Do("type list[0].dialog_ValueField " + name);
            if (photo)
            {
                phone.Do("item list 5");
            }
            return phone.Do(complete ? "menu FormDoneMenuItem" : "menu FormSaveMenuItem");
        }

        /// <summary>
        /// The forms of a project kept on the phone (or, with the service's store, received there).
        /// </summary>
        public List<JsonElement> Forms(string projects, string project)
        {
            string folder = Path.Combine(projects, project, "forms");
            return !Directory.Exists(folder) ? new List<JsonElement>() : Directory.GetFiles(folder, "*.json")
                .Select(f => JsonDocument.Parse(File.ReadAllText(f)).RootElement).ToList();
        }

        public string PhoneProjects
        {
            get { return Path.Combine(Folder, "phone", "files", "Projects"); }
        }

        public void Dispose()
        {
            Server.Dispose();
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", _dataDir);
            Directory.Delete(Folder, true);
        }

        private static object Field(string name, string kind, bool required, params string[] choices)
        {
            return new { Name = name, Kind = kind, Required = required, Choices = choices };
        }

        private static void Write(string store, string path, object value)
        {
            string file = Path.Combine(store, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(value));
        }
    }
}
