/*
 * Lets the user design a protocol as a tree and turns it into generated source files. The root
 * node stands for one ListenerBuilder, its children for PacketBuilder objects and theirs for
 * FieldBuilder objects. Each node's Tag holds its builder, and selecting a node puts that builder
 * in the property grid, which edits it directly. Generate asks the listener to write the code, and
 * the listener's PacketCodeGenerated event adds each reported name to the list box.
 */
namespace Protocol_Builder
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Main window: the tree of the listener, its packets and their fields, a property grid for
    /// the selected one, and the list of the files that the last generation wrote.
    /// </summary>
    public class MainForm : Form
    {
        #region Data Members

        /// <summary>
        /// The single model being designed; every packet and field builder is created with a
        /// reference to it.
        /// </summary>
        private ListenerBuilder m_Listener;
        private TreeNode m_ListenerNode;
        private IContainer components;
        private TreeView ProtocolTreeView;
        private PropertyGrid ItemPropertyGrid;
        private ListBox GeneratedFilesListBox;
        private Label GeneratedFilesLabel;
        private Button AddPacketButton;
        private Button AddFieldButton;
        private Button GenerateButton;
        private Button AboutButton;

        #endregion

        #region Constructor

        public MainForm()
        {
            this.InitializeComponent();
            m_Listener = new ListenerBuilder();
            // Subscribed once, before any generation can run, so every name the listener reports
            // during GenerateCode reaches the list box.
            m_Listener.PacketCodeGenerated += new PacketCodeGeneratedCallBack(Listener_PacketCodeGenerated);
            m_ListenerNode = ProtocolTreeView.Nodes.Add("Listener");
            // The Tag ties a node to its builder; AfterSelect and AddFieldButton_Click read it
            // back from there.
            m_ListenerNode.Tag = m_Listener;
            ProtocolTreeView.SelectedNode = m_ListenerNode;
            ItemPropertyGrid.SelectedObject = m_Listener;
        }

        #endregion

        #region Handlers

        private void ProtocolTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ItemPropertyGrid.SelectedObject = e.Node.Tag;
        }

        /// <summary>
        /// A new packet is a request named Packet1, Packet2 ...; its kind is changed in the grid.
        /// </summary>
        private void AddPacketButton_Click(object sender, EventArgs e)
        {
            // Numbered from the current packet count: with two packets already, the new one is
            // Packet3.
            TreeNode packetNode = new TreeNode("Packet" + (m_Listener.PacketCollection.Count + 1));
            // The builder gets its own node, so renaming it in the grid can update the node's
            // text.
            PacketBuilder packet = new PacketBuilder(m_Listener, packetNode.Text, PacketTypeEnum.REQUEST, packetNode);
            packetNode.Tag = packet;
            m_Listener.PacketCollection.Add(packet);
            m_ListenerNode.Nodes.Add(packetNode);
            ProtocolTreeView.SelectedNode = packetNode;
        }

        /// <summary>
        /// Adds an Int32 field to the selected packet, or to the packet of the selected field.
        /// </summary>
        private void AddFieldButton_Click(object sender, EventArgs e)
        {
            TreeNode packetNode = ProtocolTreeView.SelectedNode;
            if (packetNode != null && packetNode.Tag is FieldBuilder)
            {
                packetNode = packetNode.Parent;
            }
            // Returns without adding anything when no node or the listener node is selected.
            if (packetNode == null || !(packetNode.Tag is PacketBuilder))
            {
                return;
            }
            PacketBuilder packet = (PacketBuilder)packetNode.Tag;
            TreeNode fieldNode = new TreeNode("m_Field" + (packet.FieldCollection.Count + 1));
            // A new field starts as Int32 with length 4 and is named from its packet's field
            // count, e.g. m_Field3 after two fields.
            FieldBuilder field = new FieldBuilder(m_Listener, "Int32", fieldNode.Text, 4, fieldNode);
            fieldNode.Tag = field;
            packet.FieldCollection.Add(field);
            packetNode.Nodes.Add(fieldNode);
            ProtocolTreeView.SelectedNode = fieldNode;
        }

        private void GenerateButton_Click(object sender, EventArgs e)
        {
            // Cleared first so the list shows only the files of this run.
            GeneratedFilesListBox.Items.Clear();
            m_Listener.GenerateCode();
        }

        private void Listener_PacketCodeGenerated(string PacketName)
        {
            GeneratedFilesListBox.Items.Add(PacketName);
            // Repaints at once, so names appear one by one while generation still runs on this
            // thread.
            GeneratedFilesListBox.Update();
        }

        private void AboutButton_Click(object sender, EventArgs e)
        {
            using (AboutForm about = new AboutForm(false))
            {
                about.ShowDialog(this);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the controls and wires the tree's AfterSelect and the four buttons' Click events
        /// to the handlers above. With HideSelection off, the selected node stays highlighted while
        /// the grid has focus.
        /// </summary>
        private void InitializeComponent()
        {
            this.ProtocolTreeView = new System.Windows.Forms.TreeView();
            this.ItemPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.GeneratedFilesListBox = new System.Windows.Forms.ListBox();
            this.GeneratedFilesLabel = new System.Windows.Forms.Label();
            this.AddPacketButton = new System.Windows.Forms.Button();
            this.AddFieldButton = new System.Windows.Forms.Button();
            this.GenerateButton = new System.Windows.Forms.Button();
            this.AboutButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ProtocolTreeView
            // 
            this.ProtocolTreeView.HideSelection = false;
            this.ProtocolTreeView.Location = new System.Drawing.Point(12, 12);
            this.ProtocolTreeView.Name = "ProtocolTreeView";
            this.ProtocolTreeView.Size = new System.Drawing.Size(230, 440);
            this.ProtocolTreeView.TabIndex = 0;
            this.ProtocolTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ProtocolTreeView_AfterSelect);
            // 
            // ItemPropertyGrid
            // 
            this.ItemPropertyGrid.Location = new System.Drawing.Point(252, 12);
            this.ItemPropertyGrid.Name = "ItemPropertyGrid";
            this.ItemPropertyGrid.Size = new System.Drawing.Size(320, 440);
            this.ItemPropertyGrid.TabIndex = 1;
            // 
            // GeneratedFilesLabel
            // 
            this.GeneratedFilesLabel.AutoSize = true;
            this.GeneratedFilesLabel.Location = new System.Drawing.Point(582, 12);
            this.GeneratedFilesLabel.Name = "GeneratedFilesLabel";
            this.GeneratedFilesLabel.Size = new System.Drawing.Size(80, 13);
            this.GeneratedFilesLabel.TabIndex = 2;
            this.GeneratedFilesLabel.Text = "Generated files";
            // 
            // GeneratedFilesListBox
            // 
            this.GeneratedFilesListBox.Location = new System.Drawing.Point(582, 31);
            this.GeneratedFilesListBox.Name = "GeneratedFilesListBox";
            this.GeneratedFilesListBox.Size = new System.Drawing.Size(240, 421);
            this.GeneratedFilesListBox.TabIndex = 3;
            // 
            // AddPacketButton
            // 
            this.AddPacketButton.Location = new System.Drawing.Point(12, 462);
            this.AddPacketButton.Name = "AddPacketButton";
            this.AddPacketButton.Size = new System.Drawing.Size(100, 23);
            this.AddPacketButton.TabIndex = 4;
            this.AddPacketButton.Text = "Add Packet";
            this.AddPacketButton.UseVisualStyleBackColor = true;
            this.AddPacketButton.Click += new System.EventHandler(this.AddPacketButton_Click);
            // 
            // AddFieldButton
            // 
            this.AddFieldButton.Location = new System.Drawing.Point(122, 462);
            this.AddFieldButton.Name = "AddFieldButton";
            this.AddFieldButton.Size = new System.Drawing.Size(100, 23);
            this.AddFieldButton.TabIndex = 5;
            this.AddFieldButton.Text = "Add Field";
            this.AddFieldButton.UseVisualStyleBackColor = true;
            this.AddFieldButton.Click += new System.EventHandler(this.AddFieldButton_Click);
            // 
            // GenerateButton
            // 
            this.GenerateButton.Location = new System.Drawing.Point(612, 462);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new System.Drawing.Size(100, 23);
            this.GenerateButton.TabIndex = 6;
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.UseVisualStyleBackColor = true;
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // AboutButton
            // 
            this.AboutButton.Location = new System.Drawing.Point(722, 462);
            this.AboutButton.Name = "AboutButton";
            this.AboutButton.Size = new System.Drawing.Size(100, 23);
            this.AboutButton.TabIndex = 7;
            this.AboutButton.Text = "About";
            this.AboutButton.UseVisualStyleBackColor = true;
            this.AboutButton.Click += new System.EventHandler(this.AboutButton_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(834, 497);
            this.Controls.Add(this.AboutButton);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.AddFieldButton);
            this.Controls.Add(this.AddPacketButton);
            this.Controls.Add(this.GeneratedFilesListBox);
            this.Controls.Add(this.GeneratedFilesLabel);
            this.Controls.Add(this.ItemPropertyGrid);
            this.Controls.Add(this.ProtocolTreeView);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = ".Net Protocol Builder";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
