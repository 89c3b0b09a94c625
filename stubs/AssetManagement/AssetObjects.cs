// Stand-in for the platform: Welririx.AssetManagement asset business class and its viewer applets.
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Property;

namespace Welririx.AssetManagement
{
    public interface IAsset : IBusinessObject
    {
        int AssetKey { get; set; }
        string Description { get; set; }
    }

    [Table("ASSET")]
    public class Asset : BusinessObject, IAsset
    {
        [Column("ASSETKEY", Key = true)]
        public int AssetKey { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; }
    }

    public class AssetInfoViewerApplet : RecordViewerApplet
    {
        protected override string ComponentMoniker { get { return "Welririx.AssetManagement.Asset"; } }
        protected override string ComponentId { get { return "Asset"; } }
        protected override string ViewName { get { return "AssetViewer.aspx"; } }
    }
}

namespace Welririx.AssetManagement.Roadway
{
    // The asset viewer for a stretch of roadway: the asset plus the from/to distances in feet.
    public class RoadwayInfoViewerApplet : AssetInfoViewerApplet
    {
        public Result InitView(object key, object fromFeet, object toFeet, bool readOnly)
        {
            SaveStateValue("FromFeet", Converter.CastToDouble(fromFeet));
            SaveStateValue("ToFeet", Converter.CastToDouble(toFeet));
            return InitView(key);
        }

        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            result += SetControlValue("ebRange", GetStateValue("FromFeet") + " ft to " + GetStateValue("ToFeet") + " ft");
            return result;
        }
    }
}
