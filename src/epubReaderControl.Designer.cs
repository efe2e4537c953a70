namespace CapstoneProjectAEReader.Business.E_book_Reader
{
    partial class epubReaderControl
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
            this.epubReader = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // epubReader
            // 
            this.epubReader.Dock = System.Windows.Forms.DockStyle.Fill;
            this.epubReader.Location = new System.Drawing.Point(0, 0);
            this.epubReader.MinimumSize = new System.Drawing.Size(20, 20);
            this.epubReader.Name = "epubReader";
            this.epubReader.Size = new System.Drawing.Size(284, 261);
            this.epubReader.TabIndex = 0;
            this.epubReader.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.epubReader_DocumentCompleted);
            // 
            // epubReaderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.epubReader);
            this.Name = "EpubReaderControl";
            this.Size = new System.Drawing.Size(284, 261);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.WebBrowser epubReader;
    }
}
