using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DataAccess;
using Helpers;

namespace Tests;

/// <summary>
/// Runs the program's windows on one thread with a message loop, as the program does, and answers its message boxes.
/// </summary>
internal static class Ui
{
    private static readonly Lazy<SynchronizationContext> Context = new Lazy<SynchronizationContext>(() =>
    {
        SynchronizationContext context = null;
        using ManualResetEventSlim ready = new ManualResetEventSlim();
        Thread thread = new Thread(() =>
        {
            context = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
            ready.Set();
            Application.Run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.Wait();
        return context;
    });

    /// <summary>
    /// The messages the program showed, and the answer it gets.
    /// </summary>
    public static List<string> Messages { get; } = new List<string>();
    public static DialogResult Answer { get; set; } = DialogResult.OK;

    public static void Run(Action action) => Run<object>(() => { action(); return null; });

    public static T Run<T>(Func<T> function)
    {
        T result = default;
        Exception error = null;
        Context.Value.Send(_ =>
        {
            try { result = function(); }
            catch (Exception e) { error = e; }
        }, null);
        if (error != null)
            throw new TargetInvocationException(error.Message, error);
        return result;
    }

    /// <summary>
    /// Runs the work on the windows' thread and waits for it to end.
    /// </summary>
    public static void Wait(Func<Task> work)
    {
        Task task = Run(work);
        if (!task.Wait(TimeSpan.FromSeconds(60)))
            throw new TimeoutException();
    }

    /// <summary>
    /// Starts the action without waiting, as a click that opens a dialog does.
    /// </summary>
    public static void Post(Action action) => Context.Value.Post(_ => action(), null);

    /// <summary>
    /// Waits until the open window of this type appears.
    /// </summary>
    public static T WaitFor<T>() where T : Form
    {
        T form = null;
        Until(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible)) != null);
        return form;
    }

    /// <summary>
    /// Waits until the condition holds on the windows' thread, as after a dialog's button its caller's work has run.
    /// </summary>
    public static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 600; i++)
        {
            if (Run(condition))
                return;
            Thread.Sleep(50);
        }
        throw new TimeoutException("The program did not finish its work.");
    }

    /// <summary>
    /// Settings for a program in the tests' folder: the stand-in database AppTests and the tests' company. The first
    /// call starts on an empty database.
    /// </summary>
    public static void Configure()
    {
        Feedback.ShowMessage = (message, buttons, icon) => { Messages.Add(message); return Answer; };
        _ = Company.Interface(DateTime.Today, DateTime.Today);
        AppConfig.Config = new AppConfig { SqlServer = "localhost", SqlDatabase = "AppTests", SqlUser = "sa", SqlPassword = "", AccpacCompany = Company.Id, AccpacUser = "ADMIN", AccpacPassword = "ADMIN", AccpacVersion = "67A" };
        AppConfig.Config.Save();
        if (!_configured)
            File.Delete(Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "AppTests.sqlite"));
        _configured = true;
    }

    private static bool _configured;

    /// <summary>
    /// Calls a private member of a window, as its control's event would.
    /// </summary>
    public static object Call(object target, string method, params object[] arguments) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, arguments);

    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
}
