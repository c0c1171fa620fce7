/*
 * Rule tests built from small RTF snippets. GeneratorRuleTests stores options and checks single
 * rules of the publish HTML, and SidebarRuleTests checks how the editor's boxes treat bad input
 * and reselection.
 */
using System.Drawing;
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using Xunit;
using static LorriRa.PasteAsVSCode.Tests.Plugin;

namespace LorriRa.PasteAsVSCode.Tests
{
  public class GeneratorRuleTests
  {
    [Fact]
    public void EvenLineShade_OfBlack_IsLightenedBy12()
    {
      // Even lines are darkened by 12 per channel (white ff becomes f3), but black cannot go
      // lower, so each 00 becomes 0c.
      Assert.Contains("<li style=\"background: #0c0c0c\">", Html(Rtf("a", "b"), "BackgroundColour=0"));
    }

    [Theory]
    [InlineData("1", " margin: 0 0 0 2em;")]
    [InlineData("10", " margin: 0 0 0 2.5em;")]
    [InlineData("998", " margin: 0 0 0 4em;")]
    public void LineNumberMargin_FollowsDigitsOfLastNumber(string start, string margin)
    {
      // Two lines from starts 1, 10 and 998 end at 2, 11 and 999, with one, two and three digits;
      // the expected margins are 2em, 2.5em and 4em.
      Assert.Contains("<ol start=\"" + start + "\" style=\"background: #ffffff;" + margin, Html(Rtf("a", "b"), "LineNumbersStart=" + start));
    }

    [Fact]
    public void WithoutNumbersOrAlternating_LinesEndInBr()
    {
      // Without a numbered or shaded list, lines are joined by <br> and CRLF in one div.
      string html = Html(Rtf("a", "b"), "LineNumbers=False", "AlternatingLines=False");
      Assert.DoesNotContain("<li", html);
      Assert.Contains("<div style=\"background-color: #ffffff; overflow: auto; padding: 2px 5px;\">a<br>\r\nb</div>", html);
    }

    [Fact]
    public void ClassNames_ReplaceStyles()
    {
      string html = Html(Rtf("a", "b"), "UseClassNames=True", "ContainerClassName=box");
      Assert.Contains("<div class=\"box\">", html);
      Assert.Contains("<div class=\"le-pavsc-titleblock\">Code Snippet</div>", html);
      Assert.Contains("<li class=\"le-pavsc-even\">b</li>", html);
      Assert.DoesNotContain("border:", html);
    }

    [Fact]
    public void Unindent_RemovesCommonIndent_OnlyWhenEveryLineIsIndented()
    {
      // First case: the common four-space indent goes, leaving b's extra two spaces as U+00A0. In
      // the second, b has no indent, so nothing goes; in the third, the option keeps it.
      Assert.Contains("<li>a</li>\r\n<li style=\"background: #f3f3f3\">" + Nbsp + Nbsp + "b</li>", Html(Rtf("    a", "      b")));
      Assert.Contains("<li>" + Nbsp + Nbsp + "a</li>", Html(Rtf("  a", "b")));
      Assert.Contains("<li>" + Nbsp + Nbsp + "a</li>", Html(Rtf("  a", "  b"), "Unindent=False"));
    }

    [Fact]
    public void Unindent_MovesOnlyTheIndentAtTheLineStartOutOfItsSpan()
    {
      // Indent spaces sit inside whatever colour run holds them. On line two they are in the black
      // run, which is left empty. On line three, 11 spaces are inside the green comment run; 4 are
      // removed and the other 7 move ahead of the span.
      string html = Html(Rtf(@"    \cf1 int\cf3  x;", @"    \cf4 /* a  b", @"           c */\cf3   \cf1 int\cf3   y;"));
      Assert.Contains("<li><span style=\"color:#0000ff\">int</span>", html);
      Assert.Contains("<li style=\"background: #f3f3f3\"><span style=\"color:#000000\"></span><span style=\"color:#008000\">/* a" + Nbsp + Nbsp + "b</span></li>", html);
      Assert.Contains("<li>" + new string('\u00A0', 7) + "<span style=\"color:#008000\">c */</span>", html);
      Assert.Contains(Nbsp + Nbsp + "y;", html);
    }

