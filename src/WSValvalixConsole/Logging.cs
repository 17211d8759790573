/*
 * Reads a text log with fixed-width fields and lists its entries in a read-only grid. The
 * constructor builds the controls, then parses the file given as its argument. Each line becomes a
 * rigalog row, and the rows are bound to the grid with the file's last line at the top.
 */
namespace WSValvalixConsole
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class Logging : Form
    {
        private IContainer components;
        private Panel panel2;
        private DataGridView grdLog;

        public Logging(string logFile)
        {
            this.InitializeComponent();
            // Must run after InitializeComponent, because LoadLog binds to grdLog, which is
            // created there.
            this.LoadLog(logFile);
        }

        private void LoadLog(string logfile)
        {
            // A null or empty path leaves the grid empty and shows no message.
            if (!string.IsNullOrEmpty(logfile))
            {
                try
                {
                    using (StreamReader reader = File.OpenText(logfile))
                    {
                        List<rigalog> list = new List<rigalog>();
                        while (!reader.EndOfStream)
                        {
                            string str = reader.ReadLine();
                            // Lines of 24 characters or fewer are skipped, which keeps every
                            // Substring below in range: characters 0–18 hold the timestamp, 19–23
                            // the type, and 24 onward the message.
                            if (str.Length > 0x18)
                            {
                                rigalog item = new rigalog {
                                    dataora = str.Substring(0, 0x13),
                                    tipo = str.Substring(0x13, 5),
                                    messaggio = str.Substring(0x18)
                                };
                                if (item.tipo == " ERR ")
                                {
                                    item.tipo = "ERRORE";
                                }
                                list.Add(item);
                            }
                        }
                        // Reverses the file's order so the last line written appears in the first
                        // row.
                        list.Reverse();
                        this.grdLog.DataSource = list;
                        // Stretches the last generated column to fill the grid's remaining width.
                        this.grdLog.Columns[this.grdLog.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    }
                }
                catch (Exception exception)
                {
                    // Any failure while opening or reading the file is reported only through this
                    // message box.
                    MessageBox.Show(exception.Message, "VALVALIX - Modulo di invio", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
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
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            DataGridViewCellStyle style2 = new DataGridViewCellStyle();
            DataGridViewCellStyle style3 = new DataGridViewCellStyle();
            this.panel2 = new Panel();
            this.grdLog = new DataGridView();
            this.panel2.SuspendLayout();
            ((ISupportInitialize) this.grdLog).BeginInit();
            base.SuspendLayout();
            this.panel2.BackColor = Color.White;
            this.panel2.Controls.Add(this.grdLog);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(0x250, 0x16e);
            this.panel2.TabIndex = 1;
            this.grdLog.AllowUserToResizeRows = false;
            style.Alignment = DataGridViewContentAlignment.MiddleLeft;
            style.BackColor = SystemColors.Control;
            style.Font = new Font("Tahoma", 7f);
            style.ForeColor = SystemColors.WindowText;
            style.SelectionBackColor = SystemColors.Highlight;
            style.SelectionForeColor = SystemColors.HighlightText;
            style.WrapMode = DataGridViewTriState.True;
            this.grdLog.ColumnHeadersDefaultCellStyle = style;
            this.grdLog.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdLog.Dock = DockStyle.Fill;
            this.grdLog.GridColor = Color.White;
            this.grdLog.Location = new Point(0, 0);
            this.grdLog.Name = "grdLog";
            this.grdLog.ReadOnly = true;
            this.grdLog.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            style2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            style2.BackColor = SystemColors.Control;
            style2.Font = new Font("Tahoma", 6.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            style2.ForeColor = SystemColors.WindowText;
            style2.SelectionBackColor = SystemColors.Highlight;
            style2.SelectionForeColor = SystemColors.HighlightText;
            style2.WrapMode = DataGridViewTriState.True;
            this.grdLog.RowHeadersDefaultCellStyle = style2;
            this.grdLog.RowHeadersVisible = false;
            style3.Font = new Font("Tahoma", 6.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.grdLog.RowsDefaultCellStyle = style3;
            this.grdLog.Size = new Size(0x250, 0x16e);
            this.grdLog.TabIndex = 2;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x250, 0x16e);
            base.Controls.Add(this.panel2);
            base.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            base.Name = "Loggin";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "VALVALIX - Log File";
            this.panel2.ResumeLayout(false);
            ((ISupportInitialize) this.grdLog).EndInit();
            base.ResumeLayout(false);
        }

        private class rigalog
        {
            public string dataora { get; set; }

            public string tipo { get; set; }

            public string messaggio { get; set; }
        }
    }
}
