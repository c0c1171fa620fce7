/*
 * Runs the side panel that edits one smart content item: selecting content rebuilds a properties
 * wrapper from the item's property bag plus saved settings, and then copies each value into its
 * control. Each control's change handler writes its value back through AssignPropertyIfNotEqual,
 * which tells the host about an edit only when a stored value really changes. The class name boxes
 * are checked against one regex twice: on every keystroke, which only colours the label, and on
 * validation, which commits the value or keeps focus in the box. The colour dialog's custom
 * palette is kept in custom_background_colours from Load onward.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using WindowsLive.Writer.Api;
using LorriRa.PasteAsVSCode.Properties;

namespace LorriRa.PasteAsVSCode
{
    internal sealed class PasteAsVSCodeEditor : SmartContentEditor
    {
        /// <summary>
        /// Replaced on every selection change, and all the change handlers write through it, so it
        /// must be set before any handler fires.
        /// </summary>
        private PasteAsVSCodeProperties properties;
        /// <summary>
        /// Comma-separated integer palette entries for the colour dialog, for example "255,65280";
        /// read from settings at Load and rebuilt after each dialog.
        /// </summary>
        private string custom_background_colours;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxWrapLines = new System.Windows.Forms.CheckBox();
            this.checkBoxAlternatingLines = new System.Windows.Forms.CheckBox();
            this.checkBoxLineNumbers = new System.Windows.Forms.CheckBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.checkBoxTitleBlock = new System.Windows.Forms.CheckBox();
            this.comboBoxMaxHeight = new System.Windows.Forms.ComboBox();
            this.labelMaxHeight = new System.Windows.Forms.Label();
            this.buttonSaveAsDefaults = new System.Windows.Forms.Button();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.comboBoxBackgroundColour = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.checkBoxUnindent = new System.Windows.Forms.CheckBox();
            this.buttonCustomBackgroundColour = new System.Windows.Forms.Button();
            this.checkBoxUseClassNames = new System.Windows.Forms.CheckBox();
            this.labelContainerClassName = new System.Windows.Forms.Label();
            this.labelTitleBlockClassName = new System.Windows.Forms.Label();
            this.textBoxContainerClassName = new System.Windows.Forms.TextBox();
            this.textBoxTitleBlockClassName = new System.Windows.Forms.TextBox();
            this.textBoxTitleBlockText = new System.Windows.Forms.TextBox();
            this.textBoxEvenLineClassName = new System.Windows.Forms.TextBox();
            this.labelEvenLineClassName = new System.Windows.Forms.Label();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.textBoxLineNumbersStart = new System.Windows.Forms.TextBox();
            this.buttonPayPalDonate = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxWrapLines
            // 
            this.checkBoxWrapLines.AutoSize = true;
            this.checkBoxWrapLines.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxWrapLines.Location = new System.Drawing.Point(7, 214);
            this.checkBoxWrapLines.Name = "checkBoxWrapLines";
            this.checkBoxWrapLines.Size = new System.Drawing.Size(84, 19);
            this.checkBoxWrapLines.TabIndex = 9;
            this.checkBoxWrapLines.Text = "Wrap Lines";
            this.checkBoxWrapLines.UseVisualStyleBackColor = false;
            this.checkBoxWrapLines.CheckedChanged += new System.EventHandler(this.checkBoxWrapLines_CheckedChanged);
            // 
            // checkBoxAlternatingLines
            // 
            this.checkBoxAlternatingLines.AutoSize = true;
            this.checkBoxAlternatingLines.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxAlternatingLines.Location = new System.Drawing.Point(7, 168);
            this.checkBoxAlternatingLines.Name = "checkBoxAlternatingLines";
            this.checkBoxAlternatingLines.Size = new System.Drawing.Size(115, 19);
            this.checkBoxAlternatingLines.TabIndex = 6;
            this.checkBoxAlternatingLines.Text = "Alternating Lines";
            this.checkBoxAlternatingLines.UseVisualStyleBackColor = false;
            this.checkBoxAlternatingLines.CheckedChanged += new System.EventHandler(this.checkBoxAlternatingLines_CheckedChanged);
            // 
            // checkBoxLineNumbers
            // 
            this.checkBoxLineNumbers.AutoSize = true;
            this.checkBoxLineNumbers.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxLineNumbers.Location = new System.Drawing.Point(7, 191);
            this.checkBoxLineNumbers.Name = "checkBoxLineNumbers";
            this.checkBoxLineNumbers.Size = new System.Drawing.Size(100, 19);
            this.checkBoxLineNumbers.TabIndex = 7;
            this.checkBoxLineNumbers.Text = "Line Numbers";
            this.checkBoxLineNumbers.UseVisualStyleBackColor = false;
            this.checkBoxLineNumbers.CheckedChanged += new System.EventHandler(this.checkBoxLineNumbers_CheckedChanged);
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.Color.Transparent;
            this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitle.ForeColor = System.Drawing.Color.Blue;
            this.labelTitle.Location = new System.Drawing.Point(3, 3);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(108, 51);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Paste As Visual Studio Code";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImage = global::LorriRa.PasteAsVSCode.Properties.Resources.PasteAsVSCodeIcon64x64;
            this.pictureBox1.Location = new System.Drawing.Point(133, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // checkBoxTitleBlock
            // 
            this.checkBoxTitleBlock.AutoSize = true;
            this.checkBoxTitleBlock.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxTitleBlock.Location = new System.Drawing.Point(7, 119);
            this.checkBoxTitleBlock.Name = "checkBoxTitleBlock";
            this.checkBoxTitleBlock.Size = new System.Drawing.Size(81, 19);
            this.checkBoxTitleBlock.TabIndex = 4;
            this.checkBoxTitleBlock.Text = "Title Block";
            this.checkBoxTitleBlock.UseVisualStyleBackColor = false;
            this.checkBoxTitleBlock.CheckedChanged += new System.EventHandler(this.checkBoxTitleBlock_CheckedChanged);
            // 
            // comboBoxMaxHeight
            // 
            this.comboBoxMaxHeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMaxHeight.FormattingEnabled = true;
            this.comboBoxMaxHeight.Items.AddRange(new object[] {
            "Auto",
            "100px",
            "200px",
            "300px",
            "400px",
            "500px"});
            this.comboBoxMaxHeight.Location = new System.Drawing.Point(6, 92);
            this.comboBoxMaxHeight.Name = "comboBoxMaxHeight";
            this.comboBoxMaxHeight.Size = new System.Drawing.Size(121, 23);
            this.comboBoxMaxHeight.TabIndex = 3;
            this.comboBoxMaxHeight.SelectedIndexChanged += new System.EventHandler(this.comboBoxMaxHeight_SelectedIndexChanged);
            // 
            // labelMaxHeight
            // 
            this.labelMaxHeight.AutoSize = true;
            this.labelMaxHeight.BackColor = System.Drawing.Color.Transparent;
            this.labelMaxHeight.Location = new System.Drawing.Point(3, 76);
            this.labelMaxHeight.Name = "labelMaxHeight";
            this.labelMaxHeight.Size = new System.Drawing.Size(71, 15);
            this.labelMaxHeight.TabIndex = 2;
            this.labelMaxHeight.Text = "Max Height:";
            // 
            // buttonSaveAsDefaults
            // 
            this.buttonSaveAsDefaults.Location = new System.Drawing.Point(6, 410);
            this.buttonSaveAsDefaults.Name = "buttonSaveAsDefaults";
            this.buttonSaveAsDefaults.Size = new System.Drawing.Size(191, 33);
            this.buttonSaveAsDefaults.TabIndex = 21;
            this.buttonSaveAsDefaults.Text = "Save As Defaults";
            this.buttonSaveAsDefaults.UseVisualStyleBackColor = true;
            this.buttonSaveAsDefaults.Click += new System.EventHandler(this.buttonSaveAsDefaults_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.linkLabel1.Location = new System.Drawing.Point(12, 500);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(177, 15);
            this.linkLabel1.TabIndex = 24;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "www.plugin-vendor.example";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // comboBoxBackgroundColour
            // 
            this.comboBoxBackgroundColour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBackgroundColour.FormattingEnabled = true;
            this.comboBoxBackgroundColour.Items.AddRange(new object[] {
            "Black",
            "White",
            "Maroon",
            "Green",
            "Olive",
            "Navy",
            "Purple",
            "Teal",
            "Silver",
            "Gray",
            "Red",
            "Lime",
            "Yellow",
            "Blue",
            "Magenta",
            "Cyan",
            "Custom"});
            this.comboBoxBackgroundColour.Location = new System.Drawing.Point(7, 273);
            this.comboBoxBackgroundColour.Name = "comboBoxBackgroundColour";
            this.comboBoxBackgroundColour.Size = new System.Drawing.Size(121, 23);
            this.comboBoxBackgroundColour.TabIndex = 12;
            this.comboBoxBackgroundColour.SelectedIndexChanged += new System.EventHandler(this.comboBoxBackgroundColour_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(4, 257);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(113, 15);
            this.label5.TabIndex = 11;
            this.label5.Text = "Background Colour:";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.BackColor = System.Drawing.Color.Transparent;
            this.labelVersion.Location = new System.Drawing.Point(4, 54);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(46, 15);
            this.labelVersion.TabIndex = 1;
            this.labelVersion.Text = "v0.0.0.0";
            // 
            // checkBoxUnindent
            // 
            this.checkBoxUnindent.AutoSize = true;
            this.checkBoxUnindent.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxUnindent.Location = new System.Drawing.Point(7, 237);
            this.checkBoxUnindent.Name = "checkBoxUnindent";
            this.checkBoxUnindent.Size = new System.Drawing.Size(80, 19);
            this.checkBoxUnindent.TabIndex = 10;
            this.checkBoxUnindent.Text = "Un-indent";
            this.checkBoxUnindent.UseVisualStyleBackColor = false;
            this.checkBoxUnindent.CheckedChanged += new System.EventHandler(this.checkBoxUnindent_CheckedChanged);
            // 
            // buttonCustomBackgroundColour
            // 
            this.buttonCustomBackgroundColour.Location = new System.Drawing.Point(134, 272);
            this.buttonCustomBackgroundColour.Name = "buttonCustomBackgroundColour";
            this.buttonCustomBackgroundColour.Size = new System.Drawing.Size(26, 23);
            this.buttonCustomBackgroundColour.TabIndex = 13;
            this.buttonCustomBackgroundColour.Text = "...";
            this.buttonCustomBackgroundColour.UseVisualStyleBackColor = true;
            this.buttonCustomBackgroundColour.Click += new System.EventHandler(this.buttonCustomBackgroundColour_Click);
            // 
            // checkBoxUseClassNames
            // 
            this.checkBoxUseClassNames.AutoSize = true;
            this.checkBoxUseClassNames.Location = new System.Drawing.Point(7, 300);
            this.checkBoxUseClassNames.Name = "checkBoxUseClassNames";
            this.checkBoxUseClassNames.Size = new System.Drawing.Size(115, 19);
            this.checkBoxUseClassNames.TabIndex = 14;
            this.checkBoxUseClassNames.Text = "Use Class Names";
            this.checkBoxUseClassNames.UseVisualStyleBackColor = true;
            this.checkBoxUseClassNames.CheckedChanged += new System.EventHandler(this.checkBoxUseClassNames_CheckedChanged);
            // 
            // labelContainerClassName
            // 
            this.labelContainerClassName.AutoSize = true;
            this.labelContainerClassName.Enabled = false;
            this.labelContainerClassName.Location = new System.Drawing.Point(4, 326);
            this.labelContainerClassName.Name = "labelContainerClassName";
            this.labelContainerClassName.Size = new System.Drawing.Size(59, 15);
            this.labelContainerClassName.TabIndex = 15;
            this.labelContainerClassName.Text = "Container";
            // 
            // labelTitleBlockClassName
            // 
            this.labelTitleBlockClassName.AutoSize = true;
            this.labelTitleBlockClassName.Enabled = false;
            this.labelTitleBlockClassName.Location = new System.Drawing.Point(4, 352);
            this.labelTitleBlockClassName.Name = "labelTitleBlockClassName";
            this.labelTitleBlockClassName.Size = new System.Drawing.Size(62, 15);
            this.labelTitleBlockClassName.TabIndex = 17;
            this.labelTitleBlockClassName.Text = "Title Block";
            // 
            // textBoxContainerClassName
            // 
            this.textBoxContainerClassName.Enabled = false;
            this.textBoxContainerClassName.Location = new System.Drawing.Point(67, 323);
            this.textBoxContainerClassName.Name = "textBoxContainerClassName";
            this.textBoxContainerClassName.Size = new System.Drawing.Size(130, 23);
            this.textBoxContainerClassName.TabIndex = 16;
            this.textBoxContainerClassName.TextChanged += new System.EventHandler(this.textBoxContainerClassName_TextChanged);
            this.textBoxContainerClassName.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxContainerClassName_Validating);
            // 
            // textBoxTitleBlockClassName
            // 
            this.textBoxTitleBlockClassName.Enabled = false;
            this.textBoxTitleBlockClassName.Location = new System.Drawing.Point(67, 349);
            this.textBoxTitleBlockClassName.Name = "textBoxTitleBlockClassName";
            this.textBoxTitleBlockClassName.Size = new System.Drawing.Size(130, 23);
            this.textBoxTitleBlockClassName.TabIndex = 18;
            this.textBoxTitleBlockClassName.TextChanged += new System.EventHandler(this.textBoxTitleBlockClassName_TextChanged);
            this.textBoxTitleBlockClassName.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxTitleBlockClassName_Validating);
            // 
            // textBoxTitleBlockText
            // 
            this.textBoxTitleBlockText.Location = new System.Drawing.Point(6, 142);
            this.textBoxTitleBlockText.MaxLength = 30;
            this.textBoxTitleBlockText.Name = "textBoxTitleBlockText";
            this.textBoxTitleBlockText.Size = new System.Drawing.Size(191, 23);
            this.textBoxTitleBlockText.TabIndex = 5;
            this.textBoxTitleBlockText.TextChanged += new System.EventHandler(this.textBoxTitleBlockText_TextChanged);
            // 
            // textBoxEvenLineClassName
            // 
            this.textBoxEvenLineClassName.Enabled = false;
            this.textBoxEvenLineClassName.Location = new System.Drawing.Point(67, 375);
            this.textBoxEvenLineClassName.Name = "textBoxEvenLineClassName";
            this.textBoxEvenLineClassName.Size = new System.Drawing.Size(130, 23);
            this.textBoxEvenLineClassName.TabIndex = 20;
            this.textBoxEvenLineClassName.TextChanged += new System.EventHandler(this.textBoxEvenLineClassName_TextChanged);
            this.textBoxEvenLineClassName.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxEvenLineClassName_Validating);
            // 
            // labelEvenLineClassName
            // 
            this.labelEvenLineClassName.AutoSize = true;
            this.labelEvenLineClassName.Enabled = false;
            this.labelEvenLineClassName.Location = new System.Drawing.Point(4, 378);
            this.labelEvenLineClassName.Name = "labelEvenLineClassName";
            this.labelEvenLineClassName.Size = new System.Drawing.Size(62, 15);
            this.labelEvenLineClassName.TabIndex = 19;
            this.labelEvenLineClassName.Text = "Even Lines";
            // 
            // buttonHelp
            // 
            this.buttonHelp.Location = new System.Drawing.Point(6, 461);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(92, 26);
            this.buttonHelp.TabIndex = 22;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // textBoxLineNumbersStart
            // 
            this.textBoxLineNumbersStart.Location = new System.Drawing.Point(113, 189);
            this.textBoxLineNumbersStart.MaxLength = 30;
            this.textBoxLineNumbersStart.Name = "textBoxLineNumbersStart";
            this.textBoxLineNumbersStart.Size = new System.Drawing.Size(84, 23);
            this.textBoxLineNumbersStart.TabIndex = 8;
            this.textBoxLineNumbersStart.TextChanged += new System.EventHandler(this.textBoxLineNumbersStart_TextChanged);
            // 
            // buttonPayPalDonate
            // 
            this.buttonPayPalDonate.BackgroundImage = global::LorriRa.PasteAsVSCode.Properties.Resources.PayPalDonateOrange;
            this.buttonPayPalDonate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonPayPalDonate.FlatAppearance.BorderSize = 0;
            this.buttonPayPalDonate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonPayPalDonate.Location = new System.Drawing.Point(105, 461);
            this.buttonPayPalDonate.Name = "buttonPayPalDonate";
            this.buttonPayPalDonate.Size = new System.Drawing.Size(92, 26);
            this.buttonPayPalDonate.TabIndex = 23;
            this.buttonPayPalDonate.UseVisualStyleBackColor = true;
            this.buttonPayPalDonate.Click += new System.EventHandler(this.buttonPayPalDonate_Click);
            this.buttonPayPalDonate.MouseEnter += new System.EventHandler(this.buttonPayPalDonate_MouseEnter);
            this.buttonPayPalDonate.MouseLeave += new System.EventHandler(this.buttonPayPalDonate_MouseLeave);
            // 
            // PasteAsVSCodeEditor
            // 
            this.Controls.Add(this.buttonPayPalDonate);
            this.Controls.Add(this.textBoxLineNumbersStart);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.textBoxEvenLineClassName);
            this.Controls.Add(this.labelEvenLineClassName);
            this.Controls.Add(this.textBoxTitleBlockText);
            this.Controls.Add(this.textBoxTitleBlockClassName);
            this.Controls.Add(this.textBoxContainerClassName);
            this.Controls.Add(this.labelTitleBlockClassName);
            this.Controls.Add(this.labelContainerClassName);
            this.Controls.Add(this.checkBoxUseClassNames);
            this.Controls.Add(this.buttonCustomBackgroundColour);
            this.Controls.Add(this.checkBoxUnindent);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBoxBackgroundColour);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.buttonSaveAsDefaults);
            this.Controls.Add(this.labelMaxHeight);
            this.Controls.Add(this.comboBoxMaxHeight);
            this.Controls.Add(this.checkBoxTitleBlock);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.checkBoxLineNumbers);
            this.Controls.Add(this.checkBoxAlternatingLines);
            this.Controls.Add(this.checkBoxWrapLines);
            this.Name = "PasteAsVSCodeEditor";
            this.Size = new System.Drawing.Size(200, 600);
            this.Load += new System.EventHandler(this.PasteAsVSCodeEditor_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxWrapLines;
        private System.Windows.Forms.CheckBox checkBoxAlternatingLines;
        private System.Windows.Forms.CheckBox checkBoxLineNumbers;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckBox checkBoxTitleBlock;
        private System.Windows.Forms.ComboBox comboBoxMaxHeight;
        private System.Windows.Forms.Label labelMaxHeight;
        private System.Windows.Forms.Button buttonSaveAsDefaults;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.ComboBox comboBoxBackgroundColour;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.CheckBox checkBoxUnindent;
        private System.Windows.Forms.Button buttonCustomBackgroundColour;
        private System.Windows.Forms.CheckBox checkBoxUseClassNames;
        private System.Windows.Forms.Label labelContainerClassName;
        private System.Windows.Forms.Label labelTitleBlockClassName;
        private System.Windows.Forms.TextBox textBoxContainerClassName;
        private System.Windows.Forms.TextBox textBoxTitleBlockClassName;
        private System.Windows.Forms.TextBox textBoxTitleBlockText;
        private System.Windows.Forms.TextBox textBoxEvenLineClassName;
        private System.Windows.Forms.Label labelEvenLineClassName;
        private System.Windows.Forms.Button buttonHelp;
        private System.Windows.Forms.TextBox textBoxLineNumbersStart;
        private System.Windows.Forms.Button buttonPayPalDonate;

        /// <summary>
        /// Accepts a letter followed by letters, digits, hyphens or underscores: "code-1" and "a_b"
        /// match, while "1code", "-x" and the empty string do not.
        /// </summary>
        private Regex re_classname = new Regex(@"^[A-Za-z][A-Za-z0-9-_]*$");

        public PasteAsVSCodeEditor()
        {
            InitializeComponent();

            // Perform additional initialization on editor components that cannot be handled in the Forms designer.
            InitializeComponentABitMore();
        }

        private void InitializeComponentABitMore()
        {
            // The link spans the whole label text, so a click anywhere on it yields this URL,
            // which both the label and the donate button later open.
            LinkLabel.Link link = new LinkLabel.Link(0, linkLabel1.Text.Length, "http://www.plugin-vendor.example/downloads/pasteasvisualstudiocode/pasteasvisualstudiocode.aspx");
            linkLabel1.Links.Add(link);

            labelVersion.ForeColor = Color.Gray;
            labelVersion.Text = "v" + ProductVersion;

            // The boxes that depend on a check box start as its unchecked state implies.
            textBoxLineNumbersStart.Enabled = checkBoxLineNumbers.Checked;
            textBoxTitleBlockText.Enabled = checkBoxTitleBlock.Checked;
        }

        private void PasteAsVSCodeEditor_Load(object sender, EventArgs e)
        {
            // Loaded here rather than in the constructor; the colour button parses this string, so
            // it has to be set before that button is used.
            custom_background_colours = Settings.Default.CustomBackgroundColours;
        }

        // When the check state of check box 'cb' doesn't match value 'b' then update the checked state to match.
        private void AssignCheckedIfNotEqual(CheckBox cb, bool b)
        {
            if (cb.Checked != b)
            {
                cb.Checked = b;
            }
        }

        // When the drop-down selected index of combo box 'cb' doesn't match value 'i' then update the selected index to match.
        private void AssignSelectedIndexIfNotEqual(ComboBox cb, int i)
        {
            if (cb.SelectedIndex != i)
            {
                cb.SelectedIndex = i;
            }
        }

        // When the text of text box 'tb' doesn't match the string 'str' then update the text to match.
        private void AssignTextIfNotEqual(TextBox tb, string str)
        {
            if (tb.Text != str)
            {
                tb.Text = str;
            }
        }

        // When the property with name 'name' isn't equal to object 'obj' then update the property to that value.
        private void AssignPropertyIfNotEqual(string name, object obj)
        {
            // SetPropertyIfNotEqual reports whether it stored a new value, and only then is the
            // host told, so repeating an equal value does not mark the content as edited.
            if (properties.SetPropertyIfNotEqual(name, obj))
            {
                OnContentEdited();
            }
        }

        protected override void OnSelectedContentChanged()
        {
            base.OnSelectedContentChanged();

            // Built before the controls are filled because filling them can raise change handlers,
            // and those handlers write into this object. The values they write equal what was just
            // read, so they cause no edit notification.
            properties = new PasteAsVSCodeProperties(SelectedContent.Properties, Settings.Default, false);

            // Each helper assigns only when the control differs, so a handler runs only for a
            // control whose value actually changes.
            AssignCheckedIfNotEqual(checkBoxAlternatingLines, properties.AlternatingLines);
            AssignSelectedIndexIfNotEqual(comboBoxBackgroundColour, properties.BackgroundColour);
            AssignTextIfNotEqual(textBoxContainerClassName, properties.ContainerClassName);
            AssignTextIfNotEqual(textBoxEvenLineClassName, properties.EvenLineClassName);
            AssignCheckedIfNotEqual(checkBoxLineNumbers, properties.LineNumbers);
            AssignTextIfNotEqual(textBoxLineNumbersStart, properties.LineNumbersStart.ToString());
            AssignSelectedIndexIfNotEqual(comboBoxMaxHeight, properties.MaxHeight);
            AssignCheckedIfNotEqual(checkBoxTitleBlock, properties.TitleBlock);
            AssignTextIfNotEqual(textBoxTitleBlockClassName, properties.TitleBlockClassName);
            // The title is stored HTML-encoded and shown decoded; for example, a stored "A &amp;
            // B" displays as "A & B" and is encoded again when the text-changed handler stores it.
            AssignTextIfNotEqual(textBoxTitleBlockText, HttpUtility.HtmlDecode(properties.TitleBlockText));
            AssignCheckedIfNotEqual(checkBoxUnindent, properties.Unindent);
            AssignCheckedIfNotEqual(checkBoxUseClassNames, properties.UseClassNames);
            AssignCheckedIfNotEqual(checkBoxWrapLines, properties.WrapLines);
        }

        private void checkBoxAlternatingLines_CheckedChanged(object sender, EventArgs e)
        {
            AssignPropertyIfNotEqual("AlternatingLines", checkBoxAlternatingLines.Checked);
        }

        private void comboBoxBackgroundColour_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The custom colour button is enabled only when the last item ("Custom", index 16 of
            // 17) is selected.
            buttonCustomBackgroundColour.Enabled = (comboBoxBackgroundColour.SelectedIndex == comboBoxBackgroundColour.Items.Count - 1);
            AssignPropertyIfNotEqual("BackgroundColour", comboBoxBackgroundColour.SelectedIndex);
        }

        private void buttonCustomBackgroundColour_Click(object sender, EventArgs e)
        {
            try
            {
                using (ColorDialog cd = new ColorDialog())
                {
                    // Parses the saved palette, for example "123,456" gives {123, 456}; any parse
                    // failure here ends up in the catch's message box.
                    string[] strs = custom_background_colours.Split(',');
                    int[] ints = new int[strs.Length];
                    for (int i = 0; i < strs.Length; ++i)
                    {
                        ints[i] = Convert.ToInt32(strs[i]);
                    }
                    cd.CustomColors = ints;
                    cd.FullOpen = true;

                    // Expects a lowercase "#rrggbb" value, such as the format written below:
                    // "#1e1e1e" gives r = g = b = 30 and seeds the dialog's starting colour.
                    Match custom_background_colour_match = Regex.Match(properties.CustomBackgroundColour, @"#([0-9a-f]{2})([0-9a-f]{2})([0-9a-f]{2})");
                    int r = Convert.ToInt32(custom_background_colour_match.Groups[1].Value, 16);
                    int g = Convert.ToInt32(custom_background_colour_match.Groups[2].Value, 16);
                    int b = Convert.ToInt32(custom_background_colour_match.Groups[3].Value, 16);
                    cd.Color = Color.FromArgb(r, g, b);

                    if (cd.ShowDialog(this) == DialogResult.OK)
                    {
                        // Written back as lowercase hex so that the pattern above reads it again
                        // later; R=255, G=128, B=0 becomes "#ff8000".
                        AssignPropertyIfNotEqual("CustomBackgroundColour", string.Format("#{0:x2}{1:x2}{2:x2}", cd.Color.R, cd.Color.G, cd.Color.B));
                    }

                    // Rebuilt whether or not the dialog ended with OK, so palette edits survive a
                    // cancel; {1, 2} becomes "1,2," and then "1,2" after the trailing comma is
                    // trimmed.
                    custom_background_colours = "";
                    for (int i = 0; i < cd.CustomColors.Length; ++i)
                    {
                        custom_background_colours += cd.CustomColors[i] + ",";
                    }
                    custom_background_colours = custom_background_colours.Trim(',');
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.ApplicationTitle);
            }
        }

        private void checkBoxLineNumbers_CheckedChanged(object sender, EventArgs e)
        {
            textBoxLineNumbersStart.Enabled = checkBoxLineNumbers.Checked;
            AssignPropertyIfNotEqual("LineNumbers", checkBoxLineNumbers.Checked);
        }

        private void textBoxLineNumbersStart_TextChanged(object sender, EventArgs e)
        {
            // TryParse sets i to 0 on failure, so the starting 1 is only a placeholder; the clamp
            // below turns "abc", "0" and "-5" into 1, while " 12 " gives 12.
            int i = 1;
            int.TryParse(textBoxLineNumbersStart.Text.Trim(), out i);
            if (i < 1)
            {
                i = 1;
            }
            AssignPropertyIfNotEqual("LineNumbersStart", i);
        }

        private void comboBoxMaxHeight_SelectedIndexChanged(object sender, EventArgs e)
        {
            AssignPropertyIfNotEqual("MaxHeight", comboBoxMaxHeight.SelectedIndex);
        }

        private void checkBoxTitleBlock_CheckedChanged(object sender, EventArgs e)
        {
            AssignPropertyIfNotEqual("TitleBlock", checkBoxTitleBlock.Checked);
            // The title text box follows the check box, matching how InitializeComponentABitMore
            // sets it at startup.
            textBoxTitleBlockText.Enabled = checkBoxTitleBlock.Checked;
        }

        private void textBoxTitleBlockText_TextChanged(object sender, EventArgs e)
        {
            // The text is trimmed and then HTML-encoded before it is stored;
            // OnSelectedContentChanged decodes it for display.
            AssignPropertyIfNotEqual("TitleBlockText", HttpUtility.HtmlEncode(textBoxTitleBlockText.Text.Trim()));
        }

        private void checkBoxUnindent_CheckedChanged(object sender, EventArgs e)
        {
            AssignPropertyIfNotEqual("Unindent", checkBoxUnindent.Checked);
        }

        private void checkBoxWrapLines_CheckedChanged(object sender, EventArgs e)
        {
            AssignPropertyIfNotEqual("WrapLines", checkBoxWrapLines.Checked);
        }

        private void buttonSaveAsDefaults_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from saving is shown to the user rather than propagated to the
                // host.
                properties.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.ApplicationTitle);
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Uses the URL attached to the label's first link and starts it through the shell;
                // failures go to the message box.
                Process.Start(linkLabel1.Links[0].LinkData.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.ApplicationTitle);
            }
        }

        private void checkBoxUseClassNames_CheckedChanged(object sender, EventArgs e)
        {
            // The chained assignment enables or disables all six class name controls together;
            // while they are disabled, their Validating handlers do nothing.
            labelContainerClassName.Enabled = labelTitleBlockClassName.Enabled = labelEvenLineClassName.Enabled = textBoxContainerClassName.Enabled = textBoxTitleBlockClassName.Enabled = textBoxEvenLineClassName.Enabled = checkBoxUseClassNames.Checked;
            AssignPropertyIfNotEqual("UseClassNames", checkBoxUseClassNames.Checked);
        }

        /// <summary>
        /// This is the only place the container class name is committed. The text is trimmed first;
        /// if it matches, the name is stored, otherwise the label turns red and e.Cancel keeps
        /// focus in the box until the text is valid.
        /// </summary>
        private void textBoxContainerClassName_Validating(object sender, CancelEventArgs e)
        {
            if (textBoxContainerClassName.Enabled)
            {
                textBoxContainerClassName.Text = textBoxContainerClassName.Text.Trim();
                if (re_classname.IsMatch(textBoxContainerClassName.Text))
                {
                    labelContainerClassName.ForeColor = SystemColors.ControlText;
                    AssignPropertyIfNotEqual("ContainerClassName", textBoxContainerClassName.Text);
                }
                else
                {
                    labelContainerClassName.ForeColor = Color.Red;
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Same commit rule as the container box: trim, store on a regex match, otherwise red label
        /// and focus kept here.
        /// </summary>
        private void textBoxTitleBlockClassName_Validating(object sender, CancelEventArgs e)
        {
            if (textBoxTitleBlockClassName.Enabled)
            {
                textBoxTitleBlockClassName.Text = textBoxTitleBlockClassName.Text.Trim();
                if (re_classname.IsMatch(textBoxTitleBlockClassName.Text))
                {
                    labelTitleBlockClassName.ForeColor = SystemColors.ControlText;
                    AssignPropertyIfNotEqual("TitleBlockClassName", textBoxTitleBlockClassName.Text);
                }
                else
                {
                    labelTitleBlockClassName.ForeColor = Color.Red;
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Same commit rule for the even-line class name: trim, store on a regex match, otherwise
        /// cancel the focus change.
        /// </summary>
        private void textBoxEvenLineClassName_Validating(object sender, CancelEventArgs e)
        {
            if (textBoxEvenLineClassName.Enabled)
            {
                textBoxEvenLineClassName.Text = textBoxEvenLineClassName.Text.Trim();
                if (re_classname.IsMatch(textBoxEvenLineClassName.Text))
                {
                    labelEvenLineClassName.ForeColor = SystemColors.ControlText;
                    AssignPropertyIfNotEqual("EvenLineClassName", textBoxEvenLineClassName.Text);
                }
                else
                {
                    labelEvenLineClassName.ForeColor = Color.Red;
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Gives live feedback only and commits nothing. The text is untrimmed here, so " x" shows
        /// red until validation trims it.
        /// </summary>
        private void textBoxContainerClassName_TextChanged(object sender, EventArgs e)
        {
            if (re_classname.IsMatch(textBoxContainerClassName.Text))
            {
                labelContainerClassName.ForeColor = SystemColors.ControlText;
            }
            else
            {
                labelContainerClassName.ForeColor = Color.Red;
            }
        }

        private void textBoxTitleBlockClassName_TextChanged(object sender, EventArgs e)
        {
            if (re_classname.IsMatch(textBoxTitleBlockClassName.Text))
            {
                labelTitleBlockClassName.ForeColor = SystemColors.ControlText;
            }
            else
            {
                labelTitleBlockClassName.ForeColor = Color.Red;
            }
        }

        private void textBoxEvenLineClassName_TextChanged(object sender, EventArgs e)
        {
            if (re_classname.IsMatch(textBoxEvenLineClassName.Text))
            {
                labelEvenLineClassName.ForeColor = SystemColors.ControlText;
            }
            else
            {
                labelEvenLineClassName.ForeColor = Color.Red;
            }
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // The help page is resolved relative to the host application's startup folder, not
                // to this assembly's location.
                Process.Start(Application.StartupPath + @"\Plugins\LorriRa.PasteAsVSCode.htm");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.ApplicationTitle);
            }
        }

        private void buttonPayPalDonate_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens the same URL as the link label, taken from its first link.
                Process.Start(linkLabel1.Links[0].LinkData.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Resources.ApplicationTitle);
            }
        }

        /// <summary>
        /// Hovering swaps in the blue image, and the leave handler below restores the orange one
        /// set by InitializeComponent.
        /// </summary>
        private void buttonPayPalDonate_MouseEnter(object sender, EventArgs e)
        {
            buttonPayPalDonate.BackgroundImage = Resources.PayPalDonateBlue;
        }

        private void buttonPayPalDonate_MouseLeave(object sender, EventArgs e)
        {
            buttonPayPalDonate.BackgroundImage = Resources.PayPalDonateOrange;
        }

    }
}
