// Stand-in for the host blog editor's plug-in API assembly (WindowsLive.Writer.Api). The editor
// itself is not available here; this holds only the members that the plug-in calls and that the
// stand-in host (stubs/WriterHost) needs to load it and run it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace WindowsLive.Writer.Api
{
  /// <summary>
  /// A set of named values kept as strings, with nested sets by name.
  /// </summary>
  public interface IProperties
  {
    string this[string name] { get; set; }
    string GetString(string name, string defaultValue);
    void SetString(string name, string value);
    int GetInt(string name, int defaultValue);
    void SetInt(string name, int value);
    bool GetBoolean(string name, bool defaultValue);
    void SetBoolean(string name, bool value);
    IProperties GetSubProperties(string name);
    string[] SubPropertyNames { get; }
  }

  public interface ISmartContent
  {
    IProperties Properties { get; }
  }

  public interface ISmartContentEditorSite
  {
  }

  public interface IPublishingContext
  {
  }

  /// <summary>
  /// The in-memory property set of one content item; the host and the tests both use it.
  /// </summary>
  public class SmartContent : ISmartContent, IProperties
  {
    private readonly Dictionary<string, string> values = new Dictionary<string, string>();
    private readonly Dictionary<string, SmartContent> subProperties = new Dictionary<string, SmartContent>();

    public IProperties Properties
    {
      get { return this; }
    }

    public string this[string name]
    {
      get { return GetString(name, null); }
      set { SetString(name, value); }
    }

    public string GetString(string name, string defaultValue)
    {
      string value;
      return values.TryGetValue(name, out value) ? value : defaultValue;
    }

    public void SetString(string name, string value)
    {
      values[name] = value;
    }

    public int GetInt(string name, int defaultValue)
    {
      string value = GetString(name, null);
      return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
    }

    public void SetInt(string name, int value)
    {
      SetString(name, value.ToString(CultureInfo.InvariantCulture));
    }

    public bool GetBoolean(string name, bool defaultValue)
    {
      string value = GetString(name, null);
      return value == null ? defaultValue : bool.Parse(value);
    }

    public void SetBoolean(string name, bool value)
    {
      SetString(name, value.ToString());
    }

    public IProperties GetSubProperties(string name)
    {
      SmartContent sub;
      if (!subProperties.TryGetValue(name, out sub))
      {
        sub = new SmartContent();
        subProperties[name] = sub;
      }
      return sub;
    }

    public string[] SubPropertyNames
    {
      get { return new List<string>(subProperties.Keys).ToArray(); }
    }
  }

  public abstract class SmartContentSource
  {
    public virtual DialogResult CreateContent(IWin32Window dialogOwner, ISmartContent newContent)
    {
      return DialogResult.Cancel;
    }

    public virtual SmartContentEditor CreateEditor(ISmartContentEditorSite editorSite)
    {
      return null;
    }

    public virtual string GeneratePublishHtml(ISmartContent content, IPublishingContext publishingContext)
    {
      return "";
    }
  }

  /// <summary>
  /// The sidebar control. The host sets SelectedContent and listens to ContentEdited.
  /// </summary>
  public class SmartContentEditor : UserControl
  {
    private ISmartContent selectedContent;

    public event EventHandler ContentEdited;

    public ISmartContent SelectedContent
    {
      get { return selectedContent; }
      set
      {
        selectedContent = value;
        OnSelectedContentChanged();
      }
    }

    protected virtual void OnSelectedContentChanged()
    {
    }

    protected virtual void OnContentEdited()
    {
      if (ContentEdited != null)
      {
        ContentEdited(this, EventArgs.Empty);
      }
    }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class WriterPluginAttribute : Attribute
  {
    public WriterPluginAttribute(string id, string name)
    {
      Id = id;
      Name = name;
    }

    public string Id { get; private set; }
    public string Name { get; private set; }
    public string Description { get; set; }
    public string PublisherUrl { get; set; }
    public string ImagePath { get; set; }
    public bool HasEditableOptions { get; set; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class InsertableContentSourceAttribute : Attribute
  {
    public InsertableContentSourceAttribute(string menuText)
    {
      MenuText = menuText;
    }

    public string MenuText { get; private set; }
  }
}
