/*
 * Keeps a Windows Live Writer property bag and the user Settings in step for each code-formatting
 * option. Each getter reads the bag and falls back to the Settings value when the key is missing.
 * Each setter writes the bag and then sets a true flag, under the option's own name, inside a
 * sub-property bag that has that same name. Modified reads and writes these flags. The constructor
 * can seed the bag from Settings; Reload and Save copy values between Settings and the bag in
 * opposite directions. Html and ClipboardRtf are kept only in the bag, have no Settings fallback
 * and set no flag.
 */
using LorriRa.PasteAsVSCode;
using Settings = LorriRa.PasteAsVSCode.Properties.Settings;
using WindowsLive.Writer.Api;

namespace LorriRa.PasteAsVSCode
{
    sealed class PasteAsVSCodeProperties
    {
        /// <summary>
        /// Each key names three things: the value in the bag, the sub-property bag for that option,
        /// and the boolean flag inside that sub-property bag.
        /// </summary>
        internal const string ALTERNATING_LINES = "AlternatingLines";
        internal const string BACKGROUND_COLOUR = "BackgroundColour";
        internal const string CONTAINER_CLASS_NAME = "ContainerClassName";
        internal const string CUSTOM_BACKGROUND_COLOUR = "CustomBackgroundColour";
        internal const string CLIPBOARD_RTF = "ClipboardRtf";
        internal const string EVEN_LINE_CLASS_NAME = "EvenLineClassName";
        internal const string HTML = "Html";
        internal const string LINE_NUMBERS = "LineNumbers";
        internal const string LINE_NUMBERS_START = "LineNumbersStart";
        internal const string MAX_HEIGHT = "MaxHeight";
        internal const string TITLE_BLOCK = "TitleBlock";
        internal const string TITLE_BLOCK_CLASS_NAME = "TitleBlockClassName";
        internal const string TITLE_BLOCK_TEXT = "TitleBlockText";
        internal const string UNINDENT = "Unindent";
        internal const string USE_CLASS_NAMES = "UseClassNames";
        internal const string WRAP_LINES = "WrapLines";

        /// <summary>
        /// The host bag that holds the current values; every property reads and writes through it.
        /// </summary>
        WindowsLive.Writer.Api.IProperties properties;
        /// <summary>
        /// Supplies the defaults for getters when a key is missing from the bag, and is the source
        /// for Reload and the target for Save.
        /// </summary>
        Settings settings;

        internal bool AlternatingLines
        {
            get { return properties.GetBoolean(ALTERNATING_LINES, settings.AlternatingLines); }
            set
            {
                properties.SetBoolean(ALTERNATING_LINES, value);
                // Flags the option as changed so Modified reports true. This happens on every
                // assignment, even when the new value equals the stored one.
                properties.GetSubProperties(ALTERNATING_LINES).SetBoolean(ALTERNATING_LINES, true);
            }
        }

        internal int BackgroundColour
        {
            get { return properties.GetInt(BACKGROUND_COLOUR, settings.BackgroundColour); }
            set
            {
                properties.SetInt(BACKGROUND_COLOUR, value);
                properties.GetSubProperties(BACKGROUND_COLOUR).SetBoolean(BACKGROUND_COLOUR, true);
            }
        }

        internal string ContainerClassName
        {
            get { return properties.GetString(CONTAINER_CLASS_NAME, settings.ContainerClassName); }
            set
            {
                properties.SetString(CONTAINER_CLASS_NAME, value);
                properties.GetSubProperties(CONTAINER_CLASS_NAME).SetBoolean(CONTAINER_CLASS_NAME, true);
            }
        }

        internal string CustomBackgroundColour
        {
            get { return properties.GetString(CUSTOM_BACKGROUND_COLOUR, settings.CustomBackgroundColour); }
            set
            {
                properties.SetString(CUSTOM_BACKGROUND_COLOUR, value);
                properties.GetSubProperties(CUSTOM_BACKGROUND_COLOUR).SetBoolean(CUSTOM_BACKGROUND_COLOUR, true);
            }
        }

