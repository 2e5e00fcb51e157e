/*
 * Main window that hosts one entity panel above a short tab strip. As the IMultiPanel parent, it
 * rebuilds that strip from the content items a panel reports.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Entity;
using PELDEBEX.Client.Framework.Entity.EntityPanel.Types;

namespace PELDEBEX.Client.Framework.Main
{
    public class FrmMain : Form, IMultiPanel
    {
        private readonly TabControl mContentTabs = new TabControl { Dock = DockStyle.Bottom, Height = 24 };

        public FrmMain()
        {
            this.Text = "PELDEBEX";
            this.ClientSize = new System.Drawing.Size(420, 480);
            this.Controls.Add(this.mContentTabs);
        }

        public void AddPanel(Control panel)
        {
            panel.Dock = DockStyle.Fill;
            this.Controls.Add(panel);
            // BringToFront moves the panel ahead of the tab strip in docking order, so the Fill
            // panel takes only the space the bottom strip leaves.
            panel.BringToFront();
        }

        public void ShowPanelContentItems(IList<ItemType> items)
        {
            this.mContentTabs.TabPages.Clear();
            foreach (var item in items)
            {
                // Drops the "Relation" prefix, so RelationEmail becomes a tab titled "Email".
                this.mContentTabs.TabPages.Add(item.ToString().Replace("Relation", ""));
            }
        }
    }
}
