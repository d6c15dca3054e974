using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DRAMELIO.Frame.Access;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Info;
using Xunit;

// Support shared by the desktop tests: one UI thread for every window, expected dialogs answered in order, a private
// workspace for AppInfo and its databases, and reflection to reach designer fields and handlers.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs test bodies on one long-lived STA thread (all windows live there) and answers the dialogs a test expects.</summary>
public static class DesktopUi
{
    private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
    private static readonly Queue<KeyValuePair<Type, Action<Form>>> Expected = new Queue<KeyValuePair<Type, Action<Form>>>();
    private static readonly List<string> Unexpected = new List<string>();
    private static readonly HashSet<Form> Handled = new HashSet<Form>();
    private static System.Windows.Forms.Timer _timer;
    private static DateTime _strayFrom = DateTime.MaxValue;

    static DesktopUi()
    {
        var thread = new Thread(() => { foreach (var a in Work.GetConsumingEnumerable()) a(); }) { IsBackground = true, Name = "DesktopUi" };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    /// <summary>Runs the body on the UI thread; fails if an expected dialog never came or an unexpected message box showed.</summary>
    public static void Run(Action body)
    {
        Exception error = null;
        var done = new ManualResetEventSlim();
        Work.Add(() =>
        {
            try
            {
                Expected.Clear(); Unexpected.Clear(); Handled.Clear();
                StartTimer();
                body();
                Application.DoEvents();
                if (Expected.Count > 0) throw new Xunit.Sdk.XunitException(Expected.Count + " expected dialog(s) did not show");
                if (Unexpected.Count > 0) throw new Xunit.Sdk.XunitException("unexpected message box: " + string.Join(" | ", Unexpected));
            }
            catch (Exception e) { error = e; }
            finally
            {
                _timer?.Stop();
                foreach (var f in Application.OpenForms.Cast<Form>().ToList()) { try { f.Close(); f.Dispose(); } catch (Exception) { } }
                done.Set();
            }
        });
        if (!done.Wait(TimeSpan.FromSeconds(40))) throw new TimeoutException("UI thread did not finish");
        if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
    }

    /// <summary>Expects a form of type T to show (next in order) and acts on it.</summary>
    public static void Expect<T>(Action<T> act) where T : Form
    {
        Expected.Enqueue(new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f)));
    }

    /// <summary>A fresh timer: a timer does not tick again while its own handler runs, and an answer may open further dialogs.</summary>
    private static void StartTimer()
    {
        _timer?.Stop();
        _timer?.Dispose();
        _timer = new System.Windows.Forms.Timer { Interval = 50 };
        _timer.Tick += (s, e) => Tick();
        _timer.Start();
    }

    /// <summary>Expects a message box and presses the button with that result; its text goes to texts when given.</summary>
    public static void ExpectMessage(DialogResult answer, List<string> texts = null)
    {
        Expect<XtraMessageBoxForm>(f =>
        {
            texts?.Add(f.Args.Text);
            f.Controls.Find("button" + answer, true).OfType<Button>().Single().PerformClick();
        });
    }

    private static void Tick()
    {
        var shown = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !Handled.Contains(f)).ToList();
        if (Expected.Count > 0)
        {
            var form = shown.LastOrDefault();
            if (form != null && Expected.Peek().Key.IsInstanceOfType(form))
            {
                Handled.Add(form);
                var act = Expected.Dequeue().Value;
                _strayFrom = DateTime.MaxValue;
                StartTimer();
                try { act(form); }
                catch (Exception e) { Unexpected.Add("dialog handler failed: " + e); form.Close(); }
                return;
            }
        }
        // A message box nobody expects is noted and closed after a while, so a test fails instead of hanging.
        var stray = shown.OfType<XtraMessageBoxForm>().FirstOrDefault();
        if (stray == null) { _strayFrom = DateTime.MaxValue; return; }
        if (_strayFrom == DateTime.MaxValue) _strayFrom = DateTime.Now;
        if ((DateTime.Now - _strayFrom).TotalSeconds < 3) return;
        Unexpected.Add(stray.Args.Text);
        Handled.Add(stray);
        stray.DialogResult = DialogResult.Cancel;
        _strayFrom = DateTime.MaxValue;
    }

    /// <summary>Designer field or other private field of an object.</summary>
    public static T Field<T>(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new MissingFieldException(o.GetType().Name, name);
    }

    /// <summary>Calls a private method (an event handler) of an object.</summary>
    public static object Call(object o, string name, params object[] args)
    {
        try { return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
    }

    /// <summary>The main window (141 FrmMain), built as Program.Main does after the licence check, and shown.</summary>
    public static Form MainWindow()
    {
        var form = (Form)Activator.CreateInstance(Type.GetType("DRAMELIO.Frame.Main.FrmMain, DRAMELIO", true), true);
        form.Show();
        Application.DoEvents();
        return form;
    }

    /// <summary>A screen of the main window by its navigation caption (FrmMain.ShowScreen, as its entry's click does).</summary>
    public static Control ShowScreen(Form main, string caption) =>
        (Control)main.GetType().GetMethod("ShowScreen", new[] { typeof(string) }).Invoke(main, new object[] { caption });

    /// <summary>Presses a navigation command of the main window (its button in the navigation bar).</summary>
    public static void Command(Form main, string caption)
    {
        Application.DoEvents();
        All(main).OfType<RadioButton>().Single(b => b.Text == caption).PerformClick();
    }

    /// <summary>The control and every control inside it.</summary>
    public static IEnumerable<Control> All(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All));

    /// <summary>A shown host form holding the control (docked), as the main window would hold it.</summary>
    public static Form Host(Control control)
    {
        var form = new XtraForm { Width = 800, Height = 600, StartPosition = FormStartPosition.Manual };
        control.Dock = DockStyle.Fill;
        form.Controls.Add(control);
        form.Show();
        Application.DoEvents();
        return form;
    }
}

/// <summary>AppInfo and the user and scheme databases in a fresh temporary workspace.</summary>
public static class DesktopEnv
{
    /// <summary>Sets AppInfo up for the project type, points its workspace and database folders at a new temporary folder and creates the databases.</summary>
    public static string Init(EnumProjectType projectType = EnumProjectType.Base)
    {
        new AppInfo(projectType);
        var root = Path.Combine(Path.GetTempPath(), "DesktopTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        typeof(AppInfo).GetProperty(nameof(AppInfo.WorkspaceDir)).SetValue(null, root + Path.DirectorySeparatorChar);
        AppInfo.DatabaseDir = root + Path.DirectorySeparatorChar;
        DbTool.UpdateUserDb();
        DbTool.UpdateServerDb();
        return root;
    }
}
