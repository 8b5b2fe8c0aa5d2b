/*
 * A clickable menu tile that pairs an icon with a text label and can show a small extra icon just
 * after the text. The constructor seeds colours and size from the main form. The Set methods only
 * store values, and RefreshData later applies them according to isSelect. Clicks anywhere on the
 * tile report its id to the main form. The extra icon either opens a URL for the current language
 * or, when that URL is empty, behaves like a normal click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MetroFramework.Controls;

using Agent;

namespace Agent.Panels
{
    public class BaseButton : MetroPanel
    {
        /// <summary>
        /// Menu id passed to MainFrm.SetState on click and returned by GetID.
        /// </summary>
        private int id;

        public PictureBox icon;
        private PictureBox extraIcon = new PictureBox();
        public Label label;
        /// <summary>
        /// Selection flag read only by RefreshData, so callers must call RefreshData after changing
        /// it.
        /// </summary>
        public bool isSelect;

        /// <summary>
        /// Registered in components by the constructor so it is disposed with the tile.
        /// </summary>
        ToolTip toolTip = new ToolTip();

        private Bitmap imgOn, imgOff;
        private Color textOn, textOff, backOn, backOff;
        private string extraURL_KO, extraURL_EN, extraHover_KO, extraHover_EN;
        private Point extraOffset;
        private bool extraVisible;

        private IContainer components;

        public BaseButton(int id)
        {
            // Must run first because it creates the components container used on the next line.
            InitializeComponent();
            components.Add(toolTip);

            // Default state colours; SetTextColor and SetBackColor can replace them before
            // RefreshData applies them.
            textOn = MainFrm.GetInstance().bg2;
            textOff = MainFrm.GetInstance().lnb_f2;
            backOn = MainFrm.GetInstance().lnb_bg2;
            backOff = MainFrm.GetInstance().lnb_bg1;

            isSelect = false;
            // Set before the label is placed, because the label's vertical centring below reads
            // this height.
            this.Size = MainFrm.GetInstance().sizeMenu;

            this.UseCustomBackColor = true;
            this.BackColor = backOff;

            icon = new PictureBox()
            {
                Size = new Size(40, 40),
                Location = new Point(15, 0)
            };
            // The icon, the label and the panel itself all route to OnClick, so a click anywhere
            // on the tile selects it.
            icon.Click += new EventHandler(OnClick);

            label = new Label()
            {
                AutoSize = true,
                Font = MainFrm.GetInstance().h3,
                ForeColor = textOff
            };
            // Measures a placeholder word only to get a line height. For example, a 40-pixel tile
            // and 20-pixel text give a label y of 10.
            Size textSize = TextRenderer.MeasureText("Dummy", label.Font);
            label.Location = new Point(56, (Size.Height - textSize.Height) / 2);
            label.Click += new EventHandler(OnClick);

            // The starting position uses the placeholder width; RefreshData moves the icon to
            // follow the real label text.
            extraIcon = new PictureBox()
            {
                Size = new Size(13, 13),
                Location = new Point(label.Location.X + textSize.Width, 12)
            };
            extraIcon.Click += new EventHandler(OnClickExtraIcon);
            extraIcon.MouseHover += new EventHandler(OnHoverExtraIcon);
            extraVisible = false;
            extraOffset = new Point(0, 0);
            extraIcon.Visible = extraVisible;

            Controls.Add(icon);
            Controls.Add(label);
            Controls.Add(extraIcon);

            this.Click += new EventHandler(OnClick);

            this.Cursor = Cursors.Hand;

            this.id = id;
        }

        /// <summary>
        /// Virtual so subclasses can change what a click does; the base version asks the main form
        /// to switch to this tile's id.
        /// </summary>
        public virtual void OnClick(object sender, EventArgs e)
        {
            MainFrm.GetInstance().SetState(id);
        }

        public void OnClickExtraIcon(object sender, EventArgs e)
        {
            // The language is read at click time, so a language change takes effect without
            // calling SetExtra again.
            if (Settings.GetInstance().language == Settings.SETTING_LANGUAGE.korean)
            {
                if (extraURL_KO != "")
                    Util.ShowURL(extraURL_KO);
                else
                    OnClick(sender, e);
            }
            else
            {
                if (extraURL_EN != "")
                    Util.ShowURL(extraURL_EN);
                else
                    OnClick(sender, e);
            }
        }

        /// <summary>
        /// Sets the tooltip text on each hover, so the text follows the language setting current at
        /// that moment.
        /// </summary>
        public void OnHoverExtraIcon(object sender, EventArgs e)
        {
            if (Settings.GetInstance().language == Settings.SETTING_LANGUAGE.korean)
            {
                toolTip.SetToolTip(extraIcon, extraHover_KO);
            }
            else
            {
                toolTip.SetToolTip(extraIcon, extraHover_EN);
            }
        }

        /// <summary>
        /// Stores the icons only; they appear on the next RefreshData.
        /// </summary>
        public void SetImage(Bitmap on, Bitmap off)
        {
            imgOn = on;
            imgOff = off;
        }

        public void SetTextColor(Color on, Color off)
        {
            textOn = on;
            textOff = off;
        }

        public void SetBackColor(Color on, Color off)
        {
            backOn = on;
            backOff = off;
        }

        /// <summary>
        /// Stores the extra icon's settings; position and visibility are applied only by
        /// RefreshData, using the offset set here.
        /// </summary>
        public void SetExtra(Bitmap icon, string ko, string en, int ox = 0, int oy = 0, bool initialSet = true)
        {
            this.extraIcon.Image = icon;
            this.extraVisible = initialSet;
            this.extraURL_KO = ko;
            this.extraURL_EN = en;
            this.extraOffset = new Point(ox, oy);
        }

        /// <summary>
        /// Takes effect only on the next RefreshData.
        /// </summary>
        public void SetExtraVisible(bool isOK)
        {
            this.extraVisible = isOK;
        }

        public void SetToolTip(string title, string ko, string en)
        {
            this.extraHover_KO = ko;
            this.extraHover_EN = en;
        }

        /// <summary>
        /// Applies the stored on or off image and colours, then moves the extra icon after the
        /// measured label text. For example, label x 56, text width 60 and offset (0,-1) give (116,
        /// 12).
        /// </summary>
        public void RefreshData()
        {
            if (isSelect)
            {
                icon.Image = imgOn;
                this.BackColor = backOn;
                label.ForeColor = textOn;
            }
            else
            {
                icon.Image = imgOff;
                this.BackColor = backOff;
                label.ForeColor = textOff;
            }

            Size textSize = TextRenderer.MeasureText(label.Text, label.Font);
            extraIcon.Location = new Point(label.Location.X + textSize.Width + extraOffset.X, 13 + extraOffset.Y);
            extraIcon.Visible = extraVisible;
        }

        public int GetID()
        {
            return id;
        }

        /// <summary>
        /// Disposing components also disposes the tooltip added in the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
