namespace WSValvalixConsole
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Form for editing the keys of Settings.xml. Keys are read-only and rows can't be added or
    /// removed, so saving writes back only the keys that were loaded.
    /// </summary>
    public class Configurazione : Form
    {
        private IContainer components;
        private Panel panel1;
        private DataGridView grdConfig;
        private DataGridViewTextBoxColumn colChiave;
        private DataGridViewTextBoxColumn colValore;
        private Button btnSalva;
        private Button btnAnnulla;

        public Configurazione()
        {
            this.InitializeComponent();
            // Settings.xml is looked up in the current working directory, not in the program
            // folder.
            ConfigurationManager.ConfigurationManager csc = new ConfigurationManager.ConfigurationManager(Path.GetFullPath("."), @"Settings.xml");
            foreach (string lvKey in csc.AppSettings.AllKeys)
            {
                this.grdConfig.Rows.Add(lvKey, csc.AppSettings[lvKey]);
            }
        }

        private void btnSalva_Click(object sender, EventArgs e)
        {
            // Commits the cell still being edited, so a value typed before pressing Enter (Salva
            // is the AcceptButton) is saved too.
            this.grdConfig.EndEdit();
            ConfigurationManager.ConfigurationManager csc = new ConfigurationManager.ConfigurationManager(Path.GetFullPath("."), @"Settings.xml");
            // The old value must be read before the loop overwrites it.
            string lvOldPath = csc.AppSettings["cartella_locale"];
            foreach (DataGridViewRow lvRow in this.grdConfig.Rows)
            {
                // Convert.ToString turns an empty (null) cell into an empty string.
                csc.AppSettings[(string) lvRow.Cells[0].Value] = Convert.ToString(lvRow.Cells[1].Value);
            }
            // La cartella precedente resta in old_cartella_attuale, da cui CopyFromOldPath riprende i file.
            if (lvOldPath != csc.AppSettings["cartella_locale"])
            {
                csc.AppSettings["old_cartella_attuale"] = lvOldPath;
            }
            // On failure the form stays open, so the user can retry or cancel.
            if (csc.Save() == false)
            {
                MessageBox.Show("Impossibile salvare il file Settings.xml", "VALVALIX - Configurazione", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            base.DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.grdConfig = new DataGridView();
            this.colChiave = new DataGridViewTextBoxColumn();
            this.colValore = new DataGridViewTextBoxColumn();
            this.btnSalva = new Button();
            this.btnAnnulla = new Button();
            this.panel1.SuspendLayout();
            ((ISupportInitialize) this.grdConfig).BeginInit();
            base.SuspendLayout();
            this.grdConfig.AllowUserToAddRows = false;
            this.grdConfig.AllowUserToDeleteRows = false;
            this.grdConfig.Columns.AddRange(new DataGridViewColumn[] { this.colChiave, this.colValore });
            this.grdConfig.Dock = DockStyle.Fill;
            this.grdConfig.Name = "grdConfig";
            this.grdConfig.RowHeadersVisible = false;
            this.grdConfig.TabIndex = 0;
            this.colChiave.HeaderText = "Chiave";
            this.colChiave.Name = "colChiave";
            this.colChiave.ReadOnly = true;
            this.colChiave.Width = 0xb4;
            this.colValore.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colValore.HeaderText = "Valore";
            this.colValore.Name = "colValore";
            this.panel1.Controls.Add(this.btnSalva);
            this.panel1.Controls.Add(this.btnAnnulla);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(0x250, 0x24);
            this.panel1.TabIndex = 1;
            this.btnSalva.Location = new Point(0x1a6, 7);
            this.btnSalva.Name = "btnSalva";
            this.btnSalva.Size = new Size(0x4b, 0x17);
            this.btnSalva.TabIndex = 0;
            this.btnSalva.Text = "Salva";
            this.btnSalva.Click += new EventHandler(this.btnSalva_Click);
            this.btnAnnulla.DialogResult = DialogResult.Cancel;
            this.btnAnnulla.Location = new Point(0x1f7, 7);
            this.btnAnnulla.Name = "btnAnnulla";
            this.btnAnnulla.Size = new Size(0x4b, 0x17);
            this.btnAnnulla.TabIndex = 1;
            this.btnAnnulla.Text = "Annulla";
            base.AcceptButton = this.btnSalva;
            base.CancelButton = this.btnAnnulla;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x250, 0x16e);
            base.Controls.Add(this.grdConfig);
            base.Controls.Add(this.panel1);
            base.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            base.Name = "Configurazione";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VALVALIX - Configurazione";
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize) this.grdConfig).EndInit();
            base.ResumeLayout(false);
        }
    }
}
