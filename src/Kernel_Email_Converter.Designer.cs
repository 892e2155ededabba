using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Aspose.Email.Storage.Pst;

namespace RenbeRix
{
    public partial class Kernel_Email_Converter
    {
        // The checked nodes and the checked roots that the three buttons hand to their run.
        public static List<TreeNode> m_List;
        public static List<TreeNode> m_ListRoot;
        // The run that MigrationLevel starts: "Email", "Attachment" or "Export".
        public static string m_Choosed = "";
        // The output folder chosen in the dialogs.
        public static string m_MainPath = "";
        // Type, RootID and Path of the folder listed in the grid.
        public static string m_ViewType = "";
        public string m_ViewRootID = "";
        public string m_ViewFile = "";
        public PersonalStorage m_PS;
        public DataGridViewCellEventArgs m_ClickedCell;
        public bool m_bLoading = false;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem addFileToolStripMenuItemAddFile;
        private Panel panelButtons;
        private Button buttonEmail;
        private Button buttonAttachment;
        private Button buttonExport;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        public TreeView treeView1;
        public DataGridView dataGridView1;
        public TextBox textBoxPreview;
        public ImageList imageList1;
        private ImageList imageListState;
        public ContextMenuStrip contextMenuStripSeparateItems;
        private ToolStripMenuItem saveAsEmlToolStripMenuItem;

        public Kernel_Email_Converter()
        {
            InitializeComponent();
            funToCreateUsageRecord();
        }

        void WriteLog(string text)
        {
            CForLaunchUp.WriteLog(text);
        }

        string funToIV()
        {
            return CForLaunchUp.m_AesIV;
        }

        string funToAESKEY()
        {
            return CForLaunchUp.m_AesKey;
        }

        private void InitializeComponent()
        {
            menuStrip1 = new MenuStrip();
            addFileToolStripMenuItemAddFile = new ToolStripMenuItem("Add File");
            panelButtons = new Panel();
            buttonEmail = new Button();
            buttonAttachment = new Button();
            buttonExport = new Button();
            splitContainer1 = new SplitContainer();
            splitContainer2 = new SplitContainer();
            treeView1 = new TreeView();
            dataGridView1 = new DataGridView();
            textBoxPreview = new TextBox();
            imageList1 = new ImageList();
            imageListState = new ImageList();
            contextMenuStripSeparateItems = new ContextMenuStrip();
            saveAsEmlToolStripMenuItem = new ToolStripMenuItem("Save Selected Items as EML");

            // Item, attachment and folder icons: blank 16x16 placeholders for indices 0-19.
            imageList1.ImageSize = new Size(16, 16);
            for (int i = 0; i < 20; i++)
                imageList1.Images.Add(new Bitmap(16, 16));
            // The tree's check images: 0 unchecked, 1 checked, 2 mixed.
            imageListState.ImageSize = new Size(16, 16);
            foreach (ButtonState state in new[] { ButtonState.Normal, ButtonState.Checked, ButtonState.Normal })
            {
                Bitmap bmp = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    ControlPaint.DrawCheckBox(g, new Rectangle(1, 1, 14, 14), state | ButtonState.Flat);
                    if (imageListState.Images.Count == 2)
                        g.FillRectangle(Brushes.Black, 5, 5, 6, 6);
                }
                imageListState.Images.Add(bmp);
            }

            addFileToolStripMenuItemAddFile.Name = "addFileToolStripMenuItemAddFile";
            addFileToolStripMenuItemAddFile.Click += addFileToolStripMenuItemAddFile_Click;
            menuStrip1.Items.Add(addFileToolStripMenuItemAddFile);
            menuStrip1.Dock = DockStyle.Top;

            buttonEmail.Text = "Extract E-mail Addresses";
            buttonEmail.Name = "buttonEmail";
            buttonEmail.SetBounds(8, 6, 170, 28);
            buttonEmail.Click += buttonEmail_Click;
            buttonAttachment.Text = "Extract Attachments";
            buttonAttachment.Name = "buttonAttachment";
            buttonAttachment.SetBounds(186, 6, 150, 28);
            buttonAttachment.Click += buttonAttachment_Click;
            buttonExport.Text = "Export";
            buttonExport.Name = "buttonExport";
            buttonExport.SetBounds(344, 6, 110, 28);
            buttonExport.Click += buttonExport_Click;
            panelButtons.Dock = DockStyle.Top;
            panelButtons.Height = 40;
            panelButtons.Controls.AddRange(new Control[] { buttonEmail, buttonAttachment, buttonExport });

            treeView1.Name = "treeView1";
            treeView1.Dock = DockStyle.Fill;
            treeView1.ImageList = imageList1;
            treeView1.StateImageList = imageListState;
            treeView1.PathSeparator = "\\";
            treeView1.HideSelection = false;
            treeView1.NodeMouseClick += treeView1_NodeMouseClick;
            treeView1.AfterSelect += treeView1_AfterSelect;

            dataGridView1.Name = "dataGridView1";
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            DataGridViewImageColumn colItem = new DataGridViewImageColumn { HeaderText = "", Width = 30, FillWeight = 8 };
            DataGridViewImageColumn colAttach = new DataGridViewImageColumn { HeaderText = "", Width = 30, FillWeight = 8 };
            dataGridView1.Columns.AddRange(new DataGridViewColumn[]
            {
                colItem,
                colAttach,
                new DataGridViewTextBoxColumn { HeaderText = "FROM", FillWeight = 40 },
                new DataGridViewTextBoxColumn { HeaderText = "SUBJECT", FillWeight = 60 },
                new DataGridViewTextBoxColumn { HeaderText = "DATE", FillWeight = 30 }
            });
            dataGridView1.CellClick += dataGridView1_CellClick;
            dataGridView1.CellMouseClick += dataGridView1_CellMouseClick;
            dataGridView1.CellPainting += dataGridView1_CellPainting;
            // An image cell without an image (no attachment) shows a blank image, not an error mark.
            Bitmap blank = new Bitmap(16, 16);
            dataGridView1.CellFormatting += (s, e) =>
            {
                if (e.Value == null && dataGridView1.Columns[e.ColumnIndex] is DataGridViewImageColumn)
                    e.Value = blank;
            };

            textBoxPreview.Name = "textBoxPreview";
            textBoxPreview.Dock = DockStyle.Fill;
            textBoxPreview.Multiline = true;
            textBoxPreview.ReadOnly = true;
            textBoxPreview.ScrollBars = ScrollBars.Both;

            saveAsEmlToolStripMenuItem.Name = "saveAsEmlToolStripMenuItem";
            saveAsEmlToolStripMenuItem.Click += saveAsEmlToolStripMenuItem_Click;
            contextMenuStripSeparateItems.Items.Add(saveAsEmlToolStripMenuItem);

            splitContainer2.Dock = DockStyle.Fill;
            splitContainer2.Orientation = Orientation.Horizontal;
            splitContainer2.Panel1.Controls.Add(dataGridView1);
            splitContainer2.Panel2.Controls.Add(textBoxPreview);
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(treeView1);
            splitContainer1.Panel2.Controls.Add(splitContainer2);

            ClientSize = new Size(1000, 640);
            Controls.Add(splitContainer1);
            Controls.Add(panelButtons);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            Name = "Kernel_Email_Converter";
            Text = CForLaunchUp.m_Universal_Name;
            StartPosition = FormStartPosition.CenterScreen;
            splitContainer1.SplitterDistance = 260;
            splitContainer2.SplitterDistance = 380;
        }
    }
}
