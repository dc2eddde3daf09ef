// Stand-in for the Silverlight runtime's application model, UI thread and browser bridge (see README).
// What the user would see from MessageBox.Show and HtmlPage.Window is printed as lines on standard output.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Threading;
using System.Windows.Browser;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application
    {
        public Application() { Current = this; }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using (Stream stream = Reflection.Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
                Markup.XamlReader.Load(component, Xml.Linq.XElement.Load(stream));
        }

        /// <summary>A relative URI names a file packaged beside the application's assembly; null when there is none.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = Path.Combine(AppContext.BaseDirectory, uriResource.OriginalString);
            return File.Exists(path) ? new StreamResourceInfo(File.OpenRead(path)) : null;
        }

        internal void OnStartup() { Startup?.Invoke(this, new StartupEventArgs()); }
        internal void OnExit() { Exit?.Invoke(this, EventArgs.Empty); }

        internal bool OnUnhandledException(Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(e);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex) { ExceptionObject = ex; }
        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public sealed class Deployment
    {
        public static Deployment Current { get; } = new Deployment();
        public Dispatcher Dispatcher { get; private set; }

        /// <summary>Host side: shows the page and starts the application on a new UI thread.</summary>
        public static void Start(Uri page, Func<Application> createApplication)
        {
            HtmlPage.Document = new HtmlDocument(page);
            Current.Dispatcher = new Dispatcher();
            Current.Dispatcher.BeginInvoke(() => createApplication().OnStartup());
        }

        /// <summary>Host side: ends the application and its UI thread.</summary>
        public static void Stop()
        {
            Current.Dispatcher.BeginInvoke(() => Application.Current.OnExit());
            Current.Dispatcher.WaitIdle();
            Current.Dispatcher.Stop();
        }
    }

    public static class MessageBox
    {
        /// <summary>
        /// This prints the text and returns nothing; Silverlight's MessageBox.Show shows a modal
        /// dialog and returns a MessageBoxResult.
        /// </summary>
        public static void Show(string messageBoxText) { Console.WriteLine("[MessageBox] " + messageBoxText); }
    }
}

namespace System.Windows.Threading
{
    /// <summary>The UI thread: runs queued work in order and is the SynchronizationContext of that thread.</summary>
    public class Dispatcher : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        int pending, operations;

        internal Dispatcher()
        {
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e)
                {
                    if (Application.Current == null || !Application.Current.OnUnhandledException(e))
                        Console.WriteLine("[Unhandled] " + e);
                }
                Interlocked.Decrement(ref pending);
            }
        }

        public bool CheckAccess() { return Thread.CurrentThread == thread; }

        /// <summary>
        /// This returns nothing; Silverlight's BeginInvoke returns a DispatcherOperation for the
        /// queued call.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            Interlocked.Increment(ref pending);
            queue.Add(a);
        }

        public override void Post(SendOrPostCallback d, object state) { BeginInvoke(() => d(state)); }
        public override SynchronizationContext CreateCopy() { return this; }
        public override void OperationStarted() { Interlocked.Increment(ref operations); }
        public override void OperationCompleted() { Interlocked.Decrement(ref operations); }

        /// <summary>Host side: waits until nothing is queued or running and no asynchronous operation is outstanding.</summary>
        public void WaitIdle()
        {
            DateTime until = DateTime.UtcNow.AddSeconds(30);
            while ((pending > 0 || operations > 0) && DateTime.UtcNow < until) Thread.Sleep(10);
        }

        internal void Stop() { queue.CompleteAdding(); }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream) { Stream = stream; }
        public Stream Stream { get; }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
        public static HtmlDocument Document { get; internal set; }
    }

    public class HtmlWindow
    {
        public void Navigate(Uri navigateToUri, string target) { Navigate(navigateToUri, target, ""); }
        public void Navigate(Uri navigateToUri, string target, string targetFeatures) { Console.WriteLine("[Navigate] " + navigateToUri + " " + target + " " + targetFeatures); }
        /// <summary>
        /// This prints the code without running it and returns nothing, whereas Silverlight's
        /// HtmlWindow.Eval runs the script in the page and returns its result.
        /// </summary>
        public void Eval(string code) { Console.WriteLine("[Eval] " + code); }
    }

    public class HtmlDocument
    {
        internal HtmlDocument(Uri documentUri)
        {
            DocumentUri = documentUri;
            foreach (string pair in documentUri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                QueryString[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
        }

        public Uri DocumentUri { get; }
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }
}

namespace System.ComponentModel.Composition
{
    public static class CompositionInitializer
    {
        /// <summary>Fills the part's imports from the exports of the application's assembly.</summary>
        public static void SatisfyImports(object part)
        {
            // Only the application's assembly is searched; Silverlight's CompositionInitializer
            // catalogs every assembly in the application package.
            var container = new CompositionContainer(new AssemblyCatalog(Windows.Application.Current.GetType().Assembly));
            container.SatisfyImportsOnce(part);
        }
    }
}
