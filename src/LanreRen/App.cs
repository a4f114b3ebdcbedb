using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;

namespace LanreRen;

public class App : Application
{
	[GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
	[DebuggerNonUserCode]
	public void InitializeComponent()
	{
		base.StartupUri = new Uri("MainWindow.xaml", UriKind.Relative);
	}

	[System.STAThread]
	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
	public static void Main()
	{
		App app = new App();
		app.InitializeComponent();
		app.Run();
	}
}
