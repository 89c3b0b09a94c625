// Stand-in for the platform: Welririx.Property business classes (address, parcel, property).
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Property
{
    public interface IParcel : IBusinessObject
    {
        int ParcelKey { get; set; }
        string ParcelNumber { get; set; }
    }

    [Table("PARCEL")]
    public class Parcel : BusinessObject, IParcel
    {
        [Column("PARCELKEY", Key = true)]
        public int ParcelKey { get; set; }

        [Column("PARCELNO")]
        public string ParcelNumber { get; set; }
    }

    public interface IProperty : IBusinessObject
    {
        int PropertyKey { get; set; }
        string Description { get; set; }
    }

    [Table("PROPERTY")]
    public class Property : BusinessObject, IProperty
    {
        [Column("PROPERTYKEY", Key = true)]
        public int PropertyKey { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; }
    }

    public interface IAddress : IBusinessObject
    {
        int AddressKey { get; set; }
        string StreetNumber { get; set; }
        string StreetName { get; set; }
        string City { get; set; }
        IParcel Parcel { get; }
        string CompactText { get; }
        Result GetSearchParams(string family, string prefix, DBOperativeCollection selectOps, DBOperativeCollection whereOps,
                               DBOperativeCollection orderByOps, bool includeParcel, bool onlyWithAddress);
        Result AddTablesToSchema(SchemaLoader loader, string family, string prefix, ref CDBSchema schema);
    }

    [Table("ADDRESS")]
    public class Address : BusinessObject, IAddress
    {
        [Column("ADDRKEY", Key = true)]
        public int AddressKey { get; set; }

        [Column("STREETNO")]
        public string StreetNumber { get; set; }

        [Column("STREETNAME")]
        public string StreetName { get; set; }

        [Column("CITY")]
        public string City { get; set; }

        [Reference("PARCELKEY")]
        public IParcel Parcel { get { return GetRef<IParcel>(); } }

        // One line, e.g. "12 Main St, Springfield"; empty for the [None] address.
        public string CompactText { get { return Compact(StreetNumber, StreetName, City); } }

        public static string Compact(string streetNumber, string streetName, string city)
        {
            string street = ((streetNumber ?? "").Trim() + " " + (streetName ?? "").Trim()).Trim();
            city = (city ?? "").Trim();
            if (street.Length == 0 || street == "[None]")
                return city;
            return city.Length == 0 ? street : street + ", " + city;
        }

        // Adds the address result columns (ADDRKEY, STREETNO, STREETNAME, CITY; PARCELNO with includeParcel) under
        // the common-ID prefix that leads to an address, e.g. "Inspection.ProjectApplication.Address". orderByOps,
        // when given, gets street name and number; onlyWithAddress adds "has a real address" to whereOps.
        public Result GetSearchParams(string family, string prefix, DBOperativeCollection selectOps, DBOperativeCollection whereOps,
                                      DBOperativeCollection orderByOps, bool includeParcel, bool onlyWithAddress)
        {
            if (selectOps == null)
                return Result.Failure("No select list to add the address columns to.");
            selectOps.Add(new IDOperativeByCommonID(family, prefix + ".AddressKey"));
            selectOps.Add(new IDOperativeByCommonID(family, prefix + ".StreetNumber"));
            selectOps.Add(new IDOperativeByCommonID(family, prefix + ".StreetName"));
            selectOps.Add(new IDOperativeByCommonID(family, prefix + ".City"));
            if (includeParcel)
                selectOps.Add(new IDOperativeByCommonID(family, prefix + ".Parcel.ParcelNumber"));
            if (orderByOps != null)
            {
                orderByOps.Add(new IDOperativeByCommonID(family, prefix + ".StreetName"));
                orderByOps.Add(new IDOperativeByCommonID(family, prefix + ".StreetNumber"));
            }
            if (onlyWithAddress && whereOps != null)
                whereOps.Add(new IDOperativeByCommonID(family, prefix + ".AddressKey", ComparisonOperator.GreaterThan, 1));
            return Result.Success;
        }

        // Adds the address table (and its parcel) to a schema built for the common-ID prefix.
        public Result AddTablesToSchema(SchemaLoader loader, string family, string prefix, ref CDBSchema schema)
        {
            Result result = loader.AddToSchemaByCommonID(family, prefix, ref schema);
            if (result.IsSuccess)
                result = loader.AddToSchemaByCommonID(family, prefix + ".Parcel", ref schema);
            return result;
        }
    }
}
