using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// Answers the modal dialogs that the program opens next, one answer each in turn, as a user
        /// would; a dialog left over is cancelled, so a broken job fails instead of hanging.
        /// </summary>
        public void Answer(params Action<Form>[] answers)
        {
            foreach (Action<Form> answer in answers)
                this.answers.Enqueue(answer);
            if (dialogTimer != null)
                return;
            Form last = null;
            dialogTimer = new Timer();
            dialogTimer.Interval = 50;
            dialogTimer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && f != last);
                if (dialog != null)
                {
                    last = dialog;
                    if (this.answers.Count > 0)
                        this.answers.Dequeue()(dialog);
                    else
                        Click(dialog, "Cancel");
                }
            };
            dialogTimer.Start();
        }
        readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        Timer dialogTimer;

        public static void Click(Control dialog, string text)
        {
            foreach (Control c in dialog.Controls)
            {
                if (c is Button && c.Text == text)
                    ((Button)c).PerformClick();
                else
                    Click(c, text);
            }
        }

        /// <summary>Types a file name into a file dialog and confirms it.</summary>
        public static void FileName(Form dialog, string path)
        {
            dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            Click(dialog, dialog.Text == "Save As" ? "Save" : "Open");
        }

        public void Dispose()
        {
            if (dialogTimer != null)
                dialogTimer.Dispose();
            MainForm.projectModified = false;
            Form.Close();
            Form.Dispose();
        }
    }
}
