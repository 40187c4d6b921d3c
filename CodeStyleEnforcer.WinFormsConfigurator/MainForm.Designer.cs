namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    partial class MainForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.m_SplitContainer = new System.Windows.Forms.SplitContainer();
            this.m_RuleCategories = new System.Windows.Forms.ListView();
            this.m_CategoryColumn = new System.Windows.Forms.ColumnHeader();
            this.m_OK = new System.Windows.Forms.Button();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.m_Default = new System.Windows.Forms.Button();
            this.m_GlobalRulesFolder = new System.Windows.Forms.TextBox();
            this.m_GlobalRulesFolderLabel = new System.Windows.Forms.Label();
            this.m_BrowseFolder = new System.Windows.Forms.Button();
            this.m_SplitContainer.Panel1.SuspendLayout();
            this.m_SplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_SplitContainer
            // 
            this.m_SplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SplitContainer.Location = new System.Drawing.Point(12, 12);
            this.m_SplitContainer.Name = "m_SplitContainer";
            // 
            // m_SplitContainer.Panel1
            // 
            this.m_SplitContainer.Panel1.Controls.Add(this.m_RuleCategories);
            // 
            // m_SplitContainer.Panel2
            // 
            this.m_SplitContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.m_SplitContainer.Size = new System.Drawing.Size(662, 350);
            this.m_SplitContainer.SplitterDistance = 109;
            this.m_SplitContainer.TabIndex = 0;
            // 
            // m_RuleCategories
            // 
            this.m_RuleCategories.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_CategoryColumn});
            this.m_RuleCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RuleCategories.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_RuleCategories.FullRowSelect = true;
            this.m_RuleCategories.HideSelection = false;
            this.m_RuleCategories.Location = new System.Drawing.Point(0, 0);
            this.m_RuleCategories.MultiSelect = false;
            this.m_RuleCategories.Name = "m_RuleCategories";
            this.m_RuleCategories.Scrollable = false;
            this.m_RuleCategories.Size = new System.Drawing.Size(109, 350);
            this.m_RuleCategories.TabIndex = 1;
            this.m_RuleCategories.UseCompatibleStateImageBehavior = false;
            this.m_RuleCategories.View = System.Windows.Forms.View.Details;
            this.m_RuleCategories.SelectedIndexChanged += new System.EventHandler(this.OnCategoryChanged);
            // 
            // m_CategoryColumn
            // 
            this.m_CategoryColumn.Text = "Rule Category";
            this.m_CategoryColumn.Width = 137;
            // 
            // m_OK
            // 
            this.m_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OK.Location = new System.Drawing.Point(518, 417);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new System.Drawing.Size(75, 23);
            this.m_OK.TabIndex = 1;
            this.m_OK.Text = "Save";
            this.m_OK.UseVisualStyleBackColor = true;
            this.m_OK.Click += new System.EventHandler(OnOK);
            // 
            // m_Cancel
            // 
            this.m_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_Cancel.Location = new System.Drawing.Point(599, 417);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(75, 23);
            this.m_Cancel.TabIndex = 2;
            this.m_Cancel.Text = "Exit";
            this.m_Cancel.UseVisualStyleBackColor = true;
            this.m_Cancel.Click += new System.EventHandler(OnCancel);
            // 
            // m_Default
            // 
            this.m_Default.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_Default.Location = new System.Drawing.Point(12, 417);
            this.m_Default.Name = "m_Default";
            this.m_Default.Size = new System.Drawing.Size(75, 23);
            this.m_Default.TabIndex = 3;
            this.m_Default.Text = "Default";
            this.m_Default.UseVisualStyleBackColor = true;
            this.m_Default.Click += new System.EventHandler(OnDefault);
            // 
            // m_GlobalRulesFolder
            // 
            this.m_GlobalRulesFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GlobalRulesFolder.Location = new System.Drawing.Point(12, 391);
            this.m_GlobalRulesFolder.Name = "m_GlobalRulesFolder";
            this.m_GlobalRulesFolder.ReadOnly = true;
            this.m_GlobalRulesFolder.Size = new System.Drawing.Size(629, 20);
            this.m_GlobalRulesFolder.TabIndex = 4;
            // 
            // m_GlobalRulesFolderLabel
            // 
            this.m_GlobalRulesFolderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_GlobalRulesFolderLabel.AutoSize = true;
            this.m_GlobalRulesFolderLabel.Location = new System.Drawing.Point(12, 375);
            this.m_GlobalRulesFolderLabel.Name = "m_GlobalRulesFolderLabel";
            this.m_GlobalRulesFolderLabel.Size = new System.Drawing.Size(102, 13);
            this.m_GlobalRulesFolderLabel.TabIndex = 5;
            this.m_GlobalRulesFolderLabel.Text = "Global Rules Folder:";
            // 
            // m_BrowseFolder
            // 
            this.m_BrowseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BrowseFolder.Location = new System.Drawing.Point(647, 389);
            this.m_BrowseFolder.Name = "m_BrowseFolder";
            this.m_BrowseFolder.Size = new System.Drawing.Size(27, 23);
            this.m_BrowseFolder.TabIndex = 6;
            this.m_BrowseFolder.Text = "...";
            this.m_BrowseFolder.UseVisualStyleBackColor = true;
            this.m_BrowseFolder.Click += new System.EventHandler(OnBrowseFolder);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(686, 452);
            this.Controls.Add(this.m_BrowseFolder);
            this.Controls.Add(this.m_GlobalRulesFolderLabel);
            this.Controls.Add(this.m_GlobalRulesFolder);
            this.Controls.Add(this.m_Default);
            this.Controls.Add(this.m_Cancel);
            this.Controls.Add(this.m_OK);
            this.Controls.Add(this.m_SplitContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.Text = "Code Style Enforcer Configurator";
            this.m_SplitContainer.Panel1.ResumeLayout(false);
            this.m_SplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.SplitContainer m_SplitContainer;
        private System.Windows.Forms.ListView m_RuleCategories;
        private System.Windows.Forms.ColumnHeader m_CategoryColumn;
        private System.Collections.Generic.Dictionary<string, IOptions> m_OptionPages;
        private RulesData<NameRuleData> m_NameRulesData;
        private System.Windows.Forms.Button m_OK;
        private System.Windows.Forms.Button m_Cancel;
        private System.Windows.Forms.Button m_Default;
        private RulesData<VisibilityRuleData> m_VisibilityRulesData;
        private RulesData<ImplementationRuleData> m_ImplementationRulesData;
        private System.Windows.Forms.TextBox m_GlobalRulesFolder;
        private System.Windows.Forms.Label m_GlobalRulesFolderLabel;
        private System.Windows.Forms.Button m_BrowseFolder;
    }
}
