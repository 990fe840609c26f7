// Part of the Android host runner: starts the app in a process of its own, as a phone does, so that one program
// (a test) can start it from scratch several times. The app, the stand-ins and the runner are loaded afresh into
// an assembly load context of their own, whose statics are the new process's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace HostRunner
{
    public sealed class PhoneProcess
    {
        private readonly Func<string, string> _do;

        private PhoneProcess(Func<string, string> @do, string screen)
        {
            _do = @do;
            Screen = screen;
        }

        /// <summary>
        /// The screen after the last step.
        /// </summary>
        public string Screen { get; private set; }

        /// <summary>
        /// Starts the app with the given settings (KEY=VALUE, see Phone.Boot), on the calling thread.
        /// </summary>
        public static PhoneProcess Start(params string[] settings)
        {
            var context = new Process(AppContext.BaseDirectory);
            Assembly runner = context.LoadFromAssemblyPath(typeof(PhoneProcess).Assembly.Location);
            Type phoneType = runner.GetType(typeof(Phone).FullName);
            object phone = phoneType.GetMethod("Boot").Invoke(null, new object[] { settings });
            var @do = (Func<string, string>)Delegate.CreateDelegate(typeof(Func<string, string>), phone, phoneType.GetMethod("Do"));
            return new PhoneProcess(@do, (string)phoneType.GetMethod("Screen").Invoke(phone, null));
        }

        /// <summary>
        /// Runs one action; an exception the app throws comes out here.
        /// </summary>
        public string Do(string action)
        {
            try
            {
                Screen = _do(action);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
            return Screen;
        }

        /// <summary>
        /// Loads the program's own assemblies afresh; the framework's are shared.
        /// </summary>
        private class Process : AssemblyLoadContext
        {
            private readonly string _folder;

            public Process(string folder) : base("phone")
            {
                _folder = folder;
            }

            protected override Assembly Load(AssemblyName name)
            {
                // The folder's System.Drawing.Common is the package's refusing facade; the default context
                // has the Unix one (runtimes/unix) that the program's deps.json names.
                if (name.Name == "System.Drawing.Common")
                {
                    return null;
                }
                string file = Path.Combine(_folder, name.Name + ".dll");
                return File.Exists(file) ? LoadFromAssemblyPath(file) : null;
            }
        }
    }
}
