// The Android host runner's console: starts the sign-in and sync service stand-in and the app, then reads a
// person's actions from standard input, one a line, and prints the screen after each step.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyncService;

namespace HostRunner
{
    public static class Program
    {
        /// <summary>
        /// usage: HostRunner [SETTINGS_FILE]; the file holds KEY=VALUE lines, which override the environment.
        /// The phone's process ends with the runner, whatever threads the app still runs (a receiver connection's reader).
        /// </summary>
        public static void Main(string[] args)
        {
            Environment.Exit(Run(args));
        }

        private static int Run(string[] args)
        {
            var settings = new List<string>();
            if (args.Length > 0)
            {
                settings.AddRange(File.ReadAllLines(args[0]).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#") && l.Contains('=')));
            }
            foreach (string setting in settings)
            {
                int equals = setting.IndexOf('=');
                Environment.SetEnvironmentVariable(setting.Substring(0, equals), setting.Substring(equals + 1));
            }

            string serviceFolder = Environment.GetEnvironmentVariable("FIELDAPP_SERVICE_DIR")
                ?? Path.Combine(Path.GetTempPath(), "fieldapp-service");
            using (var server = new SyncServer(serviceFolder))
            {
                server.Start();
                Console.Error.WriteLine("Sign-in and sync service at {0}, data in {1}", server.Url, serviceFolder);
                settings.Add("FIELDAPP_SERVICE_URL=" + server.Url);
                try
                {
                    var phone = Phone.Boot(settings);
                    Console.WriteLine(phone.Screen());
                    string line;
                    while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                    {
                        if (line.Trim().Length == 0)
                        {
                            continue;
                        }
                        Console.WriteLine("> " + line.Trim());
                        try
                        {
                            Console.WriteLine(phone.Do(line));
                        }
                        catch (ActionException ex)
                        {
                            Console.WriteLine("?? " + ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("!! The app stopped: " + ex);
                    return 1;
                }
            }
            return 0;
        }
    }
}
