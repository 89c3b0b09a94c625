using Xunit;

namespace Welririx.CDR.Project.Tests
{
    [Collection("web")]
    public class CreateInspectionTests
    {
        const string AppNo = "BP-2024-0001";   // seeded in src/App_Data/seed.sql
        readonly WebApp web;

        public CreateInspectionTests(WebApp web) { this.web = web; }

        // Opened for an application, the create form shows its number in a locked field.
        [Fact]
        public void CreateFormForApplicationShowsNumberLocked()
        {
            web.NewSession();
            web.Get("Default.aspx");
            Assert.True(web.Status == 200, web.Html);
            web.SignIn("JSMITH");
            web.Get("Open.aspx?applet=Welririx.CDR.Project.CreateProjInspectionApplet&arg=" + AppNo);
            Assert.True(web.Status == 200, web.Html);
            Assert.EndsWith("/CreateProjInspection.aspx", web.Url.AbsolutePath);
            Assert.Equal(AppNo, web.Value("ebApplicationNumber"));
            Assert.True(web.IsDisabled("ebApplicationNumber"), "ebApplicationNumber is not disabled");
        }
    }
}