        internal string ClipboardRtf
        {
            // Has no Settings counterpart, so a missing key reads as an empty string. Assigning it
            // leaves the modified flags untouched.
            get { return properties.GetString(CLIPBOARD_RTF, ""); }
            set { properties.SetString(CLIPBOARD_RTF, value); }
        }

        internal string EvenLineClassName
        {
            get { return properties.GetString(EVEN_LINE_CLASS_NAME, settings.EvenLineClassName); }
            set
            {
                properties.SetString(EVEN_LINE_CLASS_NAME, value);
                properties.GetSubProperties(EVEN_LINE_CLASS_NAME).SetBoolean(EVEN_LINE_CLASS_NAME, true);
            }
        }

        internal string Html
        {
            // Like ClipboardRtf, it is kept only in the bag and never copied to or from Settings.
            get { return properties.GetString(HTML, ""); }
            set { properties.SetString(HTML, value); }
        }

        internal bool LineNumbers
        {
            get { return properties.GetBoolean(LINE_NUMBERS, settings.LineNumbers); }
            set
            {
                properties.SetBoolean(LINE_NUMBERS, value);
                properties.GetSubProperties(LINE_NUMBERS).SetBoolean(LINE_NUMBERS, true);
            }
        }

        internal int LineNumbersStart
        {
            get { return properties.GetInt(LINE_NUMBERS_START, settings.LineNumbersStart); }
            set
            {
                properties.SetInt(LINE_NUMBERS_START, value);
                properties.GetSubProperties(LINE_NUMBERS_START).SetBoolean(LINE_NUMBERS_START, true);
            }
        }

        internal int MaxHeight
        {
            get { return properties.GetInt(MAX_HEIGHT, settings.MaxHeight); }
            set
            {
                properties.SetInt(MAX_HEIGHT, value);
                properties.GetSubProperties(MAX_HEIGHT).SetBoolean(MAX_HEIGHT, true);
            }
        }

        internal bool TitleBlock
        {
            get { return properties.GetBoolean(TITLE_BLOCK, settings.TitleBlock); }
            set
            {
                properties.SetBoolean(TITLE_BLOCK, value);
                properties.GetSubProperties(TITLE_BLOCK).SetBoolean(TITLE_BLOCK, true);
            }
        }

        internal string TitleBlockClassName
        {
            get { return properties.GetString(TITLE_BLOCK_CLASS_NAME, settings.TitleBlockClassName); }
            set
            {
                properties.SetString(TITLE_BLOCK_CLASS_NAME, value);
                properties.GetSubProperties(TITLE_BLOCK_CLASS_NAME).SetBoolean(TITLE_BLOCK_CLASS_NAME, true);
            }
        }

        internal string TitleBlockText
        {
            get { return properties.GetString(TITLE_BLOCK_TEXT, settings.TitleBlockText); }
            set
            {
                properties.SetString(TITLE_BLOCK_TEXT, value);
                properties.GetSubProperties(TITLE_BLOCK_TEXT).SetBoolean(TITLE_BLOCK_TEXT, true);
            }
        }

        internal bool Unindent
        {
            get { return properties.GetBoolean(UNINDENT, settings.Unindent); }
            set
            {
                properties.SetBoolean(UNINDENT, value);
                properties.GetSubProperties(UNINDENT).SetBoolean(UNINDENT, true);
            }
        }

        internal bool UseClassNames
        {
            get { return properties.GetBoolean(USE_CLASS_NAMES, settings.UseClassNames); }
            set
            {
                properties.SetBoolean(USE_CLASS_NAMES, value);
                properties.GetSubProperties(USE_CLASS_NAMES).SetBoolean(USE_CLASS_NAMES, true);
            }
        }

        internal bool WrapLines
        {
            get { return properties.GetBoolean(WRAP_LINES, settings.WrapLines); }
            set
            {
                properties.SetBoolean(WRAP_LINES, value);
                properties.GetSubProperties(WRAP_LINES).SetBoolean(WRAP_LINES, true);
            }
        }


