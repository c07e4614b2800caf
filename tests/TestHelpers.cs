namespace Protocol_Builder.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    internal static class TestHelpers
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Calls a form's own (private) handler, as its button or control would.
        /// </summary>
        public static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, AnyInstance).Invoke(target, args);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, AnyInstance).GetValue(target);
        }

        /// <summary>
        /// An empty folder under the temporary path, given as an absolute path so that
        /// MONO_IOMAP maps the generators' backslashes into it.
        /// </summary>
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pb-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Every 100 ms, hands each open form whose type is named typeName to handle, so that a
        /// modal dialog or message box shown by the code under test gets answered.
        /// </summary>
        public static Timer WhenShown(string typeName, Action<Form> handle)
        {
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name == typeName && form.Visible)
                    {
                        handle(form);
                        return;
                    }
                }
            };
            timer.Start();
            return timer;
        }
    }
}
