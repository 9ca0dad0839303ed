using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The windows and the stand-in's port are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelneDor.Tests
{
    /// <summary>
    /// Starts the switch stand-in from stubs/ afresh for one test class and points the program at
    /// it, so that nothing is sent off this machine.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process process;

        public StandIn()
        {
            Environment.SetEnvironmentVariable("CALVETO_BROADCAST_ADDRESS", "127.0.0.1");
            process = Process.Start(new ProcessStartInfo("mono", "SwitchStandIn.exe")
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // its first line says that it listens
            process.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    static class Ui
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs action and closes every message box that it opens, so that none hangs the run.
        /// Returns their captions.
        /// </summary>
        public static List<string> CloseMessageBoxes(Action action)
        {
            List<string> captions = new List<string>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                    {
                        captions.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }
    }
}
