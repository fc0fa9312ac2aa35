/*
 * Manages a site license through a web user control: it shows the current license's state and
 * usage, accepts an uploaded license file, offers a license request for download, and lets the
 * user remove registered servers. Page_Load runs on every request and calls PrintLicenseInfo,
 * which ends by calling BuildServerTable on each of its paths. BuildServerTable recreates one
 * Delete button per server, so a postback from such a button can reach btnDelete_Click. The upload
 * and delete handlers act through the SiteLicenseManager singleton, log with the request's
 * AUTH_USER, and then call PrintLicenseInfo again so the page reflects the change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace SiteLicenseServer
{
	public partial class LicenseView : System.Web.UI.UserControl
	{
		/// <summary>
		/// Shared by BuildServerTable and btnDelete_Click: a button ID is this prefix followed
		/// directly by the server name, so the name can be recovered by stripping the prefix.
		/// </summary>
		private const string BTN_DELETE_PREFIX = "btnDelete";

		protected void Page_Load(object sender, EventArgs e)
		{
			// Builds the server table before any click handler runs, so dynamically created Delete
			// buttons exist again on postback and their Click events can fire.
			PrintLicenseInfo();
		}

		protected void btnSet_Click(object sender, EventArgs e)
		{
			// An empty or missing upload is rejected before any bytes are read or the license
			// manager is touched.
			if (licenceFilePath.PostedFile == null || licenceFilePath.PostedFile.ContentLength == 0)
			{
				lblResult.Text = "No license file has been provided";
				lblResult.ControlStyle.ForeColor = System.Drawing.Color.Red;
				return;
			}

			int iLength = licenceFilePath.PostedFile.ContentLength;
			byte[] abContent = new byte[iLength];
			licenceFilePath.PostedFile.InputStream.Read(abContent, 0, iLength);
			// The uploaded bytes are treated as UTF-8 text before being handed to the license
			// manager.
			string license = System.Text.Encoding.UTF8.GetString(abContent);

			// A false result from SetNewLicense is reported to the user as a corrupted file, and
			// the attempt is logged either way.
			if (SiteLicenseManager.Instance.SetNewLicense(license))
			{				
				lblResult.Text = "The new license has been set";
				lblResult.ControlStyle.ForeColor = System.Drawing.Color.Green;

				using (Logger log = new Logger(FileAccess.Write))
				{
					log.WriteLog(Request.Params["AUTH_USER"], "The new license has been set");
				}
			}
			else
			{
				lblResult.Text = "The license file is corrupted";
				lblResult.ControlStyle.ForeColor = System.Drawing.Color.Red;

				using (Logger log = new Logger(FileAccess.Write))
				{
					log.WriteLog(Request.Params["AUTH_USER"], "Tried to set a corrupted license");
				}
			}

			// Page_Load already rendered the old license, so this re-renders it to show the newly
			// set one.
			PrintLicenseInfo();
		}

		protected void btnDelete_Click(object sender, EventArgs e)
		{
			Button btnDelete = sender as Button;
			if (btnDelete != null || btnDelete.ID.IndexOf(BTN_DELETE_PREFIX) >= 0)
			{
				// Recovers the server name from the button ID, e.g. "btnDeleteSRV1" gives "SRV1".
				string serverName = btnDelete.ID.Substring(BTN_DELETE_PREFIX.Length);
				SiteLicenseManager.Instance.RemoveServer(serverName);

				using (Logger log = new Logger(FileAccess.Write))
				{
					log.WriteLog(Request.Params["AUTH_USER"], "Server license '" + serverName + "' has been removed");
				}
			}

			// Rebuilds the table so the removed server's column disappears.
			PrintLicenseInfo();
		}
		
		private void PrintLicenseInfo()
		{			
			// Existence is checked before validity; both failure paths still build the server
			// table so servers stay visible and removable without a valid license.
			if (!SiteLicenseManager.Instance.LicenseExists())
			{
				panelNoLicense.Visible = true;
				panleLicenseData.Visible = false;				
				lblLicenseError.Text = "No license set";
				BuildServerTable();
				return;
			}

			if (!SiteLicenseManager.Instance.ValidateLicense())
			{
				panelNoLicense.Visible = true;
				panleLicenseData.Visible = false;				
				lblLicenseError.Text = "The license is not valid";
				BuildServerTable();
				return;
			}

			// get license data
			SiteLicenseManager.LicenseData licenseData = SiteLicenseManager.Instance.GetLicenseData();

			if(!string.IsNullOrEmpty(licenseData.Message))
			{
				panelNoLicense.Visible = false;
				lblLicenseError.Text = licenseData.Message;
			}
			else
			{
				panelNoLicense.Visible = false;
			}

			panleLicenseData.Visible = true;			

			lblSiteId.Text = licenseData.SiteId.ToString();
			lblMaxServersCount.Text = string.Format("{0} of {1} allowed", licenseData.ServersCount, licenseData.MaxServersCount);
			// Red only when usage exceeds the limit, e.g. "5 of 4 allowed"; "4 of 4 allowed" stays
			// black.
			lblMaxServersCount.ControlStyle.ForeColor = licenseData.ServersCount > licenseData.MaxServersCount ? System.Drawing.Color.Red : System.Drawing.Color.Black; 

			lblMaxScannersCount.Text = string.Format("{0} of {1} allowed", licenseData.ScannersCount, licenseData.MaxScannersCount);						
			lblMaxScannersCount.ControlStyle.ForeColor = licenseData.ScannersCount > licenseData.MaxScannersCount ? System.Drawing.Color.Red : System.Drawing.Color.Black; 

			lblMaxChannelsCount.Text = string.Format("{0} of {1} allowed", licenseData.ChannelsCount, licenseData.MaxChannelsCount);
			lblMaxChannelsCount.ControlStyle.ForeColor = licenseData.ChannelsCount > licenseData.MaxChannelsCount ? System.Drawing.Color.Red : System.Drawing.Color.Black; 

			lblValidTo.Text = licenseData.ValidTo.ToShortDateString();
			// Compares against the current time, so a ValidTo at midnight of today already counts
			// as expired during today.
			if(licenseData.ValidTo < DateTime.Now)
			{
				lblValidTo.Text += "; Expired";
				lblValidTo.ControlStyle.ForeColor = System.Drawing.Color.Red;
			}

			lblIsOnline.Text = licenseData.IsOnline ? "Online" : "Offline";
			// The URL is shown only for an online license.
			lblOnlineUrl.Text = licenseData.IsOnline ? licenseData.OnlineUrl : "None";

			// print server table
			BuildServerTable();
		}

		private void BuildServerTable()
		{
			// Clears previous rows because this method runs more than once per request when a
			// handler calls PrintLicenseInfo.
			tblServers.Rows.Clear();
			
			Dictionary<string, List<int>> servers = SiteLicenseManager.Instance.GetServersAndScanners();
			Dictionary<string, int> channels = SiteLicenseManager.Instance.GetServerChannels();

			Color[] rowColors = new Color[] {	System.Drawing.Color.FromArgb(0xF7F7DE),
												System.Drawing.Color.White};
			

			// The table is transposed: four fixed rows (servers, scanners, channels, actions) with
			// one column per server, and row colors alternate.
			TableRow rowServers = new TableRow();
			tblServers.Rows.Add(rowServers);
			rowServers.BackColor = rowColors[0];

			TableRow rowScanners = new TableRow();
			tblServers.Rows.Add(rowScanners);
			rowScanners.BackColor = rowColors[1];

			TableRow rowChannels = new TableRow();
			tblServers.Rows.Add(rowChannels);
			rowChannels.BackColor = rowColors[0];

			TableRow rowActions = new TableRow();
			tblServers.Rows.Add(rowActions);
			rowActions.BackColor = rowColors[1];

			// first row
			TableHeaderCell headerCell = new TableHeaderCell();
			headerCell.Text = "Servers:";
			headerCell.HorizontalAlign = HorizontalAlign.Left;
			rowServers.Cells.Add(headerCell);			

			// second row
			headerCell = new TableHeaderCell();
			headerCell.Text = "Scanners:";
			headerCell.VerticalAlign = VerticalAlign.Top;
			headerCell.HorizontalAlign = HorizontalAlign.Left;
			rowScanners.Cells.Add(headerCell);

			// third row
			headerCell = new TableHeaderCell();
			headerCell.Text = "Channels:";
			headerCell.VerticalAlign = VerticalAlign.Top;
			headerCell.HorizontalAlign = HorizontalAlign.Left;
			rowChannels.Cells.Add(headerCell);

			// row for action
			headerCell = new TableHeaderCell();
			headerCell.Text = "Action:";
			headerCell.HorizontalAlign = HorizontalAlign.Left;
			rowActions.Cells.Add(headerCell);

			foreach (string serverName in servers.Keys)
			{
				TableCell cellServerName = new TableCell();
				rowServers.Cells.Add(cellServerName);
				cellServerName.Text = HttpUtility.HtmlEncode(serverName);

				TableCell cellScanners = new TableCell();
				rowScanners.Cells.Add(cellScanners);
				string scannerList = "";
				foreach (int scannerId in servers[serverName])
				{
					// Each scanner ID is followed by a line break, e.g. [3, 7] gives "3<br>7<br>";
					// a server with no scanners gets an empty cell.
					scannerList += (scannerId.ToString() + "<br>");
				}
				cellScanners.Text = scannerList;
				cellScanners.VerticalAlign = VerticalAlign.Top;

				TableCell cellChannels = new TableCell();
				rowChannels.Cells.Add(cellChannels);
				// Expects the channel dictionary to contain every server key from the scanner
				// dictionary; a missing key throws.
				cellChannels.Text = channels[serverName].ToString();
				cellChannels.VerticalAlign = VerticalAlign.Top;

				TableCell cellActions = new TableCell();
				rowActions.Cells.Add(cellActions);
				Button btnDelete = new Button();
				btnDelete.ID = BTN_DELETE_PREFIX + serverName;
				btnDelete.Text = "Delete";
				btnDelete.Click += this.btnDelete_Click;
				// Escapes the name for a single-quoted JavaScript string; backslashes are doubled
				// first so later escapes are not doubled again, e.g. a'b becomes a\'b.
				string scriptServerName = serverName.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"").Replace("<", "\\x3C").Replace(">", "\\x3E").Replace("\r", "\\r").Replace("\n", "\\n");
				btnDelete.OnClientClick = "return confirm('Are you sure deleting server " + scriptServerName + "?');";
				cellActions.Controls.Add(btnDelete);
			}
		}

		protected void btnRequest_Click(object sender, EventArgs e)
		{
			Response.AppendHeader("content-disposition", "attachment; filename=License.req");
			Response.ContentType = "text/plain";
			Response.Write(SiteLicenseManager.Instance.GetLicenseRequest());
			// Ends the response so the page markup is not appended to the downloaded request file.
			Response.End();
		}
	}
}
