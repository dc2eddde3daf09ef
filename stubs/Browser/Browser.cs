// Stand-in for the browser that hosts the plug-in (see README): given the page's URL it starts
// BingMapBrowser.App on the UI thread, then runs typed commands from standard input:
//   show                     the visual tree as text, each element with an index (#N)
//   click TARGET [X Y]       a button's Click; on the map, a MouseClick at viewport X,Y; else MouseLeftButtonDown
//   rightclick TARGET        MouseRightButtonDown
//   type TARGET TEXT         a text box's new text
//   select TARGET INDEX      a combo box's, list's or grid's selected item
//   quit                     ends the program, as the end of input does
// TARGET is an x:Name or #N from the last show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Maps.MapControl;

public static class Browser
{
    static readonly List<FrameworkElement> shown = new List<FrameworkElement>();
    static readonly string[] displayed = { "Text", "Content", "Center", "ZoomLevel", "Location", "Background", "Foreground", "SelectedIndex" };

    public static void Main(string[] args)
    {
        Run(new Uri(args[0]), Console.In);
    }

    public static void Run(Uri page, TextReader commands)
    {
        Deployment.Start(page, () => new BingMapBrowser.App());
        Dispatcher ui = Deployment.Current.Dispatcher;
        ui.WaitIdle();
        string line;
        while ((line = commands.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Trim().Split(' ', 3);
            ui.BeginInvoke(() => Execute(words));
            ui.WaitIdle();
        }
        Deployment.Stop();
    }

    static void Execute(string[] words)
    {
        if (words[0] == "show")
        {
            shown.Clear();
            Show(Application.Current.RootVisual, 0);
            return;
        }
        FrameworkElement target = words.Length > 1 ? Find(words[1]) : null;
        if (target == null)
        {
            Console.WriteLine("[Browser] no such command or element: " + string.Join(" ", words));
            return;
        }
        string argument = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "click":
                if (target is Map map && argument != "")
                {
                    double[] xy = argument.Split(' ').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    map.RaiseMouseClick(new Point(xy[0], xy[1]));
                }
                else if (target is Button button) button.RaiseClick();
                else target.RaiseMouseLeftButtonDown();
                break;
            case "rightclick": target.RaiseMouseRightButtonDown(); break;
            case "type": ((TextBox)target).Text = argument; break;
            case "select": ((Selector)target).SelectedIndex = int.Parse(argument); break;
            default: Console.WriteLine("[Browser] unknown command: " + words[0]); break;
        }
    }

    static FrameworkElement Find(string target)
    {
        if (target.StartsWith("#")) return int.TryParse(target.Substring(1), out int n) && n < shown.Count ? shown[n] : null;
        return Descendants((FrameworkElement)Application.Current.RootVisual).FirstOrDefault(e => e.Name == target);
    }

    static IEnumerable<FrameworkElement> Descendants(FrameworkElement element)
    {
        return new[] { element }.Concat(element.VisualChildren.OfType<FrameworkElement>().SelectMany(Descendants));
    }

    static void Show(UIElement element, int depth)
    {
        if (!(element is FrameworkElement e)) return;
        var line = new StringBuilder(new string(' ', depth * 2) + "#" + shown.Count + " " + e.GetType().Name + " " + e.Name);
        shown.Add(e);
        foreach (string name in displayed)
        {
            object value = e.GetType().GetProperty(name)?.GetValue(e);
            if (value != null && !(value is UIElement)) line.Append(" " + name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        object tip = ToolTipService.GetToolTip(e);
        if (tip != null) line.Append(" ToolTip=" + (tip is FrameworkElement f ? Texts(f) : tip));
        if (e.Visibility == Visibility.Collapsed) line.Append(" (hidden)");
        Console.WriteLine(line);
        foreach (UIElement child in e.VisualChildren) Show(child, depth + 1);
    }

    static string Texts(FrameworkElement element)
    {
        return string.Join(" ", Descendants(element).OfType<TextBlock>().Select(t => t.Text));
    }
}
