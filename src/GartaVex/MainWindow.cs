using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using Microsoft.Win32;

namespace GartaVex;

public class MainWindow : Window, IComponentConnector
{
	private bool debugMode;

	internal Label Step1Label;

	internal ComboBox ProgramComboBox;

	internal Label Step2Label;

	internal Button UninstallButton;

	internal Label Step3Label;

	internal Button DeleteDataButton;

	internal Label Step4Label;

	internal Button ClearCacheButton;

	internal Label StatusLabel;

	internal ScrollViewer StatusScrollViewer;

	internal RichTextBox StatusRichTextBox;

	private bool _contentLoaded;

	public MainWindow()
	{
		InitializeComponent();
	}

	private void ProgramComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		string selectedProgram = (ProgramComboBox.SelectedItem as ComboBoxItem)?.Content?.ToString();
		if (!string.IsNullOrEmpty(selectedProgram))
		{
			UpdateStatus("Steg 1: Programmet har valts. Du kan nu gå vidare till steg 2.", true);
			UninstallButton.IsEnabled = true;
		}
		else
		{
			UpdateStatus("Inget program har valts.");
			UninstallButton.IsEnabled = false;
		}
	}

	private void UninstallButton_Click(object sender, RoutedEventArgs e)
	{
		string selectedProgram = (ProgramComboBox.SelectedItem as ComboBoxItem)?.Content?.ToString();
		if (string.IsNullOrEmpty(selectedProgram))
		{
			UpdateStatus("Steg 2: Välj ett program från listan innan du fortsätter.", true);
			return;
		}
		if (IsProgramRunning(selectedProgram))
		{
			MessageBox.Show(selectedProgram + " körs just nu. Stäng programmet innan du försöker avinstallera det.", "Program Körs", MessageBoxButton.OK, MessageBoxImage.Exclamation);
			UpdateStatus("Steg 2: " + selectedProgram + " körs fortfarande. Stäng det och försök igen.", true);
			return;
		}
		UpdateStatus("Steg 2: Försöker avinstallera programmet...", true);
		if (UninstallProgram(selectedProgram))
		{
			UpdateStatus(selectedProgram + " har avinstallerats framgångsrikt. Du kan nu gå vidare till steg 3.");
			DeleteDataButton.IsEnabled = true;
		}
		else
		{
			UpdateStatus("Programmet " + selectedProgram + " är redan avinstallerat eller hittades inte. Du kan gå vidare till steg 3.");
			DeleteDataButton.IsEnabled = true;
		}
	}

	private bool IsProgramRunning(string appName)
	{
		foreach (Process process in Process.GetProcesses())
		{
			if ((!string.IsNullOrEmpty(process.MainWindowTitle) && process.MainWindowTitle.Equals(appName, StringComparison.OrdinalIgnoreCase)) || (!string.IsNullOrEmpty(process.ProcessName) && process.ProcessName.Equals(appName, StringComparison.OrdinalIgnoreCase)))
			{
				return true;
			}
		}
		return false;
	}

	private void DeleteDataButton_Click(object sender, RoutedEventArgs e)
	{
		UpdateStatus("Steg 3: Raderar DATA-katalogen...", true);
		MessageBoxResult result = MessageBox.Show("Detta kommer att radera hela DATA-katalogen för alla ClickOnce-program. Detta kan inte ångras! Vill du fortsätta?", "Bekräfta radering av DATA", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
		if (result != MessageBoxResult.Yes)
		{
			UpdateStatus("Steg 3: Radering avbröts av användaren.");
			ClearCacheButton.IsEnabled = true;
		}
		else
		{
			if (DeleteDataFolder())
			{
				UpdateStatus("Steg 3: DATA-katalogen har raderats framgångsrikt. Du kan nu gå vidare till steg 4.");
			}
			else
			{
				UpdateStatus("Steg 3: DATA-katalogen hittades inte eller kunde inte raderas. Du kan ändå gå vidare till steg 4.");
			}
			ClearCacheButton.IsEnabled = true;
		}
	}

	private void ClearCacheButton_Click(object sender, RoutedEventArgs e)
	{
		UpdateStatus("Steg 4", true);
		try
		{
			Process process = new Process
			{
				StartInfo = new ProcessStartInfo
				{
					FileName = "rundll32.exe",
					Arguments = "dfshim.dll,CleanOnlineAppCache",
					UseShellExecute = false,
					CreateNoWindow = true
				}
			};
			process.Start();
			process.WaitForExit();
			UpdateStatus("ClickOnce-cachen har rensats framgångsrikt.");
			ClearCacheButton.IsEnabled = false;
		}
		catch (Exception ex)
		{
			UpdateStatus("Fel vid rensning av ClickOnce-cachen: " + ex.Message);
		}
	}

	private bool UninstallProgram(string appName)
	{
		string uninstallRegistryKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
		using RegistryKey key = Registry.CurrentUser.OpenSubKey(uninstallRegistryKey);
		if (key == null)
		{
			UpdateStatus("Hittade inte avinstallationsregisternyckeln.");
			return false;
		}
		foreach (string subKeyName in key.GetSubKeyNames())
		{
			using RegistryKey subKey = key.OpenSubKey(subKeyName);
			string displayName = subKey?.GetValue("DisplayName") as string;
			string uninstallString = subKey?.GetValue("UninstallString") as string;
			if (string.IsNullOrEmpty(displayName) || !displayName.Equals(appName, StringComparison.OrdinalIgnoreCase))
			{
				continue;
			}
			if (!string.IsNullOrEmpty(uninstallString))
			{
				try
				{
					UpdateStatus("Avinstallerar " + appName + "...");
					Process process = new Process
					{
						StartInfo = new ProcessStartInfo
						{
							FileName = "cmd.exe",
							Arguments = "/C \"" + uninstallString + "\"",
							UseShellExecute = false,
							CreateNoWindow = true
						}
					};
					process.Start();
					process.WaitForExit();
					if (process.ExitCode == 0)
					{
						if (IsProgramStillInstalled(appName))
						{
							UpdateStatus("Avinstallationen misslyckades. " + appName + " är fortfarande installerat.");
							return false;
						}
						UpdateStatus(appName + " har avinstallerats framgångsrikt.");
						return true;
					}
					UpdateStatus($"Avinstallationen av {appName} misslyckades med kod: {process.ExitCode}.");
					return false;
				}
				catch (Exception ex)
				{
					UpdateStatus("Fel vid avinstallation av " + appName + ": " + ex.Message);
					return false;
				}
			}
			UpdateStatus("Hittade ingen UninstallString för " + appName + ".");
			return false;
		}
		UpdateStatus("Inget program hittades i registret för " + appName + ".");
		return false;
	}

	private bool IsProgramStillInstalled(string appName)
	{
		string uninstallRegistryKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
		using RegistryKey key = Registry.CurrentUser.OpenSubKey(uninstallRegistryKey);
		if (key == null)
		{
			return false;
		}
		foreach (string subKeyName in key.GetSubKeyNames())
		{
			using RegistryKey subKey = key.OpenSubKey(subKeyName);
			if (subKey?.GetValue("DisplayName") is string displayName && !string.IsNullOrEmpty(displayName) && displayName.Equals(appName, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	private bool DeleteDataFolder()
	{
		try
		{
			string dataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Apps\\2.0");
			if (Directory.Exists(dataFolderPath))
			{
				Directory.Delete(dataFolderPath, recursive: true);
				if (debugMode)
				{
					UpdateStatus("DATA-katalogen raderades framgångsrikt.");
				}
				return true;
			}
			UpdateStatus("DATA-katalogen hittades inte.");
			return false;
		}
		catch (Exception ex)
		{
			UpdateStatus("Fel vid rensning av DATA-katalogen: " + ex.Message);
			return false;
		}
	}

	private void UpdateStatus(string message, bool isStepHeader = false)
	{
		Paragraph paragraph = new Paragraph
		{
			Margin = new Thickness(0),
			Padding = new Thickness(0)
		};
		if (isStepHeader)
		{
			paragraph.Inlines.Add(new Bold(new Run(message + " ")));
		}
		else
		{
			paragraph.Inlines.Add(new Run(message));
		}
		StatusRichTextBox.Document.Blocks.Add(paragraph);
		StatusScrollViewer.ScrollToEnd();
	}

	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
	public void InitializeComponent()
	{
		if (!_contentLoaded)
		{
			_contentLoaded = true;
			Uri resourceLocater = new Uri("/GartaVex;component/mainwindow.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocater);
		}
	}

	[DebuggerNonUserCode]
	[GeneratedCode("PresentationBuildTasks", "9.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	void IComponentConnector.Connect(int connectionId, object target)
	{
		switch (connectionId)
		{
		case 1:
			Step1Label = (Label)target;
			break;
		case 2:
			ProgramComboBox = (ComboBox)target;
			ProgramComboBox.SelectionChanged += ProgramComboBox_SelectionChanged;
			break;
		case 3:
			Step2Label = (Label)target;
			break;
		case 4:
			UninstallButton = (Button)target;
			UninstallButton.Click += UninstallButton_Click;
			break;
		case 5:
			Step3Label = (Label)target;
			break;
		case 6:
			DeleteDataButton = (Button)target;
			DeleteDataButton.Click += DeleteDataButton_Click;
			break;
		case 7:
			Step4Label = (Label)target;
			break;
		case 8:
			ClearCacheButton = (Button)target;
			ClearCacheButton.Click += ClearCacheButton_Click;
			break;
		case 9:
			StatusLabel = (Label)target;
			break;
		case 10:
			StatusScrollViewer = (ScrollViewer)target;
			break;
		case 11:
			StatusRichTextBox = (RichTextBox)target;
			break;
		default:
			_contentLoaded = true;
			break;
		}
	}
}
