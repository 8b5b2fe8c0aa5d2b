// Stand-in for MetroFramework.Controls.MetroTextBox: a bordered box around a real TextBox, which takes the
// text, keys and selection, with the WaterMark (PromptText) shown over it while it is empty, and a real
// Button as CustomButton.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MetroFramework.Controls
{
    public class MetroTextBox : Control
    {
        public class MetroTextButton : Button
        {
            public MetroColorStyle Style { get; set; }

            public MetroThemeStyle Theme { get; set; }

            public bool UseSelectable { get; set; }
        }

        private TextBox textBox = new TextBox();
        private Label waterMarkLabel = new Label();
        private MetroTextButton customButton = new MetroTextButton();
        private bool useCustomBackColor;
        private bool useCustomForeColor;

        public MetroTextBox()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);

            textBox.BorderStyle = BorderStyle.None;
            textBox.TextChanged += (sender, e) =>
            {
                ShowWaterMark();
                OnTextChanged(e);
            };
            textBox.KeyPress += (sender, e) => OnKeyPress(e);

            waterMarkLabel.ForeColor = Color.FromArgb(109, 109, 109);
            waterMarkLabel.TextAlign = ContentAlignment.MiddleLeft;
            waterMarkLabel.Click += (sender, e) => textBox.Focus();

            customButton.Visible = false;

            Controls.Add(customButton);
            Controls.Add(waterMarkLabel);
            Controls.Add(textBox);
            ApplyColors();
            ShowWaterMark();
        }

        public MetroTextButton CustomButton
        {
            get { return customButton; }
        }

        public MetroTextBoxSize FontSize { get; set; }

        public bool UseSelectable { get; set; }

        public bool UseCustomBackColor
        {
            get { return useCustomBackColor; }
            set { useCustomBackColor = value; OnBackColorChanged(EventArgs.Empty); Invalidate(true); }
        }

        public bool UseCustomForeColor
        {
            get { return useCustomForeColor; }
            set { useCustomForeColor = value; OnForeColorChanged(EventArgs.Empty); Invalidate(true); }
        }

        public override Color BackColor
        {
            get { return useCustomBackColor ? base.BackColor : MetroColors.Back; }
            set { base.BackColor = value; }
        }

        public override Color ForeColor
        {
            get { return useCustomForeColor ? base.ForeColor : MetroColors.Fore; }
            set { base.ForeColor = value; }
        }

        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public string[] Lines
        {
            get { return textBox.Lines; }
            set { textBox.Lines = value; }
        }

        public int MaxLength
        {
            get { return textBox.MaxLength; }
            set { textBox.MaxLength = value; }
        }

        public char PasswordChar
        {
            get { return textBox.PasswordChar; }
            set { textBox.PasswordChar = value; }
        }

        public bool ReadOnly
        {
            get { return textBox.ReadOnly; }
            set { textBox.ReadOnly = value; }
        }

        public ScrollBars ScrollBars
        {
            get { return textBox.ScrollBars; }
            set { textBox.ScrollBars = value; }
        }

        public string SelectedText
        {
            get { return textBox.SelectedText; }
            set { textBox.SelectedText = value; }
        }

        public int SelectionLength
        {
            get { return textBox.SelectionLength; }
            set { textBox.SelectionLength = value; }
        }

        public int SelectionStart
        {
            get { return textBox.SelectionStart; }
            set { textBox.SelectionStart = value; }
        }

        public bool ShortcutsEnabled
        {
            get { return textBox.ShortcutsEnabled; }
            set { textBox.ShortcutsEnabled = value; }
        }

        public HorizontalAlignment TextAlign
        {
            get { return textBox.TextAlign; }
            set
            {
                textBox.TextAlign = value;
                waterMarkLabel.TextAlign = value == HorizontalAlignment.Center ? ContentAlignment.MiddleCenter
                    : (value == HorizontalAlignment.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft);
            }
        }

        public string WaterMark
        {
            get { return waterMarkLabel.Text; }
            set { waterMarkLabel.Text = value; ShowWaterMark(); }
        }

        public string PromptText
        {
            get { return WaterMark; }
            set { WaterMark = value; }
        }

        public Color WaterMarkColor
        {
            get { return waterMarkLabel.ForeColor; }
            set { waterMarkLabel.ForeColor = value; }
        }

        public Font WaterMarkFont
        {
            get { return waterMarkLabel.Font; }
            set { waterMarkLabel.Font = value; }
        }

        public void SelectAll()
        {
            textBox.SelectAll();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            textBox.Focus();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            ApplyColors();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            ApplyColors();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            textBox.SetBounds(3, (Height - textBox.Height) / 2, Width - 6, textBox.Height);
            waterMarkLabel.SetBounds(1, 1, Width - 2, Height - 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Pen pen = new Pen(MetroColors.Border))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
            base.OnPaint(e);
        }

        private void ApplyColors()
        {
            textBox.BackColor = BackColor;
            textBox.ForeColor = ForeColor;
            waterMarkLabel.BackColor = BackColor;
        }

        private void ShowWaterMark()
        {
            waterMarkLabel.Visible = textBox.Text.Length == 0 && waterMarkLabel.Text.Length > 0;
        }
    }
}
