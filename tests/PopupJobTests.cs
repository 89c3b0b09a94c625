using System.Collections.Generic;
using System.Text.RegularExpressions;
using Welririx.Core.Data;
using Xunit;

namespace Welririx.CDR.Project.Tests
{
    // The five popups: inspection type, inspection, result code, detail type, detail log.
    [Collection("web")]
    public class PopupJobTests
    {
        readonly WebApp web;

        public PopupJobTests(WebApp web) { this.web = web; }

        // Row keys of a grid (the values of its select boxes), in page order.
        List<string> Keys(string grid)
        {
            var keys = new List<string>();
            foreach (Match m in Regex.Matches(web.Html, "name=\"(?:[^\"]*\\$)?" + grid + "\\$sel\" value=\"([^\"]*)\""))
                keys.Add(m.Groups[1].Value);
            return keys;
        }

        static Dictionary<string, string> F(params string[] kv)
        {
            var d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2) d[kv[i]] = kv[i + 1];
            return d;
        }

        void Open(string emp, string applet, string args)
        {
            web.SignIn(emp);
            web.Get("Open.aspx?applet=Welririx.CDR.Project." + applet + args);
            Assert.True(web.Status == 200, web.Html);
        }

        // P1: the create form's type lookup lists the Building types JSMITH may create that are in effect,
        // and the picked type's code goes into the form's field.
        [Fact]
        public void TypePopupFromCreateFormReturnsCode()
        {
            Open("JSMITH", "CreateProjInspectionApplet", "&arg=BP-2024-0001");
            web.Click("ebInspectionType$zoom");
            Assert.Equal(new[] { "4", "2", "3" }, Keys("gdSearch"));   // FINAL, FOOTING, FRAME: no FIRE (no right), INSUL, FUTURE
            Assert.DoesNotContain("Application Type", web.Html);
            web.Click("RG$select");
            Assert.Contains("Select a row in the grid first.", web.TextsOfClass("msgbox"));
            web.Click("RG$select", F("gdSearch$sel", "3"));
            Assert.EndsWith("/CreateProjInspection.aspx", web.Url.AbsolutePath);
            Assert.Equal("FRAME", web.Value("ebInspectionType"));
        }

        // P2: the create form's same-trip lookup searches inspections by number range and street (address
        // container); the picked inspection's key goes into the field.
        [Fact]
        public void InspectionPopupSearchesByRangeAndAddress()
        {
            Open("JSMITH", "CreateProjInspectionApplet", "&arg=BP-2024-0001");
            web.Click("ebSameTripInspNo$zoom");
            Assert.Contains("9 Elm Ct, Shelbyville", web.Html);
            web.Click("RG$search", F("srInspNo$from", "3", "srInspNo$to", "9", "ebStreetName", "Main"));
            Assert.Equal(new[] { "3", "4", "8", "9" }, Keys("gdSearch"));
            web.Click("RG$select", F("gdSearch$sel", "4"));
            Assert.EndsWith("/CreateProjInspection.aspx", web.Url.AbsolutePath);
            Assert.Equal("4", web.Value("ebSameTripInspNo"));
        }
    }
}
