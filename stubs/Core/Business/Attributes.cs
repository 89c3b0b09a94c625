// Stand-in for the platform: the mapping attributes that tie business classes to tables and columns.
using System;

namespace Welririx.Core.Business
{
    // [Table("PROJINSP")] on a business class: the table its objects are stored in.
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name) { Name = name; }
        public string Name { get; private set; }
    }

    // [Column("APPROJINSPKEY", Key = true)] / [Column("APNO", ID = true)] / [Column("LOC")] on a value property.
    // On a collection class: a filter property; its set value becomes an Equal filter of Load().
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name) { Name = name; }
        public string Name { get; private set; }
        public bool Key { get; set; }
        public bool ID { get; set; }
    }

    // [Reference("APPROJKEY")] on a property whose type is a business interface/class: the column of THIS table
    // that holds the other object's key.
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class ReferenceAttribute : Attribute
    {
        public ReferenceAttribute(string column) { Column = column; }
        public string Column { get; private set; }
    }

    // [Children(typeof(InspectionCodeViolationCollection), "APPROJINSPKEY")]: the collection whose items have
    // that column equal to this object's key.
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class ChildrenAttribute : Attribute
    {
        public ChildrenAttribute(Type collectionType, string column) { CollectionType = collectionType; Column = column; }
        public Type CollectionType { get; private set; }
        public string Column { get; private set; }
    }
}
