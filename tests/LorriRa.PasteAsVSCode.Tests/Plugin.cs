using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using Xunit;

// The clipboard, the saved defaults and the forms are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorriRa.PasteAsVSCode.Tests
{
  /// <summary>
  /// Drives the plug-in the way the host does: the public source, the content item and the
  /// sidebar editor that CreateEditor returns, shown in a form.
  /// </summary>
  sealed class Plugin : IDisposable
  {
    internal const string Nbsp = "\u00A0";
    internal static readonly PasteAsVSCode Source = new PasteAsVSCode();
    internal readonly Form Form = new Form();
    internal readonly SmartContentEditor Editor;
    internal int Edits;

    internal Plugin()
    {
      Editor = Source.CreateEditor(null);
      Editor.ContentEdited += delegate { Edits++; };
      Form.Controls.Add(Editor);
      Form.Show();
    }

    /// <summary>RTF as a code editor copies it: font and colour tables, then the lines.</summary>
    internal static string Rtf(params string[] lines)
    {
      return @"{\rtf\ansi\ansicpg1252\uc1\deff0{\fonttbl{\f0\fnil\fcharset0\fprq1 Consolas;}}" +
        @"{\colortbl;\red0\green0\blue255;\red255\green255\blue255;\red0\green0\blue0;\red0\green128\blue0;}" +
        "\r\n" + @"\f0\fs20 " + string.Join("\\par \r\n", lines) + "}";
    }

    /// <summary>Inserts the RTF from the clipboard; each "Name=Value" is then stored in the item.</summary>
    internal static SmartContent Insert(string rtf, params string[] options)
    {
      Clipboard.SetText(rtf, TextDataFormat.Rtf);
      SmartContent content = new SmartContent();
      Assert.Equal(DialogResult.OK, Source.CreateContent(null, content));
      foreach (string option in options)
      {
        string[] pair = option.Split(new[] { '=' }, 2);
        content[pair[0]] = pair[1];
      }
      return content;
    }

    internal static string Html(SmartContent content)
    {
      return Source.GeneratePublishHtml(content, null);
    }

    internal static string Html(string rtf, params string[] options)
    {
      return Html(Insert(rtf, options));
    }

    /// <summary>Runs the call and closes the message box it shows; returns the box's text.</summary>
    internal static string CloseMessageBox(Action action)
    {
      string text = null;
      using (Timer timer = new Timer { Interval = 200 })
      {
        timer.Tick += delegate
        {
          foreach (Form form in Application.OpenForms)
          {
            if (form.GetType().FullName.Contains("MessageBox"))
            {
              text = form.Text;
              form.Close();
              break;
            }
          }
        };
        timer.Start();
        action();
      }
      return text;
    }

    internal T Get<T>(string name) where T : Control
    {
      return (T)Editor.Controls.Find(name, true)[0];
    }

    /// <summary>Fires the box's Validating as leaving it would; returns whether it was cancelled.</summary>
    internal bool Validate(string name)
    {
      CancelEventArgs e = new CancelEventArgs();
      typeof(Control).GetMethod("OnValidating", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Get<TextBox>(name), new object[] { e });
      return e.Cancel;
    }

    public void Dispose()
    {
      Form.Dispose();
    }
  }
}
