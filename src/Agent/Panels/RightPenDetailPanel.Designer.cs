namespace Agent.Panels
{
    partial class RightPenDetailPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panelSpace = new System.Windows.Forms.Panel();
            this.labelFreePercent = new System.Windows.Forms.Label();
            this.labelFreeSpace = new System.Windows.Forms.Label();
            this.labelStorageSpace = new System.Windows.Forms.Label();
            this.panelFirmware = new System.Windows.Forms.Panel();
            this.labelFirmVersion = new System.Windows.Forms.Label();
            this.labelFirmUpdate = new System.Windows.Forms.Label();
            this.panelBattery = new System.Windows.Forms.Panel();
            this.labelBatteryPercent = new System.Windows.Forms.Label();
            this.labelBatteryLevel = new System.Windows.Forms.Label();
            this.labelChangeName = new System.Windows.Forms.Label();
            this.labelChangePassword = new System.Windows.Forms.Label();
            this.panelPenSetting = new System.Windows.Forms.Panel();
            this.btnNewPassword = new System.Windows.Forms.Button();
            this.btnNewName = new System.Windows.Forms.Button();
            this.tbNewPassword = new MetroFramework.Controls.MetroTextBox();
            this.tbNewName = new MetroFramework.Controls.MetroTextBox();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnDataTransfer = new System.Windows.Forms.Button();
            this.btnDisconnect = new System.Windows.Forms.Button();
            this.labelMacAddress = new System.Windows.Forms.Label();
            this.panelSpace.SuspendLayout();
            this.panelFirmware.SuspendLayout();
            this.panelBattery.SuspendLayout();
            this.panelPenSetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSpace
            // 
            this.panelSpace.BackColor = System.Drawing.Color.White;
            this.panelSpace.Controls.Add(this.labelFreePercent);
            this.panelSpace.Controls.Add(this.labelFreeSpace);
            this.panelSpace.Controls.Add(this.labelStorageSpace);
            this.panelSpace.Location = new System.Drawing.Point(460, 110);
            this.panelSpace.Name = "panelSpace";
            this.panelSpace.Size = new System.Drawing.Size(400, 80);
            this.panelSpace.TabIndex = 7;
            // 
            // labelFreePercent
            // 
            this.labelFreePercent.AutoSize = true;
            this.labelFreePercent.Location = new System.Drawing.Point(238, 31);
            this.labelFreePercent.Name = "labelFreePercent";
            this.labelFreePercent.Size = new System.Drawing.Size(27, 12);
            this.labelFreePercent.TabIndex = 8;
            this.labelFreePercent.Text = "63%";
            // 
            // labelFreeSpace
            // 
            this.labelFreeSpace.AutoSize = true;
            this.labelFreeSpace.Location = new System.Drawing.Point(78, 46);
            this.labelFreeSpace.Name = "labelFreeSpace";
            this.labelFreeSpace.Size = new System.Drawing.Size(59, 12);
            this.labelFreeSpace.TabIndex = 6;
            this.labelFreeSpace.Text = "62 / 100%";
            // 
            // labelStorageSpace
            // 
            this.labelStorageSpace.AutoSize = true;
            this.labelStorageSpace.Location = new System.Drawing.Point(76, 15);
            this.labelStorageSpace.Name = "labelStorageSpace";
            this.labelStorageSpace.Size = new System.Drawing.Size(73, 12);
            this.labelStorageSpace.TabIndex = 5;
            this.labelStorageSpace.Text = "Used space";
            // 
            // panelFirmware
            // 
            this.panelFirmware.BackColor = System.Drawing.Color.White;
            this.panelFirmware.Controls.Add(this.labelFirmVersion);
            this.panelFirmware.Controls.Add(this.labelFirmUpdate);
            this.panelFirmware.Location = new System.Drawing.Point(40, 210);
            this.panelFirmware.Name = "panelFirmware";
            this.panelFirmware.Size = new System.Drawing.Size(820, 80);
            this.panelFirmware.TabIndex = 6;
            // 
            // labelFirmVersion
            // 
            this.labelFirmVersion.AutoSize = true;
            this.labelFirmVersion.Location = new System.Drawing.Point(78, 46);
            this.labelFirmVersion.Name = "labelFirmVersion";
            this.labelFirmVersion.Size = new System.Drawing.Size(41, 12);
            this.labelFirmVersion.TabIndex = 7;
            this.labelFirmVersion.Text = "v 1.0.5";
            // 
            // labelFirmUpdate
            // 
            this.labelFirmUpdate.AutoSize = true;
            this.labelFirmUpdate.Location = new System.Drawing.Point(76, 15);
            this.labelFirmUpdate.Name = "labelFirmUpdate";
            this.labelFirmUpdate.Size = new System.Drawing.Size(103, 12);
            this.labelFirmUpdate.TabIndex = 6;
            this.labelFirmUpdate.Text = "Firmware version";
            // 
            // panelBattery
            // 
            this.panelBattery.BackColor = System.Drawing.Color.White;
            this.panelBattery.Controls.Add(this.labelBatteryPercent);
            this.panelBattery.Controls.Add(this.labelBatteryLevel);
            this.panelBattery.Location = new System.Drawing.Point(40, 110);
            this.panelBattery.Name = "panelBattery";
            this.panelBattery.Size = new System.Drawing.Size(400, 80);
            this.panelBattery.TabIndex = 9;
            // 
            // labelBatteryPercent
            // 
            this.labelBatteryPercent.AutoSize = true;
            this.labelBatteryPercent.Location = new System.Drawing.Point(78, 46);
            this.labelBatteryPercent.Name = "labelBatteryPercent";
            this.labelBatteryPercent.Size = new System.Drawing.Size(27, 12);
            this.labelBatteryPercent.TabIndex = 6;
            this.labelBatteryPercent.Text = "54%";
            // 
            // labelBatteryLevel
            // 
            this.labelBatteryLevel.AutoSize = true;
            this.labelBatteryLevel.Location = new System.Drawing.Point(76, 15);
            this.labelBatteryLevel.Name = "labelBatteryLevel";
            this.labelBatteryLevel.Size = new System.Drawing.Size(74, 12);
            this.labelBatteryLevel.TabIndex = 5;
            this.labelBatteryLevel.Text = "Battery level";
            // 
            // labelChangeName
            // 
            this.labelChangeName.AutoSize = true;
            this.labelChangeName.Location = new System.Drawing.Point(27, 30);
            this.labelChangeName.Name = "labelChangeName";
            this.labelChangeName.Size = new System.Drawing.Size(85, 12);
            this.labelChangeName.TabIndex = 6;
            this.labelChangeName.Text = "기기 이름 변경";
            // 
            // labelChangePassword
            // 
            this.labelChangePassword.AutoSize = true;
            this.labelChangePassword.Location = new System.Drawing.Point(447, 30);
            this.labelChangePassword.Name = "labelChangePassword";
            this.labelChangePassword.Size = new System.Drawing.Size(109, 12);
            this.labelChangePassword.TabIndex = 7;
            this.labelChangePassword.Text = "기기 비밀번호 변경";
            // 
            // panelPenSetting
            // 
            this.panelPenSetting.BackColor = System.Drawing.Color.White;
            this.panelPenSetting.Controls.Add(this.btnNewPassword);
            this.panelPenSetting.Controls.Add(this.btnNewName);
            this.panelPenSetting.Controls.Add(this.tbNewPassword);
            this.panelPenSetting.Controls.Add(this.tbNewName);
            this.panelPenSetting.Controls.Add(this.labelChangePassword);
            this.panelPenSetting.Controls.Add(this.labelChangeName);
            this.panelPenSetting.Location = new System.Drawing.Point(40, 310);
            this.panelPenSetting.Name = "panelPenSetting";
            this.panelPenSetting.Size = new System.Drawing.Size(820, 175);
            this.panelPenSetting.TabIndex = 8;
            // 
            // btnNewPassword
            // 
            this.btnNewPassword.Location = new System.Drawing.Point(679, 115);
            this.btnNewPassword.Name = "btnNewPassword";
            this.btnNewPassword.Size = new System.Drawing.Size(110, 30);
            this.btnNewPassword.TabIndex = 23;
            this.btnNewPassword.Text = "변경사항 저장";
            this.btnNewPassword.UseVisualStyleBackColor = true;
            this.btnNewPassword.Click += new System.EventHandler(this.btnNewPassword_Click);
            // 
            // btnNewName
            // 
            this.btnNewName.Location = new System.Drawing.Point(260, 115);
            this.btnNewName.Name = "btnNewName";
            this.btnNewName.Size = new System.Drawing.Size(110, 30);
            this.btnNewName.TabIndex = 23;
            this.btnNewName.Text = "변경사항 저장";
            this.btnNewName.UseVisualStyleBackColor = true;
            this.btnNewName.Click += new System.EventHandler(this.btnNewName_Click);
            // 
            // tbNewPassword
            // 
            this.tbNewPassword.CustomButton.Image = null;
            this.tbNewPassword.CustomButton.Location = new System.Drawing.Point(316, 1);
            this.tbNewPassword.CustomButton.Name = "";
            this.tbNewPassword.CustomButton.Size = new System.Drawing.Size(23, 23);
            this.tbNewPassword.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tbNewPassword.CustomButton.TabIndex = 1;
            this.tbNewPassword.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tbNewPassword.CustomButton.UseSelectable = true;
            this.tbNewPassword.CustomButton.Visible = false;
            this.tbNewPassword.Enabled = false;
            this.tbNewPassword.Lines = new string[] {
        "●●●●"};
            this.tbNewPassword.Location = new System.Drawing.Point(450, 69);
            this.tbNewPassword.MaxLength = 32767;
            this.tbNewPassword.Name = "tbNewPassword";
            this.tbNewPassword.PasswordChar = '\0';
            this.tbNewPassword.ReadOnly = true;
            this.tbNewPassword.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tbNewPassword.SelectedText = "";
            this.tbNewPassword.SelectionLength = 0;
            this.tbNewPassword.SelectionStart = 0;
            this.tbNewPassword.ShortcutsEnabled = true;
            this.tbNewPassword.Size = new System.Drawing.Size(340, 25);
            this.tbNewPassword.TabIndex = 20;
            this.tbNewPassword.Text = "●●●●";
            this.tbNewPassword.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbNewPassword.UseCustomBackColor = true;
            this.tbNewPassword.UseCustomForeColor = true;
            this.tbNewPassword.UseSelectable = true;
            this.tbNewPassword.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tbNewPassword.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // tbNewName
            // 
            this.tbNewName.CustomButton.Image = null;
            this.tbNewName.CustomButton.Location = new System.Drawing.Point(316, 1);
            this.tbNewName.CustomButton.Name = "";
            this.tbNewName.CustomButton.Size = new System.Drawing.Size(23, 23);
            this.tbNewName.CustomButton.Style = MetroFramework.MetroColorStyle.Blue;
            this.tbNewName.CustomButton.TabIndex = 1;
            this.tbNewName.CustomButton.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tbNewName.CustomButton.UseSelectable = true;
            this.tbNewName.CustomButton.Visible = false;
            this.tbNewName.Enabled = false;
            this.tbNewName.Lines = new string[] {
        "metroTextBox1"};
            this.tbNewName.Location = new System.Drawing.Point(30, 69);
            this.tbNewName.MaxLength = 32767;
            this.tbNewName.Name = "tbNewName";
            this.tbNewName.PasswordChar = '\0';
            this.tbNewName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tbNewName.SelectedText = "";
            this.tbNewName.SelectionLength = 0;
            this.tbNewName.SelectionStart = 0;
            this.tbNewName.ShortcutsEnabled = true;
            this.tbNewName.Size = new System.Drawing.Size(340, 25);
            this.tbNewName.TabIndex = 19;
            this.tbNewName.Text = "metroTextBox1";
            this.tbNewName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbNewName.UseCustomBackColor = true;
            this.tbNewName.UseCustomForeColor = true;
            this.tbNewName.UseSelectable = true;
            this.tbNewName.WaterMarkColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.tbNewName.WaterMarkFont = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Pixel);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(450, 715);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(200, 45);
            this.btnBack.TabIndex = 10;
            this.btnBack.Text = "뒤로 가기";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnDataTransfer
            // 
            this.btnDataTransfer.Location = new System.Drawing.Point(660, 715);
            this.btnDataTransfer.Name = "btnDataTransfer";
            this.btnDataTransfer.Size = new System.Drawing.Size(200, 45);
            this.btnDataTransfer.TabIndex = 11;
            this.btnDataTransfer.Text = "데이터 이동";
            this.btnDataTransfer.UseVisualStyleBackColor = true;
            this.btnDataTransfer.Click += new System.EventHandler(this.btnDataTransfer_Click);
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Location = new System.Drawing.Point(750, 35);
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Size = new System.Drawing.Size(110, 30);
            this.btnDisconnect.TabIndex = 12;
            this.btnDisconnect.Text = "연결해제";
            this.btnDisconnect.UseVisualStyleBackColor = true;
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
            // 
            // labelMacAddress
            // 
            this.labelMacAddress.AutoSize = true;
            this.labelMacAddress.Location = new System.Drawing.Point(151, 42);
            this.labelMacAddress.Name = "labelMacAddress";
            this.labelMacAddress.Size = new System.Drawing.Size(97, 12);
            this.labelMacAddress.TabIndex = 13;
            this.labelMacAddress.Text = "11:22:33:44:55:66";
            // 
            // RightPenDetailPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelMacAddress);
            this.Controls.Add(this.btnDisconnect);
            this.Controls.Add(this.btnDataTransfer);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.panelPenSetting);
            this.Controls.Add(this.panelBattery);
            this.Controls.Add(this.panelSpace);
            this.Controls.Add(this.panelFirmware);
            this.Name = "RightPenDetailPanel";
            this.Size = new System.Drawing.Size(900, 800);
            this.Load += new System.EventHandler(this.RightPenDetailPanel_Load);
            this.panelSpace.ResumeLayout(false);
            this.panelSpace.PerformLayout();
            this.panelFirmware.ResumeLayout(false);
            this.panelFirmware.PerformLayout();
            this.panelBattery.ResumeLayout(false);
            this.panelBattery.PerformLayout();
            this.panelPenSetting.ResumeLayout(false);
            this.panelPenSetting.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel panelSpace;
        private System.Windows.Forms.Label labelFreePercent;
        private System.Windows.Forms.Label labelFreeSpace;
        private System.Windows.Forms.Label labelStorageSpace;
        private System.Windows.Forms.Panel panelFirmware;
        private System.Windows.Forms.Label labelFirmVersion;
        private System.Windows.Forms.Label labelFirmUpdate;
        private System.Windows.Forms.Panel panelBattery;
        private System.Windows.Forms.Label labelBatteryPercent;
        private System.Windows.Forms.Label labelBatteryLevel;
        private System.Windows.Forms.Label labelChangeName;
        private System.Windows.Forms.Label labelChangePassword;
        private System.Windows.Forms.Panel panelPenSetting;
        private MetroFramework.Controls.MetroTextBox tbNewPassword;
        private MetroFramework.Controls.MetroTextBox tbNewName;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnDataTransfer;
        private System.Windows.Forms.Button btnDisconnect;
        private System.Windows.Forms.Label labelMacAddress;
        private System.Windows.Forms.Button btnNewPassword;
        private System.Windows.Forms.Button btnNewName;
    }
}
