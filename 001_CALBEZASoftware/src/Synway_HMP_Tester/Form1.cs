/*
 * Shows the status of each port on the telephony card, running it only to the extent the licence
 * allows. Form1_Load loads the saved settings into _Setup and then calls StartCard. StartCard
 * validates a new licence object and hands the licensed port count and the setup paths to _Synway
 * before starting it. A one-second timer then polls every channel into the list. The License menu
 * saves a new key and runs StartCard again, and closing the window closes the card.
 */
using System;
using System.Windows.Forms;
using _CALBEZA_Software;

namespace Synway_HMP_Tester
{
    /// <summary>
    /// Phone Assistant main window: validates the licence, starts the card with the licensed
    /// number of ports and lists each port's status.
    /// </summary>
    public class Form1 : Form
    {
        // The licence feature that holds the number of licensed ports.
        private const int FeatureChannels = 1;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem licenseToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ListView listViewPorts;
        private Label labelStatus;
        private Timer timerRefresh;

        private _CALBEZA_CallAssistantSetup _Setup = new _CALBEZA_CallAssistantSetup("");
        /// <summary>
        /// Stays null until StartCard runs from Form1_Load, and both menu handlers read it, so they
        /// depend on Load having run first.
        /// </summary>
        private _CALBEZA_License _License;
        private Synway _Synway = new Synway();

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Must come before StartCard, which reads the licence server, key, token and Synway
            // paths from _Setup.
            _Setup.ReadDb();
            StartCard();
        }

        private void StartCard()
        {
            // A new licence object on each call, so a key entered through the License menu is
            // validated from scratch rather than on top of the old result.
            _License = new _CALBEZA_License((int)_CALBEZA.AppCode.CallAssistant, ProductVersion);
            _License.Server = _Setup.LicenseServer;
            _License.Key = _Setup.LicenseKey;
            _License.Token = _Setup.LicenseToken;
            _License.Validate();
            // An invalid licence gives 0 licensed channels; a valid one asks for feature
            // FeatureChannels of this licence's Id.
            _Synway.LicensedChannels = _License.Valid ? _License.GetLicenseFeature(_License.Id, FeatureChannels, 0) : 0;
            _Synway.ConfigFile = _Setup.SynwayConfigPathname();
            _Synway.IndexFile = _Setup.SynwayIndexPathname();
            _Synway.LogFolder = _Setup.LogFolder();
            _Synway.PromptFolder = _Setup.PromptFolder();
            _Synway.SetupInfo = _Setup;
            _Synway.Start();
            labelStatus.Text = "License: " + _License.LastErrorStr + "   Card: " + _Synway.LastErrorStr;
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            for (int port = 0; port < _Synway.NumberOfChannels; port++)
            {
                SynwayPortInfo info = _Synway.GetPortInfo(port);
                // Rows are added only when needed and indexed by port. Ports are visited 0, 1, 2…
                // in order, so Items.Count equals port whenever a row is added; going from 0 to 4
                // channels adds rows 0–3 on one tick.
                if (port >= listViewPorts.Items.Count)
                    listViewPorts.Items.Add(new ListViewItem(new string[] { port.ToString(), "", "" }));
                listViewPorts.Items[port].SubItems[1].Text = info.StatusStr;
                listViewPorts.Items[port].SubItems[2].Text = info.Id;
            }
        }

        private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormLicense frmLicense = new FormLicense();
            frmLicense.LicenseKey = _Setup.LicenseKey;
            frmLicense.Message = _License.LastErrorStr;
            // Cancelling leaves both the stored key and the running card as they were.
            if (frmLicense.ShowDialog() != DialogResult.OK)
                return;
            // Saves the key in memory and in the settings store before StartCard reads it back
            // through _Setup.LicenseKey.
            _Setup.UpdateLicenseKey(frmLicense.LicenseKey);
            StartCard();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormAbout frmAbout = new FormAbout();
            frmAbout.Company = "CALBEZA Software";
            frmAbout.Product = "Phone Assistant";
            frmAbout.Version = ProductVersion;
            frmAbout.LicenseValid = _License.Valid;
            frmAbout.Key = _License.Key;
            frmAbout.Features = _License.Valid ? "Licensed ports: " + _Synway.LicensedChannels : "";
            frmAbout.ShowDialog();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            _Synway.Close();
        }

        /// <summary>
        /// The Fill list is added before the label and menu, so those two take their bottom and top
        /// edges and the list fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.menuStrip1.Name = "menuStrip1";
            this.licenseToolStripMenuItem = new ToolStripMenuItem("License");
            this.aboutToolStripMenuItem = new ToolStripMenuItem("About");
            this.listViewPorts = new ListView();
            this.listViewPorts.Name = "listViewPorts";
            this.labelStatus = new Label();
            this.labelStatus.Name = "labelStatus";
            this.timerRefresh = new Timer();
            this.licenseToolStripMenuItem.Click += new EventHandler(this.licenseToolStripMenuItem_Click);
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { this.licenseToolStripMenuItem, this.aboutToolStripMenuItem });
            this.listViewPorts.Dock = DockStyle.Fill;
            this.listViewPorts.View = View.Details;
            this.listViewPorts.Columns.Add("Port", 50);
            this.listViewPorts.Columns.Add("Status", 200);
            this.listViewPorts.Columns.Add("Id", 150);
            this.labelStatus.Dock = DockStyle.Bottom;
            this.timerRefresh.Interval = 1000;
            this.timerRefresh.Tick += new EventHandler(this.timerRefresh_Tick);
            this.timerRefresh.Enabled = true;
            this.Controls.Add(this.listViewPorts);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.ClientSize = new System.Drawing.Size(440, 300);
            this.Text = "CALBEZA Software - Phone Assistant";
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new EventHandler(this.Form1_Load);
        }
    }
}
