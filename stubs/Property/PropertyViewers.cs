// Stand-in for the platform: Welririx.Property viewer applets (parcel, property, address) and the address grid-column source.
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.Property
{
    // Plain read-only viewer of one record: loads the component by key into CompList and opens its page,
    // whose controls bind to "<ComponentId>.<property>".
    public abstract class RecordViewerApplet : ChildVisualApplet
    {
        protected abstract string ComponentMoniker { get; }
        protected abstract string ComponentId { get; }
        protected abstract string ViewName { get; }

        public override Result InitView(object key)
        {
            Result result = CompList.Add(ComponentMoniker, ComponentId);
            BusinessObject record = CompList.GetByID(ComponentId) as BusinessObject;
            if (!result.IsSuccess || record == null)
                return result + Result.Failure("Cannot create " + ComponentMoniker);
            record.KeyValue = Converter.CastToInt(key);
            result = record.LoadByKey();
            if (result.IsSuccess)
                result = OpenWindow(PagePath + "/" + ViewName, 600, 360);
            return result;
        }

        public Result OnCloseViewer()
        {
            return CloseView();
        }
    }

    public class ParcelViewerApplet : RecordViewerApplet
    {
        protected override string ComponentMoniker { get { return "Welririx.Property.Parcel"; } }
        protected override string ComponentId { get { return "Parcel"; } }
        protected override string ViewName { get { return "ParcelViewer.aspx"; } }
    }

    public class PropertyViewerApplet : RecordViewerApplet
    {
        protected override string ComponentMoniker { get { return "Welririx.Property.Property"; } }
        protected override string ComponentId { get { return "Property"; } }
        protected override string ViewName { get { return "PropertyViewer.aspx"; } }
    }

    public class AddressViewerApplet : RecordViewerApplet
    {
        protected override string ComponentMoniker { get { return "Welririx.Property.Address"; } }
        protected override string ComponentId { get { return "Address"; } }
        protected override string ViewName { get { return "AddressViewer.aspx"; } }

        // The flag (the inspection viewer passes true) asks for the read-only view, the only one this stand-in has.
        public Result InitView(object key, bool readOnly)
        {
            return InitView(key);
        }
    }

    // Source of grid cells that show an address (grid column SourceMoniker, SourceMode "Compact" or "Full").
    public class AddressColumnsApplet : IHasUser
    {
        public IAccessUser CurrentUser { get; set; }

        // Text of the address cell of a result row: from the address columns Address.GetSearchParams put in
        // the row, or else by loading the address whose key the column holds.
        public string GetColumnText(DataRow row, string columnId, string mode)
        {
            DataColumnCollection cols = row.Table.Columns;
            if (mode == "Compact" && cols.Contains("STREETNAME"))
                return Address.Compact(Cell(row, "STREETNO"), Cell(row, "STREETNAME"), Cell(row, "CITY"));
            object key = cols.Contains(columnId) ? row[columnId] : cols.Contains("ADDRKEY") ? row["ADDRKEY"] : null;
            return GetText(key, mode);
        }

        static string Cell(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? Converter.CastToString(row[column]) : "";
        }

        // "Compact": "12 Main St, Springfield"; any other mode adds the parcel number.
        public string GetText(object addressKey, string mode)
        {
            int key = Converter.CastToInt(addressKey);
            if (key <= 1)
                return "";
            IAddress address = (IAddress)ServerApplication.NewComponent("Welririx.Property.Address", null, CurrentUser);
            address.AddressKey = key;
            if (!address.LoadByKey().IsSuccess || !address.IsLoaded)
                return "";
            string text = address.CompactText;
            if (mode != "Compact" && address.Parcel.ParcelKey > 1)
                text += " (Parcel " + address.Parcel.ParcelNumber + ")";
            return text;
        }
    }
}
