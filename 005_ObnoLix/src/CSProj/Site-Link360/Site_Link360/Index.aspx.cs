/*
 * Code-behind for a sign-in page. Pressing the submit button compares the user and password text
 * boxes against fixed strings; on a match it redirects to the business application test page,
 * otherwise it shows an error label.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ObnoLix
{
    public class Index : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label Label1;
        protected TextBox UserText;
        protected Label Label2;
        protected TextBox PassText;
        protected Button SubmitBtn;
        protected Label ResponseLbl;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        protected void SubmitBtn_Click(object sender, EventArgs e)
        {
            if (UserText.Text == "USER_PLACEHOLDER" && PassText.Text == "PASSWORD_PLACEHOLDER")
            {
                Response.Redirect("BusinessApplicationTestPage.aspx");
            }
            else
            {
                // The doubled backslash is a C# escape, so the label reads Wrong User\Pass.
                ResponseLbl.Text = "Wrong User\\Pass";
            }
        }
    }
}
