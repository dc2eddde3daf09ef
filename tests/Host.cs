using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the program as a user does: App in the stand-in browser against the CRM server stand-in.</summary>
static class Host
{
    public const string Config = "/WebResources/map.html?data=new_BingMapConfig.xml";
    static readonly string Server = StartServer();

    static string StartServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        CrmServer.Start("http://127.0.0.1:" + port + "/");
        return "http://127.0.0.1:" + port + "/org";
    }

    /// <summary>
    /// Starts the page with the map key given, runs the commands, and returns what was printed. In a
    /// command, {text} stands for #N of the element whose line in the last show holds that text.
    /// Started, if given, runs on the UI thread once the start is done, and what it begins ends before the first command.
    /// </summary>
    public static string Run(string commands, string page = Config, string key = "test-key", Action started = null)
    {
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "BingMapKeys.xml"), "<BingMapKeys><Key>" + key + "</Key></BingMapKeys>");
        var output = new StringWriter();
        return Capture(output, () => Browser.Run(new Uri(Server + page), new Script(commands, output, started)));
    }

    public static string Capture(StringWriter output, Action action)
    {
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    sealed class Script : TextReader
    {
        readonly StringReader commands;
        readonly StringWriter output;
        Action started;

        public Script(string commands, StringWriter output, Action started)
        {
            this.commands = new StringReader(commands);
            this.output = output;
            this.started = started;
        }

        public override string ReadLine()
        {
            if (started != null)
            {
                Deployment.Current.Dispatcher.BeginInvoke(started);
                Deployment.Current.Dispatcher.WaitIdle();
                started = null;
            }
            string shown = output.ToString();
            shown = shown.Substring(Math.Max(0, shown.LastIndexOf("#0 MainPage")));
            return Regex.Replace(commands.ReadLine() ?? "quit", @"\{(.+?)\}", m => Regex.Match(shown, @"(#\d+) [^\n]*" + Regex.Escape(m.Groups[1].Value)).Groups[1].Value);
        }
    }

    /// <summary>A configuration web resource of the test's own, served by the CRM stand-in: the sample with a change.</summary>
    public static string Variant(string name, string pattern, string replacement)
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "WebResources");
        string sample = File.ReadAllText(Path.Combine(folder, "new_BingMapConfig.xml"));
        File.WriteAllText(Path.Combine(folder, name), Regex.Replace(sample, pattern, replacement, RegexOptions.Singleline));
        return "/WebResources/map.html?data=" + name;
    }

    /// <summary>The sample configuration without its accounts.</summary>
    public static string ContactsOnly()
    {
        return Variant("test_contacts.xml", "<entity name=\"account\" displayname.*?(?=<entity name=\"contact\" displayname)", "");
    }

    public static object Call(Type type, string method, object target, params object[] args)
    {
        return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance).Invoke(target, args);
    }
}