        /// <summary>
        /// When set is true, every Settings value is pushed into the bag through the property
        /// setters, which also flags all fourteen options as modified. When set is false, the bag
        /// is left as it is, and getters still fall back to Settings for missing keys.
        /// </summary>
        internal PasteAsVSCodeProperties(WindowsLive.Writer.Api.IProperties properties, Settings settings, bool set)
        {
            this.properties = properties;
            this.settings = settings;

            if (set)
            {
                SetPropertiesFromSettings();
            }
        }

        internal void Reload()
        {
            // Settings are reloaded from storage first, so the copy that follows uses persisted
            // values rather than any in-memory edits; that copy flags every option as modified.
            settings.Reload();
            SetPropertiesFromSettings();
        }

        internal void Save()
        {
            // The bag values must reach Settings before Save, otherwise the stale Settings values
            // would be persisted. The modified flags are not cleared here.
            SetSettingsFromProperties();
            settings.Save();
        }

        /// <summary>
        /// Returns true as soon as any sub-property bag has its flag set. Because the default
        /// passed is true, a sub-property bag without a flag also counts as modified.
        /// </summary>
        internal bool Modified
        {
            get
            {
                foreach (string name in properties.SubPropertyNames)
                {
                    if (properties.GetSubProperties(name).GetBoolean(name, true)) return true;
                }
                return false;
            }
            set
            {
                // Writes the same value to the flag of every existing sub-property bag; setting it
                // to false clears all pending changes at once.
                foreach (string name in properties.SubPropertyNames)
                {
                    properties.GetSubProperties(name).SetBoolean(name, value);
                }
            }
        }

        /// <summary>
        /// Converts obj with ToString and writes it to the bag only when it differs from the stored
        /// entry, flagging the name as modified and returning true. For example, obj 300 against a
        /// stored "300" returns false and changes nothing. A null obj throws at the ToString call.
        /// </summary>
        internal bool SetPropertyIfNotEqual(string name, object obj)
        {
            string val = obj.ToString();
            if (properties[name] != val)
            {
                properties[name] = val;
                properties.GetSubProperties(name).SetBoolean(name, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every assignment goes through a property setter, so all fourteen options are written and
        /// flagged. Html and ClipboardRtf are not touched.
        /// </summary>
        private void SetPropertiesFromSettings()
        {
            AlternatingLines = settings.AlternatingLines;
            BackgroundColour = settings.BackgroundColour;
            ContainerClassName = settings.ContainerClassName;
            CustomBackgroundColour = settings.CustomBackgroundColour;
            EvenLineClassName = settings.EvenLineClassName;
            LineNumbers = settings.LineNumbers;
            LineNumbersStart = settings.LineNumbersStart;
            MaxHeight = settings.MaxHeight;
            TitleBlock = settings.TitleBlock;
            TitleBlockClassName = settings.TitleBlockClassName;
            TitleBlockText = settings.TitleBlockText;
            Unindent = settings.Unindent;
            UseClassNames = settings.UseClassNames;
            WrapLines = settings.WrapLines;
        }

        /// <summary>
        /// Reads go through the getters, so any key missing from the bag yields the current
        /// Settings value, which leaves that setting unchanged.
        /// </summary>
        private void SetSettingsFromProperties()
        {
            settings.AlternatingLines = AlternatingLines;
            settings.BackgroundColour = BackgroundColour;
            settings.ContainerClassName = ContainerClassName;
            settings.CustomBackgroundColour = CustomBackgroundColour;
            settings.EvenLineClassName = EvenLineClassName;
            settings.LineNumbers = LineNumbers;
            settings.LineNumbersStart = LineNumbersStart;
            settings.MaxHeight = MaxHeight;
            settings.TitleBlock = TitleBlock;
            settings.TitleBlockClassName = TitleBlockClassName;
            settings.TitleBlockText = TitleBlockText;
            settings.Unindent = Unindent;
            settings.UseClassNames = UseClassNames;
            settings.WrapLines = WrapLines;
        }

    }
}
