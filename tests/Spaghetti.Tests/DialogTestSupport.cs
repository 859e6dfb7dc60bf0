using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using HI.Common.Configuration;

/// <summary>
/// Shared by the dialog tests: a configuration in a temp folder, the private controls and handlers
/// of the forms, and answering the modal dialogs that a handler opens.
/// </summary>
internal static class DialogTestSupport
{
    public static string NewTempDirectory()
    {
        string path = Path.Combine(Path.GetTempPath(), "spaghetti-dialogs-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>
    /// A fresh configuration that saves to config.xml in a new temp folder, made the instance.
    /// </summary>
    public static SpaghettiConfiguration NewConfiguration(out string path)
    {
        path = Path.Combine(NewTempDirectory(), "config.xml");
        SpaghettiConfiguration configuration = SpaghettiConfiguration.Load(path);
        SpaghettiConfiguration.Instance = configuration;
        return configuration;
    }

    public static T Field<T>(object target, string name)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null)
                return (T)field.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    public static object Call(object target, string name, params object[] args)
    {
        MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        try
        {
            return method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    /// <summary>
    /// Answers the next modal dialog of type T that a handler shows: a timer, ticking in the
    /// dialog's own message loop, hands the dialog to answer, which fills it in and clicks its
    /// button. A dialog still open after ten seconds is closed, so a test cannot hang on it.
    /// Dispose the result once the handler has returned.
    /// </summary>
    public static IDisposable Answer<T>(Action<T> answer) where T : Form
    {
        Timer timer = new Timer();
        timer.Interval = 20;
        int ticks = 0;
        timer.Tick += (sender, e) =>
        {
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms)
                forms.Add(form);
            foreach (Form form in forms)
            {
                T dialog = form as T;
                if (dialog != null && dialog.Visible && dialog.Modal)
                {
                    timer.Stop();
                    answer(dialog);
                    return;
                }
            }
            if (++ticks > 500)
            {
                timer.Stop();
                foreach (Form form in forms)
                {
                    if (form.Modal)
                        form.Close();
                }
            }
        };
        timer.Start();
        return timer;
    }

    public static void Click(object form, string buttonField)
    {
        Field<Button>(form, buttonField).PerformClick();
    }
}
