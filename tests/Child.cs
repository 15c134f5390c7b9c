using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PlaceClient;
using Xunit;

/// <summary>
/// Each test runs its job in a new process of this exe, started as the program is (mono exe): so
/// Application.ExecutablePath lies beside the program's files (images/, b.txt, the stand-ins' data),
/// the map's static zoom and theme start fresh, and the forms live on one thread.
/// </summary>
public static class Child
{
	public static void Run(Action job)
	{
		ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" \"{2}\"",
			new Uri(typeof(Child).Assembly.CodeBase).LocalPath, job.Method.DeclaringType.FullName, job.Method.Name));
		start.UseShellExecute = false;
		start.RedirectStandardOutput = true;
		Process child = Process.Start(start);
		if (!child.WaitForExit(60000))
		{
			child.Kill();
			Assert.Fail("the job did not end within a minute");
		}
		Assert.True(child.ExitCode == 0, child.StandardOutput.ReadToEnd());
	}

	[STAThread]
	static int Main(string[] args)
	{
		Type type = typeof(Child).Assembly.GetType(args[0]);
		MethodInfo job = type.GetMethod(args[1], BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		try
		{
			job.Invoke(job.IsStatic ? null : Activator.CreateInstance(type, true), null);
			return 0;
		}
		catch (TargetInvocationException e)
		{
			Console.WriteLine(e.InnerException);
			return 1;
		}
	}

	/// <summary>Lets the forms paint and the timers tick for a while.</summary>
	public static void Pump(int milliseconds = 300)
	{
		DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
		while (DateTime.Now < end)
		{
			Application.DoEvents();
			Thread.Sleep(10);
		}
	}

	public static PlaceDlg Start()
	{
		PlaceDlg main = new PlaceDlg();
		main.Show();
		Pump();
		return main;
	}

	/// <summary>Clicks the menu item of that text (without its '&amp;') anywhere in the form's menu.</summary>
	public static void Click(Form form, string text)
	{
		Item(form, text).PerformClick();
		Pump();
	}

	public static MenuItem Item(Form form, string text)
	{
		MenuItem item = Find(form.Menu.MenuItems, text);
		Assert.True(item != null, "no menu item " + text);
		return item;
	}

	private static MenuItem Find(Menu.MenuItemCollection items, string text)
	{
		foreach (MenuItem item in items)
		{
			if (item.Text.Replace("&", "") == text)
				return item;
			MenuItem inner = Find(item.MenuItems, text);
			if (inner != null)
				return inner;
		}
		return null;
	}

	public static LocatorDlg OpenMap(PlaceDlg main)
	{
		Click(main, "My Position");
		return (LocatorDlg)main.locators[main.locators.Count - 1];
	}

	/// <summary>The users' location markers on the map, in the order paintPoints added them.</summary>
	public static List<UserControl> Markers(Form map)
	{
		List<UserControl> markers = new List<UserControl>();
		foreach (Control c in map.Controls)
		{
			if (c is UserControl && c.Tag != null)
				markers.Add((UserControl)c);
		}
		return markers;
	}

	/// <summary>Calls a non-public method, such as a handler or OnScroll, as the control would.</summary>
	public static void Call(object o, string name, params object[] args)
	{
		o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
		Pump();
	}

	public static Button Button(Form map, string name)
	{
		return (Button)map.Controls[name];
	}

	public static void Press(Form map, string name)
	{
		Button(map, name).PerformClick();
		Pump();
	}

	public static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	/// <summary>Runs act and returns the text of the message box it shows (closing it), or null.</summary>
	public static string Message(Action act)
	{
		string text = null;
		System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer();
		closer.Interval = 200;
		closer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f.GetType().Name == "MessageBoxForm")
				{
					text = Field<string>(f, "msgbox_text");
					f.Close();
					return;
				}
			}
		};
		closer.Start();
		act();
		closer.Stop();
		return text;
	}
}
