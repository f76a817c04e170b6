using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace ParticleGenerator.Tests
{
    /// <summary>
    /// MainForm created and shown as Program.Main does, with its settings folder in a fresh
    /// APPDATA; private members are reached by name.
    /// </summary>
    public sealed class App : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        public readonly MainForm Form;
        public readonly string Dir;

        public App() : this(NewSettingsFolder())
        {
        }

        /// <summary>Starts the program on an existing APPDATA folder (its ShowDirector settings).</summary>
        public App(string appData)
        {
            Dir = appData;
            Environment.SetEnvironmentVariable("APPDATA", appData);
            Form = new MainForm();
            Form.Show();
            Application.DoEvents();
        }

        public static string NewSettingsFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pgtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "ShowDirector"));
            return dir;
        }

        public string File(string name)
        {
            return Path.Combine(Dir, name);
        }

        public T Get<T>(string name)
        {
            return (T)typeof(MainForm).GetField(name, Any).GetValue(Form);
        }

        public void Set(string name, object value)
        {
            typeof(MainForm).GetField(name, Any).SetValue(Form, value);
        }

        public object Call(string name, params object[] args)
        {
            try
            {
                return typeof(MainForm).GetMethod(name, Any).Invoke(Form, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Clicks a main-menu entry by its tool key.</summary>
        public void Menu(string key)
        {
            Get<UltraToolbarsManager>("ultraToolbarsManager1").Tools[key].MenuItem.PerformClick();
            Application.DoEvents();
        }

        public void Dispose()
        {
            MainForm.projectModified = false;
            Form.Close();
            Form.Dispose();
        }
    }
}
