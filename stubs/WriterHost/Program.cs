// Stand-in host: a small Windows Forms program that plays the blog editor's part for the plug-in,
// and no more. It loads the plug-ins in its Plugins folder, offers each insertable source in an
// Insert menu, keeps the inserted content items in a list, shows the source's sidebar editor for
// the selected item with that item's publish HTML, and writes every item's HTML to standard output
// on Publish.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WindowsLive.Writer.Api;

namespace WriterHost
{
  static class Program
  {
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      Application.Run(new HostForm());
    }
  }

  sealed class HostForm : Form
  {
    private readonly ListBox items = new ListBox();
    private readonly TextBox html = new TextBox();
    private readonly MenuStrip menu = new MenuStrip();
    private SmartContentSource source;
    private SmartContentEditor editor;

    public HostForm()
    {
      Text = "Writer Host";
      Size = new Size(900, 680);

      ToolStripMenuItem insert = new ToolStripMenuItem("Insert");
      foreach (string file in Directory.GetFiles(Path.Combine(Application.StartupPath, "Plugins"), "*.dll"))
      {
        foreach (Type type in Assembly.LoadFrom(file).GetExportedTypes())
        {
          WriterPluginAttribute plugin = (WriterPluginAttribute)Attribute.GetCustomAttribute(type, typeof(WriterPluginAttribute));
          InsertableContentSourceAttribute insertable = (InsertableContentSourceAttribute)Attribute.GetCustomAttribute(type, typeof(InsertableContentSourceAttribute));
          // Only the first type found with both attributes becomes the source and gets a menu
          // entry; later plug-in types are skipped, unlike the blog editor, which offers every
          // installed plug-in. This host also passes null where the editor supplies an editor site
          // and a publishing context.
          if (plugin == null || insertable == null || source != null)
          {
            continue;
          }
          source = (SmartContentSource)Activator.CreateInstance(type);
          ToolStripMenuItem item = new ToolStripMenuItem(insertable.MenuText, null, Insert_Click);
          Stream image = type.Assembly.GetManifestResourceStream(type, plugin.ImagePath);
          if (image != null)
          {
            item.Image = Image.FromStream(image);
          }
          insert.DropDownItems.Add(item);
        }
      }
      menu.Items.Add(insert);
      menu.Items.Add(new ToolStripMenuItem("Publish", null, Publish_Click));

      html.Multiline = true;
      html.ReadOnly = true;
      html.ScrollBars = ScrollBars.Both;
      html.WordWrap = false;
      html.Dock = DockStyle.Fill;
      items.Dock = DockStyle.Left;
      items.Width = 150;
      items.FormattingEnabled = true;
      items.Format += delegate(object sender, ListControlConvertEventArgs e) { e.Value = "Snippet " + (items.Items.IndexOf(e.ListItem) + 1); };
      items.SelectedIndexChanged += Items_SelectedIndexChanged;

      Controls.Add(html);
      Controls.Add(items);
      if (source != null)
      {
        editor = source.CreateEditor(null);
        if (editor != null)
        {
          editor.Dock = DockStyle.Right;
          editor.Visible = false;
          editor.ContentEdited += Editor_ContentEdited;
          Controls.Add(editor);
        }
      }
      Controls.Add(menu);
      MainMenuStrip = menu;
    }

    private void Insert_Click(object sender, EventArgs e)
    {
      SmartContent content = new SmartContent();
      if (source.CreateContent(this, content) == DialogResult.OK)
      {
        items.Items.Add(content);
        items.SelectedIndex = items.Items.Count - 1;
      }
    }

    private void Items_SelectedIndexChanged(object sender, EventArgs e)
    {
      SmartContent content = (SmartContent)items.SelectedItem;
      if (content != null && editor != null)
      {
        editor.Visible = true;
        editor.SelectedContent = content;
      }
      ShowHtml();
    }

    private void Editor_ContentEdited(object sender, EventArgs e)
    {
      ShowHtml();
    }

    private void ShowHtml()
    {
      SmartContent content = (SmartContent)items.SelectedItem;
      html.Text = content == null ? "" : source.GeneratePublishHtml(content, null);
    }

    private void Publish_Click(object sender, EventArgs e)
    {
      foreach (SmartContent content in items.Items)
      {
        Console.WriteLine(source.GeneratePublishHtml(content, null));
      }
    }
  }
}
