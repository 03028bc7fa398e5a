namespace QuavaNor.TransactionProcessing.CreditCardProcessing
{
    partial class CCSettlementControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.TransactionGrid = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.TransactionGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // TransactionGrid
            // 
            this.TransactionGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TransactionGrid.Location = new System.Drawing.Point(0, 0);
            this.TransactionGrid.Name = "TransactionGrid";
            this.TransactionGrid.ReadOnly = true;
            this.TransactionGrid.Size = new System.Drawing.Size(555, 176);
            this.TransactionGrid.TabIndex = 25;
            // 
            // CCSettlementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.TransactionGrid);
            this.Name = "CCSettlementControl";
            this.Size = new System.Drawing.Size(579, 202);
            ((System.ComponentModel.ISupportInitialize)(this.TransactionGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.DataGridView TransactionGrid;






    }
}
