/*
 * Converts RTF copied from a code editor into a self-contained HTML block with colours,
 * indentation, optional line numbers, alternating line shading and a title bar.
 * GenerateHtmlFromProperties copies the display options into fields and then calls
 * GenerateHtmlFromRtf. That method reads the RTF colour table and tokenises the rest of the RTF
 * with one regex. Text becomes escaped output and colour switches become spans. It then optionally
 * strips common indentation and wraps the lines in an ordered list or a div inside a container.
 * The fields hold both the options and derived values such as the even-line colour, so the options
 * must be set before generation runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Web;
using System.Drawing.Imaging;

using LorriRa.PasteAsVSCode.Properties;

namespace LorriRa.PasteAsVSCode
{
  sealed class PasteAsVSCodeGenerator
  {
    /// <summary>
    /// Indexed by the background colour option. The last entry, CUSTOM, tells the generator to use
    /// custom_background_colour_str instead.
    /// </summary>
    private string[] background_colours = {
      "#000000", "#ffffff", "#800000", "#008000", "#808000", "#000080", "#800080", "#008080",
      "#c0c0c0", "#808080", "#ff0000", "#00ff00", "#ffff00", "#0000ff", "#ff00ff", "#00ffff",
      "CUSTOM"
    };

    /// <summary>
    /// Indexed by the MaxHeight option. "auto" becomes an empty style fragment, and any other value
    /// becomes a max-height rule.
    /// </summary>
    private string[] max_heights = {
      "auto", "100px", "200px", "300px", "400px", "500px"
    };

    private bool alternating_lines = true;
    /// <summary>
    /// Index into background_colours; the default of 1 selects white.
    /// </summary>
    private int background_colour = 1;
    private string background_colour_str = "#ffffff";
    /// <summary>
    /// Recomputed from the background colour on every generation; the initial value is replaced
    /// before use.
    /// </summary>
    private string background_colour_even_str = "#f4f4f4";
    private string container_class_name = "class=\"le-pavsc-container\"";
    private string custom_background_colour_str = "#c00000";
    private string even_line_class_name = "le-pavsc-even";
    private bool line_numbers = true;
    private int line_numbers_start = 1;
    /// <summary>
    /// Either empty or a " max-height: …;" fragment that is spliced into the style of the outer
    /// div.
    /// </summary>
    private string max_height = "";
    private bool title_block = true;
    private string title_block_class_name = "class=\"le-pavsc-titleblock\"";
    private string title_block_text = "Code Snippet";
    private bool unindent = true;
    private bool wrap_lines = true;

    /// <summary>
    /// When true, the container, title block and even lines get class attributes instead of inline
    /// styles.
    /// </summary>
    private bool use_classnames = false;

    private const string container_style = @"style=""border: #000080 1px solid; color: #000; font-family: 'Courier New', Courier, Monospace; font-size: 10pt""";
    private const string title_block_style = @"style=""background: #000080; color: #fff; font-family: Verdana, Tahoma, Arial, sans-serif; font-weight: bold; padding: 2px 5px""";

    /// <summary>
    /// Placeholders: {0} is the container's class or style attribute, {1} is the title block
    /// (possibly empty), {2} is the body.
    /// </summary>
    private const string div_container = @"
<div {0}>
{1}{2}</div>
";

    private const string div_title_block = @"<div {0}>{1}</div>
";

    /// <summary>
    /// Scrolling wrapper around the list. {0} is the colour shown behind the line numbers and {1}
    /// is the max-height fragment.
    /// </summary>
    private const string div_ol_str = @"<div style=""background: {0};{1} overflow: auto"">
{2}</div>
";

    /// <summary>
    /// Placeholders: {0} is an optional start attribute, {1} is the code background, {2} is the
    /// left margin that leaves room for the numbers, {3} is an optional nowrap and {4} holds the
    /// list items.
    /// </summary>
    private const string ol_str = @"<ol {0}style=""background: {1};{2} padding: 0 0 0 5px;{3}"">
{4}</ol>
";

    /// <summary>
    /// Used when neither line numbers nor alternating lines are on; lines are separated by
    /// &lt;br&gt; instead of list items.
    /// </summary>
    private const string div_str = @"<div style=""background-color: {0};{1} overflow: auto; padding: 2px 5px;{2}"">{3}</div>
";

    /// <summary>
    /// Runs in fixed stages: colour table, even-line colour, tokenising, indentation clean-up, then
    /// wrapping. Any exception is shown to the user and null is returned.
    /// </summary>
    private string GenerateHtmlFromRtf(string rtf)
    {
      try
      {
        Match m;
        int r;
        int g;
        int b;

        // Text lines are marked by \par control words, so the raw CRLFs in the RTF stream are
        // dropped to keep them out of the emitted text.
        rtf = rtf.Replace("\r\n", "");

        r = 0;
        g = 0;
        b = 0;

        List<string> cols = new List<string>();
        // The empty entry keeps cols aligned with RTF colour indices, because index 0 is the
        // default colour. SpanBegin reads an empty string as no colour for that property.
        cols.Add("");

        // extract colour table
        int index = rtf.IndexOf("{\\colortbl");

        if (index > -1)
        {
          // Everything before the colour table, such as the header and font table, is discarded.
          // The remaining RTF then starts just after the first "}" following the table.
          rtf = rtf.Substring(index);

          index = 0;
          int index2 = rtf.IndexOf("}", index);
          string colortbl = rtf.Substring(index, index2 - index);
          rtf = rtf.Substring(index2 + 1);

          // Each entry becomes a lowercase hex colour in table order, so cols[1] is the first
          // entry. For example \red255\green0\blue0 gives "#ff0000".
          MatchCollection colourMatches = Regex.Matches(colortbl, @"\\red(\d+)\\green(\d+)\\blue(\d+)");

          for (int i = 0; i < colourMatches.Count; i ++)
          {
            m = colourMatches[i];

            if (m.Groups.Count == 4)
            {
              r = Convert.ToInt32(m.Groups[1].Value);
              g = Convert.ToInt32(m.Groups[2].Value);
              b = Convert.ToInt32(m.Groups[3].Value);

              string c = string.Format("#{0:x2}{1:x2}{2:x2}", r, g, b);
              cols.Add(c);
            }
          }
        }

        background_colour_str = background_colours[background_colour];

        if (background_colour_str == "CUSTOM")
        {
          background_colour_str = custom_background_colour_str;
        }

        // The even-line shade moves each channel 12 darker, or 12 lighter if darker would go below
        // 0. For example #ffffff gives 243 per channel, #f3f3f3, while #000000 gives -12+24 = 12,
        // #0c0c0c.
        m = Regex.Match(background_colour_str, @"#([0-9a-f]{2})([0-9a-f]{2})([0-9a-f]{2})");
        r = Convert.ToInt32(m.Groups[1].Value, 16);
        g = Convert.ToInt32(m.Groups[2].Value, 16);
        b = Convert.ToInt32(m.Groups[3].Value, 16);

        r = r - 12;
        g = g - 12;
        b = b - 12;

        if (r < 0)
        {
          r = r + 24;
        }

        if (g < 0)
        {
          g = g + 24;
        }

        if (b < 0)
        {
          b = b + 24;
        }

        background_colour_even_str = string.Format("#{0:x2}{1:x2}{2:x2}", r, g, b);

        /* remove leading \cf from \par <space>\cf */
        Regex rex = new Regex(@"((\\par ?)+\s*)(\\cf0 ?)");
        // For example "\par \cf0 x" becomes "\cf0 \par x". The reset to the default colour is then
        // seen before the line break, so \par does not reopen the old colour's span only for it to
        // be closed at once.
        rtf = rex.Replace(rtf, "$3$1");

        StringBuilder sb = new StringBuilder();

        // changes in cb & cf effective at point of natch
        int par_cf = 0;
        int par_cb = 0;

        // changes in cb/cf effective between current & next match
        int cf = 0;
        int cb = 0;

        // palindex 0 is clrdef not used

        int dec;
        int hex;

        rex = new Regex(
          @"(?<![\\])" +
          @"((\\u(?<dec>-?\d+) ?\?)|(\\'(?<hex>[0-9a-f]{2}))|(\\[a-z*]+-?(?<dec>\d*) )|(\\[a-z*]+-?(?<dec>\d*))(?=[\W])|\{|\})|\t|" +
          @"\\\\|\\{|\\}|\\~"
        );

        bool span_active = false; // is a span currently active, i.e. in output?
        bool append_span = false; // append a span to the output?
        int span_cf = 0;
        int span_cb = 0;
        // Position just after the previous token; the text between it and the next token is output
        // verbatim after encoding.
        int start = 0;
        string txt;

        m = rex.Match(rtf);

        for (; m.Success; m = m.NextMatch())
        {
          // if there's previously unprocessed typable text
          // in the rtf then add that text to output
          int end = m.Index;
          txt = rtf.Substring(start, end - start);

          // encode text
          if (txt.Length > 0)
          {
            // A pending colour change is applied only when real text follows, so several switches
            // in a row produce a single span.
            if (append_span)
            {
              // add a span start if last one is changed
              if (span_active)
              {
                sb.Append("</span>");
                span_active = false;
              }

              // Index 0 for both colours means default colours, so no span is opened.
              if (par_cb > 0 || par_cf > 0)
              {
                sb.Append(SpanBegin(cols[par_cb], cols[par_cf]));
                span_active = true;
              }

              append_span = false;
            }

            txt = HttpUtility.HtmlEncode(txt);
            // apostrophe in code is converted to html, which is ok in most
            // scenarios but fails in Internet Explorer
            txt = txt.Replace("'", "&#39;");
            sb.Append(txt);
          }

          // The token includes a control word's trailing delimiter space, so that space never
          // reaches the output.
          start = m.Index + m.Value.Length;

          // strip trailing spaces
          string keyword = m.Value.TrimEnd(' ');

          // The whole group is skipped and its text dropped. For "{" then an inner "{", the count
          // goes to 1; the inner "}" takes it to 0 and the outer "}" to -1, which ends the skip.
          // The next text starts after that brace.
          if (keyword == "{")
          {
            // need to ignore nested { .. } e.g. for underline in RTF 1.5 used by Word 97
            // {\*\expandedcolortbl;;\cssrgb\c96863\c8313\c87843; ... } 
            int indentationGroup = 0;

            while (m.Success)
            {
              m = m.NextMatch();

              if (m.Value == "{")
              {
                indentationGroup += 1;
              }
              else if (m.Value == "}")
              {
                indentationGroup -= 1;

                // ignore mismatches like "}" at end of image frame meta data which have no corresponding "{"
                if (indentationGroup < 0)
                {
                  break;
                }
              }
            }

            start = m.Index + m.Length;
          }
          else if (keyword == @"\par")
          {
            // The span is closed before the CRLF and reopened with the current colours afterwards.
            // Each output line then has balanced tags, which the per-line list items below rely
            // on.
            if (span_active)
            {
              sb.Append("</span>");
              span_active = false;
              sb.Append("\r\n");

              if (par_cb > 0 || par_cf > 0)
              {
                sb.Append(SpanBegin(cols[par_cb], cols[par_cf]));
                span_active = true;
              }
            }
            else
            {
              sb.Append("\r\n");
            }
          }
          else if (keyword == @"\tab")
          {
            // Both \tab and a literal tab become four non-breaking spaces, so the width survives
            // HTML whitespace collapsing.
            sb.Append("\u00A0\u00A0\u00A0\u00A0");
          }
          else if (keyword == "\t")
          {
            sb.Append("\u00A0\u00A0\u00A0\u00A0");
          }
          else if (keyword == @"\\")
          {
            sb.Append("&#92;");
          }
          else if (keyword == @"\{")
          {
            sb.Append("{");
          }
          else if (keyword == @"\}")
          {
            sb.Append("}");
          }
          else if (keyword == @"\~")
          {
            sb.Append("~");
          }
          else if (Regex.IsMatch(keyword, @"\\u-?\d+ ?\?"))
          {
            dec = Convert.ToInt32(m.Groups["dec"].Value);

            if (dec < 0)
            {
              dec = 65536 + dec;
            }

            sb.Append(EncodeChar(Convert.ToChar(dec)));
          }
          else if (Regex.IsMatch(keyword, @"\\'([0-9a-f]{2})"))
          {
            // The two hex digits are used directly as the character code, so \'e9 gives char 233.
            hex = Convert.ToInt32(m.Groups["hex"].Value, 16);
            sb.Append(EncodeChar(Convert.ToChar(hex)));
          }
          else if (Regex.IsMatch(keyword, @"\\cf\d+"))
          {
            // Only an actual change of index marks a new span as needed, so repeated \cf tokens
            // with the same value add nothing.
            cf = Convert.ToInt32(m.Groups["dec"].Value);

            if (par_cf != cf)
            {
              par_cf = cf;
              append_span = true;
            }
          }
          else if (Regex.IsMatch(keyword, @"\\cb\d+"))
          {
            cb = Convert.ToInt32(m.Groups["dec"].Value);

            if (par_cb != cb)
            {
              par_cb = cb;
              append_span = true;
            }
          }
          else if (Regex.IsMatch(keyword, @"\\highlight\d+"))
          {
            // \highlight is treated as a background colour, exactly like \cb.
            cb = Convert.ToInt32(m.Groups["dec"].Value);

            if (par_cb != cb)
            {
              par_cb = cb;
              append_span = true;
            }
          }
        }

        // Closes a span still open after the last token so the markup is balanced.
        if (span_active)
        {
          sb.Append("</span>");
        }

        rtf = sb.ToString();
        // The builder is cleared so it can be reused to collect the list items.
        sb.Remove(0, sb.Length);

        // This sequence of characters was at the start of indented lines when there is a span open
        // over multiple lines but no text requiring a close of the span tag between the two.
        // It occurs in VS 2010 when a class if refactored to contain a class: there's indentation before 'class XXX {' 
        // and then an opening curly brace on its own when the item is open, and subsequent lines in the class
        // are indented.
        rtf = Regex.Replace(rtf, @"^<span .+></span>", "", RegexOptions.Multiline);

        // TrimEnd with an empty array removes trailing white space, including trailing CRLFs, so
        // the split below produces no empty final line.
        rtf = rtf.TrimEnd(new char[] { });

        // ensure indentation is respected by real live writer
        rtf = rtf.Replace("  ", "\u00A0\u00A0");
        // Together with the line above, every run of two or more spaces becomes non-breaking.
        // Three spaces first become two non-breaking spaces plus a space, and then three
        // non-breaking spaces. A single space between words stays.
        rtf = rtf.Replace("\u00A0 ", "\u00A0\u00A0");

        if (unindent)
        {
          // move indentation out of spans
          // from: <span ...>&nbsp;&nbsp;Code<span>
          // to: &nbsp;&nbsp;<span ...>Code</span>
          rex = new Regex("^(<span [^>]+>)(\u00A0+)", RegexOptions.Multiline);
          // Moves the non-breaking spaces in front of the span so the indentation sits at the very
          // start of the line and can be measured.
          rtf = rex.Replace(rtf, "$2$1");

          /* if not all lines contain indents then don't attempt to unindent */
          bool unindentOk = Regex.IsMatch(rtf, "^[^\u00A0\r\n].*", RegexOptions.Multiline);

          // Unindenting goes ahead only when no line starts with a visible character. Empty lines
          // don't count against it because the character class excludes CR and LF.
          if (unindentOk == false)
          {
            MatchCollection whitespaceMatches = Regex.Matches(rtf, "^\u00A0+", RegexOptions.Multiline);

            if (whitespaceMatches.Count > 0)
            {
              // The shortest leading run is removed from every indented line. Lines with 4 and 8
              // leading spaces end up with 0 and 4.
              int minLength = Int32.MaxValue;

              foreach (Match whitespaceMatch in whitespaceMatches)
              {
                if (whitespaceMatch.Length < minLength)
                {
                  minLength = whitespaceMatch.Length;
                }
              }

              if (minLength > 0)
              {
                rex = new Regex("^" + new string('\u00A0', minLength), RegexOptions.Multiline);
                rtf = rex.Replace(rtf, "");
              }
            }
          }
        }

        // The list layout is used if either option is on; otherwise the <br>-separated div is
        // used.
        if (alternating_lines || line_numbers)
        {
          // Each line becomes an <li>. An empty line gets &nbsp; so the item keeps its height, and
          // odd indexes, which are the 2nd, 4th and so on, get the even-line shading.
          string[] sa = rtf.Split(new string[] { "\r\n" }, StringSplitOptions.None);

          int length = sa.Length;

          for (int i = 0; i < length; i += 1)
          {
            string cs = sa[i].Length == 0 ? "&nbsp;" : sa[i];

            if (alternating_lines && (i % 2) == 1)
            {
              if (use_classnames)
              {
                sb.AppendFormat("<li class=\"{0}\">{1}</li>\r\n", even_line_class_name, cs);
              }
              else
              {
                sb.AppendFormat("<li style=\"background: {0}\">{1}</li>\r\n", background_colour_even_str, cs);
              }
            }
            else
            {
              sb.AppendFormat("<li>{0}</li>\r\n", cs);
            }

            sa[i] = null;
          }

          string padding_str = " margin: 0;";

          if (line_numbers)
          {
            // The digit count of start plus line count sets the left margin. For 9 lines from 1
            // the sum is 10, giving 2 digits and 2.5em; for 120 lines it is 121, giving 3 digits
            // and 3em.
            int max = line_numbers_start + length;
            int endLength = max.ToString().Length;

            if (endLength == 1)
            {
              padding_str = " margin: 0 0 0 2em;";
            }
            else if (endLength == 2)
            {
              padding_str = " margin: 0 0 0 2.5em;";
            }
            else
            {
              padding_str = string.Format(" margin: 0 0 0 {0}em;", endLength);
            }
          }

          rtf = string.Format(ol_str,
            line_numbers ? "start=\"" + line_numbers_start + "\" " : "",
            background_colour_str,
            padding_str,
            wrap_lines ? "" : " white-space: nowrap",
            sb);

          // The wrapper shows grey behind the line numbers when they are on, and white otherwise.
          rtf = string.Format(div_ol_str, line_numbers ? "#ddd" : "#fff", max_height, rtf);
        }
        else
        {
          // Without list items, each line break needs an explicit <br> to survive in HTML.
          rtf = rtf.Replace("\r\n", "<br>\r\n");

          rtf =
              string.Format(
                  div_str,
                  background_colour_str,
                  max_height,
                  wrap_lines ? "" : " white-space: nowrap", rtf);
        }

        string title_block_str = "";

        if (title_block)
        {
          // Uses the class attribute or the inline style depending on use_classnames, and inserts
          // the title text as given.
          title_block_str = string.Format(div_title_block, use_classnames ? title_block_class_name : title_block_style, title_block_text);
        }

        rtf =
            string.Format(
            div_container,
                use_classnames ? container_class_name : container_style,
                title_block_str,
                rtf);

        return rtf;
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, Resources.ApplicationTitle);
      }

      return null;
    }

    private static string EncodeChar(char c)
    {
      switch (c)
      {
        case '<': return "&lt;";
        case '>': return "&gt;";
        case '&': return "&amp;";
        case '"': return "&quot;";
        case '\'': return "&#39;";
        default: return c.ToString();
      }
    }

    /// <summary>
    /// An empty colour string, from index 0, leaves that property out. For example ("", "#0000ff")
    /// gives a span with only color set.
    /// </summary>
    private string SpanBegin(string cb, string cf)
    {
      if (cb.Length > 0 && cf.Length > 0) {
        return string.Format("<span style=\u0022background:{0};color:{1}\u0022>", cb, cf);
      } else if (cb.Length == 0 && cf.Length > 0) {
        return string.Format("<span style=\u0022color:{0}\u0022>", cf);
      } else if (cb.Length > 0 && cf.Length == 0) {
        return string.Format("<span style=\u0022background:{0}\u0022>", cb);
      } else {
        return "<span>";
      }
    }
    
    /// <summary>
    /// perform substitutions in the template based on the contents of properties
    /// </summary>
    internal void GenerateHtmlFromProperties(PasteAsVSCodeProperties properties)
    {
      // Work is done only when the properties are marked Modified. Clearing the flag afterwards
      // makes later calls return the stored Html without regenerating.
      if (properties.Modified)
      {
        alternating_lines = properties.AlternatingLines;
        background_colour = properties.BackgroundColour;
        container_class_name = string.Format("class=\"{0}\"", properties.ContainerClassName);
        custom_background_colour_str = properties.CustomBackgroundColour;
        even_line_class_name = properties.EvenLineClassName;
        line_numbers = properties.LineNumbers;
        line_numbers_start = properties.LineNumbersStart;
        // MaxHeight is used directly as an index into max_heights.
        max_height = max_heights[properties.MaxHeight];

        if (max_height == "auto")
        {
          max_height = "";
        }
        else
        {
          max_height = string.Format(" max-height: {0};", max_height);
        }

        title_block = properties.TitleBlock;
        title_block_class_name = string.Format("class=\"{0}\"", properties.TitleBlockClassName);
        title_block_text = properties.TitleBlockText;
        unindent = properties.Unindent;
        use_classnames = properties.UseClassNames;
        wrap_lines = properties.WrapLines;
        // Html receives null if generation failed, because GenerateHtmlFromRtf returns null after
        // reporting the error.
        properties.Html = GenerateHtmlFromRtf(properties.ClipboardRtf);
        properties.Modified = false;
      }
    }
  }
}
