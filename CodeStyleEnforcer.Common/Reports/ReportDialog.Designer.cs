namespace Jalmera.Galritix.CodeStyleEnforcer.Common.Reports
{
  partial class ReportDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportDialog));
            this.m_ProgressBar = new System.Windows.Forms.ProgressBar();
            this.m_GenerateReport = new System.Windows.Forms.Button();
            this.m_ReportTypesLabel = new System.Windows.Forms.Label();
            this.m_ReportTypes = new System.Windows.Forms.ComboBox();
            this.m_OpenReport = new System.Windows.Forms.CheckBox();
            this.m_SaveReportDialog = new System.Windows.Forms.SaveFileDialog();
            this.m_StatusStrip = new System.Windows.Forms.StatusStrip();
            this.m_Status = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_StatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ProgressBar
            // 
            this.m_ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ProgressBar.Location = new System.Drawing.Point(12, 52);
            this.m_ProgressBar.Name = "m_ProgressBar";
            this.m_ProgressBar.Size = new System.Drawing.Size(260, 23);
            this.m_ProgressBar.Step = 1;
            this.m_ProgressBar.TabIndex = 0;
            // 
            // m_GenerateReport
            // 
            this.m_GenerateReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GenerateReport.Location = new System.Drawing.Point(197, 96);
            this.m_GenerateReport.Name = "m_GenerateReport";
            this.m_GenerateReport.Size = new System.Drawing.Size(75, 23);
            this.m_GenerateReport.TabIndex = 1;
            this.m_GenerateReport.Text = "Generate...";
            this.m_GenerateReport.UseVisualStyleBackColor = true;
            this.m_GenerateReport.Click += new System.EventHandler(this.OnGenerateReport);
            // 
            // m_ReportTypesLabel
            // 
            this.m_ReportTypesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ReportTypesLabel.AutoSize = true;
            this.m_ReportTypesLabel.Location = new System.Drawing.Point(9, 9);
            this.m_ReportTypesLabel.Name = "m_ReportTypesLabel";
            this.m_ReportTypesLabel.Size = new System.Drawing.Size(89, 13);
            this.m_ReportTypesLabel.TabIndex = 2;
            this.m_ReportTypesLabel.Text = "Report Template:";
            // 
            // m_ReportTypes
            // 
            this.m_ReportTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ReportTypes.FormattingEnabled = true;
            this.m_ReportTypes.Location = new System.Drawing.Point(12, 25);
            this.m_ReportTypes.Name = "m_ReportTypes";
            this.m_ReportTypes.Size = new System.Drawing.Size(260, 21);
            this.m_ReportTypes.Sorted = true;
            this.m_ReportTypes.TabIndex = 3;
            // 
            // m_OpenReport
            // 
            this.m_OpenReport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_OpenReport.AutoSize = true;
            this.m_OpenReport.Checked = true;
            this.m_OpenReport.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_OpenReport.Location = new System.Drawing.Point(12, 102);
            this.m_OpenReport.Name = "m_OpenReport";
            this.m_OpenReport.Size = new System.Drawing.Size(162, 17);
            this.m_OpenReport.TabIndex = 4;
            this.m_OpenReport.Text = "Open report when generated";
            this.m_OpenReport.UseVisualStyleBackColor = true;
            // 
            // m_StatusStrip
            // 
            this.m_StatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_Status});
            this.m_StatusStrip.Location = new System.Drawing.Point(0, 129);
            this.m_StatusStrip.Name = "m_StatusStrip";
            this.m_StatusStrip.Size = new System.Drawing.Size(284, 22);
            this.m_StatusStrip.TabIndex = 5;
            // 
            // m_Status
            // 
            this.m_Status.Name = "m_Status";
            this.m_Status.Size = new System.Drawing.Size(48, 17);
            this.m_Status.Text = "Status...";
            // 
            // ReportDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 151);
            this.Controls.Add(this.m_StatusStrip);
            this.Controls.Add(this.m_OpenReport);
            this.Controls.Add(this.m_ReportTypes);
            this.Controls.Add(this.m_ReportTypesLabel);
            this.Controls.Add(this.m_GenerateReport);
            this.Controls.Add(this.m_ProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(300, 185);
            this.Name = "ReportDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Generate Report";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.m_StatusStrip.ResumeLayout(false);
            this.m_StatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ProgressBar m_ProgressBar;
    private System.Windows.Forms.Button m_GenerateReport;
    private System.Windows.Forms.Label m_ReportTypesLabel;
    private System.Windows.Forms.ComboBox m_ReportTypes;
    private System.Windows.Forms.CheckBox m_OpenReport;
    private System.Windows.Forms.SaveFileDialog m_SaveReportDialog;
    private System.Windows.Forms.StatusStrip m_StatusStrip;
    private System.Windows.Forms.ToolStripStatusLabel m_Status;
  }
}
