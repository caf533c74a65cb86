using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using HIDSP15;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HIDSP15.Tests
{
    /// <summary>
    /// The program as a user starts it: MainForm shown on the stand-in device, with its settings
    /// back at their defaults, and the stand-in's log of this start.
    /// </summary>
    sealed class App : IDisposable
    {
        public const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        public readonly MainForm Form;
        public readonly string Log = Path.GetTempFileName();
        public readonly string Touch = Path.GetTempFileName();

        public static ApplicationSettingsBase Settings
        {
            get { return (ApplicationSettingsBase)typeof(MainForm).Assembly.GetType("HIDSP15.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        /// <summary>
        /// The file the settings are saved to. Mono's settings provider merges them with the config
        /// of the entry assembly, which is here the test runner; it is pointed at the program's own
        /// HIDSP15.exe.config, which it reads when the program is started.
        /// </summary>
        static readonly string UserConfig;

        static App()
        {
            object provider = Settings.Providers["LocalFileSettingsProvider"];
            object files = provider.GetType().GetField("impl", Members).GetValue(provider);
            // Reading a setting makes the provider map its files.
            Assert.NotNull(Settings["Sensitivity"]);
            ExeConfigurationFileMap map = (ExeConfigurationFileMap)files.GetType().GetField("exeMapCurrent", Members).GetValue(files);
            map.ExeConfigFilename = typeof(MainForm).Assembly.Location + ".config";
            UserConfig = map.LocalUserConfigFilename;
        }

        public App(string model = "0501", bool engineer = false, string corners = null, int language = 1)
        {
            Environment.SetEnvironmentVariable("HIDSP15_STUB_DEVICE", model);
            Environment.SetEnvironmentVariable("HIDSP15_STUB_CORNERS", corners);
            Environment.SetEnvironmentVariable("HIDSP15_STUB_TOUCH", Touch);
            Environment.SetEnvironmentVariable("HIDSP15_STUB_LOG", Log);
            // No saved settings, as at a first start.
            File.Delete(UserConfig);
            Settings.Reload();
            Settings["ActiveLanguage"] = language;
            Form = new MainForm();
            Set("displayuiflag", engineer);
            Form.Show();
            Application.DoEvents();
        }

        public T Get<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, Members).GetValue(Form);
        }

        public void Set(string name, object value)
        {
            typeof(MainForm).GetField(name, Members).SetValue(Form, value);
        }

        public object Call(string name, params object[] args)
        {
            return typeof(MainForm).GetMethod(name, Members).Invoke(Form, args);
        }

        /// <summary>
        /// Runs a handler of the form with no sender, as the menus call one another.
        /// </summary>
        public void Click(string handler)
        {
            Call(handler, null, EventArgs.Empty);
        }

        public string LogText
        {
            get { return File.ReadAllText(Log); }
        }

        /// <summary>
        /// Lets the window's timers and the reader thread's calls run until the condition holds.
        /// </summary>
        public void Pump(Func<bool> until, int milliseconds = 8000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!until())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs the action and returns the title and text of the box UserResetBoxOK shows after
        /// it, closing the box through the form's own Timer_Tick.
        /// </summary>
        public string ExpectBox(Action action)
        {
            string shown = null;
            System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer { Interval = 50 };
            watch.Tick += delegate
            {
                Form box = Get<Form>("resetBox");
                if (box != null && box.Visible)
                {
                    shown = box.Text + "|" + box.Controls[0].Text;
                    Call("Timer_Tick", watch, EventArgs.Empty);
                }
            };
            watch.Start();
            action();
            Pump(() => shown != null, 15000);
            return shown;
        }

        public void Dispose()
        {
            Thread reader = Get<Thread>("Read_Write_Thread");
            // A read waits for the device's next report; unplugged, it returns.
            Environment.SetEnvironmentVariable("HIDSP15_STUB_DEVICE", "none");
            reader.Abort();
            reader.Join();
            Form.Close();
            Form.Dispose();
            Application.DoEvents();
        }
    }
}
