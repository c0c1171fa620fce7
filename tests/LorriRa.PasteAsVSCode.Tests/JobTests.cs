/*
 * End-to-end checks of the plug-in through the Plugin helpers. Each test inserts clipboard RTF
 * into a new SmartContent through the one static Source, stores options as strings and reads the
 * publish HTML; sidebar tests change the editor's controls. The clipboard, that Source and the
 * saved defaults are shared, so the defaults test puts them back.
 */
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using Xunit;
using static LorriRa.PasteAsVSCode.Tests.Plugin;

namespace LorriRa.PasteAsVSCode.Tests
{
  public class JobTests
  {
    /// <summary>
    /// Colour-table entry 1 is red0 green0 blue255, so \cf1 gives #0000ff for "public"; \cf3 is
    /// black; the second line is an escaped brace.
    /// </summary>
    static readonly string Code = Rtf(@"\cf1 public\cf3  Foo", @"\{");

    [Fact]
    public void Insert_PublishesColouredTitledNumberedAlternatingLines()
    {
      // With no options stored the defaults show: the title, numbering from 1, a white background,
      // and the #f3f3f3 shade on the second, even line only.
      string html = Html(Code);

      Assert.Contains("<span style=\"color:#0000ff\">public</span><span style=\"color:#000000\"> Foo</span>", html);
      Assert.Contains(">Code Snippet</div>", html);
      Assert.Contains("<ol start=\"1\" style=\"background: #ffffff; margin: 0 0 0 2em;", html);
      Assert.Contains("<li><span", html);
      Assert.Contains("<li style=\"background: #f3f3f3\"><span style=\"color:#000000\">{</span></li>", html);
    }

    [Fact]
    public void Insert_WithoutRtf_ShowsMessageCancelsAndStoresNothing()
    {
      Clipboard.Clear();
      SmartContent none = new SmartContent();
      // Starting at None lets the Cancel check prove the call returned; CloseMessageBox gives back
      // only the box's caption.
      DialogResult result = DialogResult.None;
      Assert.Equal("Paste As VS Code", CloseMessageBox(() => result = Source.CreateContent(null, none)));
      Assert.Equal(DialogResult.Cancel, result);
      // A cancelled insert leaves the item untouched.
      Assert.Empty(none.SubPropertyNames);
      Assert.Null(none["ClipboardRtf"]);

      Clipboard.SetData(DataFormats.Rtf, "");
      SmartContent empty = new SmartContent();
      CloseMessageBox(() => result = Source.CreateContent(null, empty));
      Assert.Equal(DialogResult.Cancel, result);
      Assert.Null(empty["ClipboardRtf"]);
    }

    [Fact]
    public void Publish_TakesStoredOptions_AndRegeneratesOnlyAfterAnOptionChanged()
    {
      // MaxHeight=2 is expected as max-height 200px, and WrapLines=False as white-space: nowrap.
      SmartContent content = Insert(Code, "TitleBlock=False", "MaxHeight=2", "WrapLines=False");
      string html = Html(content);
      Assert.DoesNotContain("Code Snippet", html);
      Assert.Contains("<div style=\"background: #ddd; max-height: 200px; overflow: auto\">", html);
      Assert.Contains("white-space: nowrap\">", html);

      // Changing the stored RTF directly must not change the output until an option changes
      // through the sidebar.
      content["ClipboardRtf"] = Rtf("changed");
      Assert.Equal(html, Html(content));

      using (Plugin plugin = new Plugin())
      {
        plugin.Editor.SelectedContent = content;
        plugin.Get<CheckBox>("checkBoxTitleBlock").Checked = true;
      }
      html = Html(content);
      Assert.Contains("changed", html);
      Assert.Contains("Code Snippet", html);
    }

    [Fact]
    public void Sidebar_ShowsSelectedOptions_AndStoresAChangeAsOneEdit()
    {
      // BackgroundColour holds the index of the combo-box entry.
      SmartContent content = Insert(Code, "LineNumbers=False", "BackgroundColour=5", "TitleBlockText=Mine");
      using (Plugin plugin = new Plugin())
      {
        plugin.Editor.SelectedContent = content;
        Assert.False(plugin.Get<CheckBox>("checkBoxLineNumbers").Checked);
        Assert.False(plugin.Get<TextBox>("textBoxLineNumbersStart").Enabled);
        Assert.True(plugin.Get<CheckBox>("checkBoxAlternatingLines").Checked);
        Assert.Equal(5, plugin.Get<ComboBox>("comboBoxBackgroundColour").SelectedIndex);
        Assert.Equal("Mine", plugin.Get<TextBox>("textBoxTitleBlockText").Text);
        // Selecting the item fills the controls without raising ContentEdited.
        Assert.Equal(0, plugin.Edits);

        // One checkbox change raises one edit and stores "False".
        plugin.Get<CheckBox>("checkBoxAlternatingLines").Checked = false;
        Assert.Equal(1, plugin.Edits);
        Assert.Equal("False", content["AlternatingLines"]);
        Assert.DoesNotContain("<li style=", Html(content));
      }
    }

    [Fact]
    public void CustomColour_ButtonOnlyForCustom_AndColourReachesHtml()
    {
      SmartContent content = Insert(Code);
      using (Plugin plugin = new Plugin())
      {
        plugin.Editor.SelectedContent = content;
        ComboBox colours = plugin.Get<ComboBox>("comboBoxBackgroundColour");
        Button custom = plugin.Get<Button>("buttonCustomBackgroundColour");
        Assert.False(custom.Enabled);

        colours.SelectedIndex = colours.Items.Count - 1;
        Assert.True(custom.Enabled);
        string html = Html(content);
        // Even-line shade of #c00000: 0xC0 less 12 gives 0xB4, while each 0x00 channel gets 12
        // added, giving #b40c0c.
        Assert.Contains("<ol start=\"1\" style=\"background: #c00000;", html);
        // A channel that would go below zero is lightened instead.
        Assert.Contains("<li style=\"background: #b40c0c\">", html);

        colours.SelectedIndex = 0;
        Assert.False(custom.Enabled);
      }
    }

    [Fact]
    public void SaveAsDefaults_NextInsertedItemTakesTheSavedOptions()
    {
      // before keeps the unchanged defaults, so saving from it in the finally block restores them
      // for the other tests.
      SmartContent before = Insert(Code);
      using (Plugin plugin = new Plugin())
      {
        try
        {
          plugin.Editor.SelectedContent = Insert(Code);
          plugin.Get<CheckBox>("checkBoxLineNumbers").Checked = false;
          plugin.Get<TextBox>("textBoxTitleBlockText").Text = "Saved";
          plugin.Get<Button>("buttonSaveAsDefaults").PerformClick();

          // A newly inserted item takes the saved defaults.
          string html = Html(Code);
          Assert.DoesNotContain("<ol start=", html);
          Assert.Contains(">Saved</div>", html);

          // A restart reads the defaults again; the dialog's custom colours must stay readable.
          ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(PasteAsVSCode).Assembly
            .GetType("LorriRa.PasteAsVSCode.Properties.Settings").GetProperty("Default").GetValue(null);
          // Reload reads the stored settings again; the custom colours must come back as sixteen
          // comma-separated numbers.
          settings.Reload();
          Assert.Equal(string.Join(",", Enumerable.Repeat("16777215", 16)), settings["CustomBackgroundColours"]);
        }
        finally
        {
          plugin.Editor.SelectedContent = before;
          plugin.Get<Button>("buttonSaveAsDefaults").PerformClick();
        }
      }
      Assert.Contains(">Code Snippet</div>", Html(Code));
    }
  }
}
