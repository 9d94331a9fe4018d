namespace ValdeZo
{
    partial class Form1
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

        #region Code généré par le Concepteur Windows Form

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.flowMdp = new System.Windows.Forms.FlowLayoutPanel();
            this.labelMdp = new System.Windows.Forms.Label();
            this.textMdp = new System.Windows.Forms.TextBox();
            this.buttonMdp = new System.Windows.Forms.Button();
            this.labelLangue = new System.Windows.Forms.Label();
            this.comboLangue = new System.Windows.Forms.ComboBox();
            this.flowCompte = new System.Windows.Forms.FlowLayoutPanel();
            this.labelServeur = new System.Windows.Forms.Label();
            this.textServeur = new System.Windows.Forms.TextBox();
            this.labelPort = new System.Windows.Forms.Label();
            this.textPort = new System.Windows.Forms.TextBox();
            this.labelMode = new System.Windows.Forms.Label();
            this.comboMode = new System.Windows.Forms.ComboBox();
            this.labelAdresse = new System.Windows.Forms.Label();
            this.textAdresse = new System.Windows.Forms.TextBox();
            this.labelPasse = new System.Windows.Forms.Label();
            this.textPasse = new System.Windows.Forms.TextBox();
            this.buttonConnexion = new System.Windows.Forms.Button();
            this.flowActions = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonActualiser = new System.Windows.Forms.Button();
            this.buttonTelecharger = new System.Windows.Forms.Button();
            this.labelDest = new System.Windows.Forms.Label();
            this.comboDest = new System.Windows.Forms.ComboBox();
            this.buttonDeplacer = new System.Windows.Forms.Button();
            this.buttonSupprimer = new System.Windows.Forms.Button();
            this.labelInfo = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listDossiers = new System.Windows.Forms.ListBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.listMails = new System.Windows.Forms.ListView();
            this.colDe = new System.Windows.Forms.ColumnHeader();
            this.colObjet = new System.Windows.Forms.ColumnHeader();
            this.colDate = new System.Windows.Forms.ColumnHeader();
            this.colTaille = new System.Windows.Forms.ColumnHeader();
            this.colLu = new System.Windows.Forms.ColumnHeader();
            this.textLecture = new System.Windows.Forms.TextBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowMdp
            // 
            this.flowMdp.AutoSize = true;
            this.flowMdp.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowMdp.Controls.Add(this.labelMdp);
            this.flowMdp.Controls.Add(this.textMdp);
            this.flowMdp.Controls.Add(this.buttonMdp);
            this.flowMdp.Controls.Add(this.labelLangue);
            this.flowMdp.Controls.Add(this.comboLangue);
            this.labelMdp.AutoSize = true;
            this.labelMdp.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.textMdp.PasswordChar = '*';
            this.textMdp.Width = 160;
            this.buttonMdp.AutoSize = true;
            this.buttonMdp.Click += new System.EventHandler(this.buttonMdp_Click);
            this.labelLangue.AutoSize = true;
            this.labelLangue.Margin = new System.Windows.Forms.Padding(20, 8, 3, 0);
            this.comboLangue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLangue.Items.AddRange(new object[] { "en", "fr", "de", "it", "pl", "pt", "es", "nl" });
            this.comboLangue.Width = 60;
            this.comboLangue.SelectedIndexChanged += new System.EventHandler(this.comboLangue_SelectedIndexChanged);
            // 
            // flowCompte
            // 
            this.flowCompte.AutoSize = true;
            this.flowCompte.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowCompte.Enabled = false;
            this.flowCompte.Controls.Add(this.labelServeur);
            this.flowCompte.Controls.Add(this.textServeur);
            this.flowCompte.Controls.Add(this.labelPort);
            this.flowCompte.Controls.Add(this.textPort);
            this.flowCompte.Controls.Add(this.labelMode);
            this.flowCompte.Controls.Add(this.comboMode);
            this.flowCompte.Controls.Add(this.labelAdresse);
            this.flowCompte.Controls.Add(this.textAdresse);
            this.flowCompte.Controls.Add(this.labelPasse);
            this.flowCompte.Controls.Add(this.textPasse);
            this.flowCompte.Controls.Add(this.buttonConnexion);
            this.labelServeur.AutoSize = true;
            this.labelServeur.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.textServeur.Width = 120;
            this.labelPort.AutoSize = true;
            this.labelPort.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.textPort.Text = "993";
            this.textPort.Width = 50;
            this.labelMode.AutoSize = true;
            this.labelMode.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.comboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboMode.Items.AddRange(new object[] { "0", "1", "2" });
            this.comboMode.SelectedIndex = 1;
            this.comboMode.Width = 40;
            this.labelAdresse.AutoSize = true;
            this.labelAdresse.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.textAdresse.Width = 160;
            this.labelPasse.AutoSize = true;
            this.labelPasse.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.textPasse.PasswordChar = '*';
            this.textPasse.Width = 100;
            this.buttonConnexion.AutoSize = true;
            this.buttonConnexion.Click += new System.EventHandler(this.buttonConnexion_Click);
            // 
            // flowActions
            // 
            this.flowActions.AutoSize = true;
            this.flowActions.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowActions.Enabled = false;
            this.flowActions.Controls.Add(this.buttonActualiser);
            this.flowActions.Controls.Add(this.buttonTelecharger);
            this.flowActions.Controls.Add(this.labelDest);
            this.flowActions.Controls.Add(this.comboDest);
            this.flowActions.Controls.Add(this.buttonDeplacer);
            this.flowActions.Controls.Add(this.buttonSupprimer);
            this.buttonActualiser.AutoSize = true;
            this.buttonActualiser.Click += new System.EventHandler(this.buttonActualiser_Click);
            this.buttonTelecharger.AutoSize = true;
            this.buttonTelecharger.Click += new System.EventHandler(this.buttonTelecharger_Click);
            this.labelDest.AutoSize = true;
            this.labelDest.Margin = new System.Windows.Forms.Padding(20, 8, 3, 0);
            this.comboDest.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDest.Width = 140;
            this.buttonDeplacer.AutoSize = true;
            this.buttonDeplacer.Click += new System.EventHandler(this.buttonDeplacer_Click);
            this.buttonSupprimer.AutoSize = true;
            this.buttonSupprimer.Click += new System.EventHandler(this.buttonSupprimer_Click);
            // 
            // labelInfo
            // 
            this.labelInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelInfo.Height = 22;
            this.labelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // splitContainer1 : folders | (message list | reading pane)
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Enabled = false;
            this.splitContainer1.Panel1.Controls.Add(this.listDossiers);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(1000, 480);
            this.splitContainer1.SplitterDistance = 180;
            this.listDossiers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listDossiers.SelectedIndexChanged += new System.EventHandler(this.listDossiers_SelectedIndexChanged);
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Panel1.Controls.Add(this.listMails);
            this.splitContainer2.Panel2.Controls.Add(this.textLecture);
            this.splitContainer2.Size = new System.Drawing.Size(816, 480);
            this.splitContainer2.SplitterDistance = 480;
            this.listMails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colDe, this.colObjet, this.colDate, this.colTaille, this.colLu });
            this.listMails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listMails.FullRowSelect = true;
            this.listMails.HideSelection = false;
            this.listMails.View = System.Windows.Forms.View.Details;
            this.listMails.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listMails_ColumnClick);
            this.listMails.ItemActivate += new System.EventHandler(this.listMails_ItemActivate);
            this.colDe.Width = 120;
            this.colObjet.Width = 140;
            this.colDate.Width = 100;
            this.colTaille.Width = 50;
            this.colLu.Width = 40;
            this.textLecture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textLecture.Multiline = true;
            this.textLecture.ReadOnly = true;
            this.textLecture.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.flowActions);
            this.Controls.Add(this.flowCompte);
            this.Controls.Add(this.flowMdp);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowMdp;
        private System.Windows.Forms.Label labelMdp;
        internal System.Windows.Forms.TextBox textMdp;
        private System.Windows.Forms.Button buttonMdp;
        private System.Windows.Forms.Label labelLangue;
        internal System.Windows.Forms.ComboBox comboLangue;
        internal System.Windows.Forms.FlowLayoutPanel flowCompte;
        private System.Windows.Forms.Label labelServeur;
        internal System.Windows.Forms.TextBox textServeur;
        private System.Windows.Forms.Label labelPort;
        internal System.Windows.Forms.TextBox textPort;
        private System.Windows.Forms.Label labelMode;
        internal System.Windows.Forms.ComboBox comboMode;
        private System.Windows.Forms.Label labelAdresse;
        internal System.Windows.Forms.TextBox textAdresse;
        private System.Windows.Forms.Label labelPasse;
        internal System.Windows.Forms.TextBox textPasse;
        private System.Windows.Forms.Button buttonConnexion;
        private System.Windows.Forms.FlowLayoutPanel flowActions;
        private System.Windows.Forms.Button buttonActualiser;
        private System.Windows.Forms.Button buttonTelecharger;
        private System.Windows.Forms.Label labelDest;
        internal System.Windows.Forms.ComboBox comboDest;
        private System.Windows.Forms.Button buttonDeplacer;
        private System.Windows.Forms.Button buttonSupprimer;
        internal System.Windows.Forms.Label labelInfo;
        internal System.Windows.Forms.SplitContainer splitContainer1;
        internal System.Windows.Forms.ListBox listDossiers;
        internal System.Windows.Forms.SplitContainer splitContainer2;
        internal System.Windows.Forms.ListView listMails;
        private System.Windows.Forms.ColumnHeader colDe;
        private System.Windows.Forms.ColumnHeader colObjet;
        private System.Windows.Forms.ColumnHeader colDate;
        private System.Windows.Forms.ColumnHeader colTaille;
        private System.Windows.Forms.ColumnHeader colLu;
        internal System.Windows.Forms.TextBox textLecture;
        private System.Windows.Forms.Timer timer1;
    }
}
