/*
 * Maps the TEMPLATESETUP settings row of one product family: how an application's site is given
 * and whether the asset is shown.
 */
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR
{
    public interface ITemplateSetup : IBusinessObject
    {
        CDRProductFamily CDRProductFamily { get; set; }
        object PrimaryKey { get; set; }
        ApplicationSiteOption PropertyOption { get; set; }
        bool ShowAsset { get; set; }
        Result LoadByKey();
    }

    // Settings of one product family.
    [Table("TEMPLATESETUP")]
    public class TemplateSetup : BusinessObject, ITemplateSetup
    {
        /// <summary>
        /// Keyed by product family. Every CDRProductFamily alias is 2, so all of them read the same
        /// row.
        /// </summary>
        [Column("PRODUCTFAMILY", Key = true)]
        public CDRProductFamily CDRProductFamily { get; set; }

        [Column("PROPERTYOPTION")]
        public ApplicationSiteOption PropertyOption { get; set; }

        [Column("SHOWASSET")]
        public bool ShowAsset { get; set; }
    }
}
