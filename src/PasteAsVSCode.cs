/*
 * Registers a Windows Live Writer smart content source that stores the RTF currently on the
 * clipboard when content is inserted, and turns that stored RTF into HTML when the post is
 * published. CreateContent writes the clipboard RTF into the new content's property bag, and
 * GeneratePublishHtml wraps the same property bag and has PasteAsVSCodeGenerator fill in its Html.
 * Each entry point catches exceptions, shows them in a message box and returns Cancel, null or an
 * empty string so the failure does not reach the host.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WindowsLive.Writer.Api;

using LorriRa.PasteAsVSCode.Properties;

namespace LorriRa.PasteAsVSCode
{
  [InsertableContentSource("Paste As VS Code")]
  [WriterPlugin("9ce6104f-a9aa-4a17-a79f-3a39532ebf7c", "Paste As Visual Studio Code",
    Description = "Paste clipboard content as Visual Studio code. Preserves syntax highlighting, indentation and background colour.",
    PublisherUrl = "http://www.publisher.example/downloads/pasteasvisualstudiocode/pasteasvisualstudiocode.aspx",
    ImagePath = "PasteAsVSCodeIcon16x16.png",
    HasEditableOptions = false)]
  public sealed class PasteAsVSCode : SmartContentSource
  {
    /// <summary>
    /// Returns OK only when the clipboard holds RTF that is non-empty, and saves it into the new
    /// content's properties. In every other case it shows a hint to copy from the editor and
    /// returns Cancel, so nothing is inserted.
    /// </summary>
    public override DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent)
    {
      try
      {
        if (Clipboard.ContainsText(TextDataFormat.Rtf))
        {
          string clipboardRtf = Clipboard.GetText(TextDataFormat.Rtf);

          // The RTF format can be present on the clipboard but still yield null or an empty
          // string, so both are rejected here.
          if (clipboardRtf != null && clipboardRtf.Length > 0)
          {
            PasteAsVSCodeProperties properties = new PasteAsVSCodeProperties(newContent.Properties, 
              Settings.Default, true);
            properties.ClipboardRtf = clipboardRtf;
            return DialogResult.OK;
          }
        }

        MessageBox.Show("Clipboard does not contain Visual Studio code.\r\n\r\nCopy some text from the Visual Studio editor before pasting.", Resources.ApplicationTitle);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, Resources.ApplicationTitle);
      }

      return DialogResult.Cancel;
    }

    /// <summary>
    /// A failure while building the editor is reported, and null is returned in place of an editor.
    /// </summary>
    public override SmartContentEditor CreateEditor(ISmartContentEditorSite editorSite)
    {
      try
      {
        return new PasteAsVSCodeEditor();
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, Resources.ApplicationTitle);
      }

      return null;
    }

    /// <summary>
    /// A new generator is built for each call. It regenerates the HTML only when the properties
    /// report Modified; otherwise properties.Html is returned as it stands.
    /// </summary>
    public override string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext)
    {
      try
      {
        PasteAsVSCodeGenerator generator = new PasteAsVSCodeGenerator();

        PasteAsVSCodeProperties properties = new PasteAsVSCodeProperties(
          content.Properties, Settings.Default, false);

        generator.GenerateHtmlFromProperties(properties);

        return properties.Html;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, Resources.ApplicationTitle);
      }

      // On failure an empty string is returned, so an empty fragment is published.
      return "";
    }
  }
}