    [Fact]
    public void ControlWordsAndEscapes_BecomeText()
    {
      // Expected: \tab gives four U+00A0, \\ becomes &#92;, \'e9 gives é and \'3c an encoded <,
      // and a {\* group is dropped with its nested group.
      string html = Html(Rtf(@"a\tab b \\ \{\} \'e9\'3c {\*\skipped {\nested x} y}z"));
      Assert.Contains("<li>a" + Nbsp + Nbsp + Nbsp + Nbsp + "b &#92; {} \u00e9&lt; z</li>", html);
    }

    [Fact]
    public void UnicodeEscapes_WithOrWithoutSpaceBeforeTheQuestionMark()
    {
      Assert.Contains("<li>&quot;a&lt;b \u201cq\u201d\u201c</li>", Html(Rtf("\"a<b \\u8220?q\\u8221?\\u8220 ?")));
    }
  }

  public class SidebarRuleTests
  {
    [Theory]
    [InlineData("abc")]
    [InlineData("0")]
    [InlineData("")]
    public void LineNumbersStart_NotAPositiveNumber_GivesOne(string text)
    {
      // The stored start is 7, so a start of 1 after the one edit shows the bad text was replaced
      // by 1.
      SmartContent content = Insert(Rtf("a"), "LineNumbersStart=7");
      using (Plugin plugin = new Plugin())
      {
        plugin.Editor.SelectedContent = content;
        plugin.Get<TextBox>("textBoxLineNumbersStart").Text = text;
        Assert.Equal(1, plugin.Edits);
        Assert.Contains("<ol start=\"1\"", Html(content));
      }
    }

    [Fact]
    public void ClassName_ThatDoesNotMatch_TurnsLabelRedAndCancelsValidation()
    {
      SmartContent content = Insert(Rtf("a"));
      using (Plugin plugin = new Plugin())
      {
        plugin.Editor.SelectedContent = content;
        plugin.Get<CheckBox>("checkBoxUseClassNames").Checked = true;
        Assert.True(plugin.Get<TextBox>("textBoxContainerClassName").Enabled);

        // A name starting with a digit cancels validation, turns the label red and leaves the
        // stored name at le-pavsc-container.
        plugin.Get<TextBox>("textBoxContainerClassName").Text = "1box";
        Assert.True(plugin.Validate("textBoxContainerClassName"));
        Assert.Equal(Color.Red, plugin.Get<Label>("labelContainerClassName").ForeColor);
        Assert.Equal("le-pavsc-container", content["ContainerClassName"]);

        // Surrounding spaces are trimmed and the name is accepted; two edits are counted, the
        // checkbox and this name.
        plugin.Get<TextBox>("textBoxContainerClassName").Text = " code-box_1 ";
        Assert.False(plugin.Validate("textBoxContainerClassName"));
        Assert.Equal(SystemColors.ControlText, plugin.Get<Label>("labelContainerClassName").ForeColor);
        Assert.Contains("<div class=\"code-box_1\">", Html(content));
        Assert.Equal(2, plugin.Edits);
      }
    }

    [Fact]
    public void TitleText_IsStoredEncoded_AndSelectingAgainChangesNothing()
    {
      SmartContent content = Insert(Rtf("a"));
      using (Plugin plugin = new Plugin())
      {
        plugin.Editor.SelectedContent = content;
        plugin.Get<TextBox>("textBoxTitleBlockText").Text = "Tom's A & B";
        Assert.Contains(">Tom&#39;s A &amp; B</div>", Html(content));

        // Selecting the same item again shows the decoded title and raises no further edit.
        plugin.Editor.SelectedContent = content;
        Assert.Equal("Tom's A & B", plugin.Get<TextBox>("textBoxTitleBlockText").Text);
        Assert.Equal(1, plugin.Edits);
        Assert.Contains(">Tom&#39;s A &amp; B</div>", Html(content));
      }
    }
  }
}
