/*
 * Maps one project application row of APPROJ with its lookups, site, inspector and asset
 * references, and the details and inspections stored under its key. AddInspection checks, numbers,
 * saves and logs an inspection below the application. ProcessNextState reads the inspections of
 * the current milestone's inspection types from the database to decide whether the application
 * moves to the next milestone. GetAssignedInspector picks the inspector for a follow-up
 * inspection. When the object is not loaded, each method loads it first, by key or by application
 * number, and keys of 1 or less count as unset throughout.
 */
using System;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;

namespace Welririx.CDR.Project
{
    public interface IProjectApplication : IProjectComponent
    {
        int ProjectApplicationKey { get; set; }
        string ApplicationNumber { get; set; }
        string Description { get; set; }
        IApplicationType ApplicationType { get; set; }
        IProjectApplicationStatus ProjectApplicationStatus { get; set; }
        IProcessState ProcessState { get; set; }
        IApplicationGroup ApplicationGroup { get; set; }
        IEmployee AssignedInspector { get; set; }
        IAddress Address { get; set; }
        IParcel Parcel { get; set; }
        IProperty Property { get; set; }
        IAsset Asset { get; set; }
        double LinearFromFeet { get; set; }
        double LinearToFeet { get; set; }
        DateTime? ExpireDateTime { get; set; }
        string Location { get; set; }
        string Comments { get; set; }
        double SizeArea { get; set; }
        string UnitOfMeasure { get; set; }
        string SizeDescription { get; set; }
        string Priority { get; set; }
        double CalculatedValuation { get; set; }
        double DeclaredValuation { get; set; }
        string PhaseName { get; set; }
        string PhaseNumber { get; set; }
        string Subdivision { get; set; }
        string WorkType { get; set; }
        int NumberOfProjects { get; set; }
        int NumberOfPages { get; set; }
        string OccupancyType { get; set; }
        /// <summary>
        /// Read-only, because both lists are the child rows stored under this application's
        /// APPROJKEY.
        /// </summary>
        IApplicationDetailCollection Details { get; }
        IInspectionCollection Inspections { get; }

        Result AddInspection(IInspection inspection);
        Result ProcessNextState();
        Result GetAssignedInspector(IInspection inspection, out IEmployee inspector);
    }

    // A project application (permit); its inspections hang below it.
    [Table("APPROJ")]
    public class ProjectApplication : BusinessObject, IProjectApplication
    {
        [Column("APPROJKEY", Key = true)]
        public int ProjectApplicationKey { get; set; }

        /// <summary>
        /// The ID column: AddInspection falls back to LoadByID when this number is set but the key
        /// is not.
        /// </summary>
        [Column("APNO", ID = true)]
        public string ApplicationNumber { get; set; }

        [Column("DESCRIPTION")]
        public string Description { get; set; }

        /// <summary>
        /// Reference properties keep the foreign key named in the attribute and are read and
        /// written through GetRef and SetRef.
        /// </summary>
        [Reference("APTYPEKEY")]
        public IApplicationType ApplicationType { get { return GetRef<IApplicationType>(); } set { SetRef(value); } }

        [Reference("PROJAPPLICATIONSTATUS")]
        public IProjectApplicationStatus ProjectApplicationStatus { get { return GetRef<IProjectApplicationStatus>(); } set { SetRef(value); } }

        [Reference("PROCESSSTATEKEY")]
        public IProcessState ProcessState { get { return GetRef<IProcessState>(); } set { SetRef(value); } }

        [Reference("APGROUPKEY")]
        public IApplicationGroup ApplicationGroup { get { return GetRef<IApplicationGroup>(); } set { SetRef(value); } }

        [Reference("INSPECTOR")]
        public IEmployee AssignedInspector { get { return GetRef<IEmployee>(); } set { SetRef(value); } }

        [Reference("ADDRKEY")]
        public IAddress Address { get { return GetRef<IAddress>(); } set { SetRef(value); } }

        [Reference("PARCELKEY")]
        public IParcel Parcel { get { return GetRef<IParcel>(); } set { SetRef(value); } }

        [Reference("PROPERTYKEY")]
        public IProperty Property { get { return GetRef<IProperty>(); } set { SetRef(value); } }

        [Reference("ASSETKEY")]
        public IAsset Asset { get { return GetRef<IAsset>(); } set { SetRef(value); } }

        [Column("LINEARFROMFEET")]
        public double LinearFromFeet { get; set; }

        [Column("LINEARTOFEET")]
        public double LinearToFeet { get; set; }

        [Column("EXPIREDTTM")]
        public DateTime? ExpireDateTime { get; set; }

        /// <summary>
        /// Text columns start as empty strings, so a new application holds "" in them rather than
        /// null.
        /// </summary>
        [Column("LOCATION")]
        public string Location { get; set; } = "";

        [Column("COMMENTS")]
        public string Comments { get; set; } = "";

        [Column("SIZEAREA")]
        public double SizeArea { get; set; }

        [Column("UNITOFMEASURE")]
        public string UnitOfMeasure { get; set; } = "";

        [Column("SIZEDESC")]
        public string SizeDescription { get; set; } = "";

        [Column("PRIORITY")]
        public string Priority { get; set; } = "";

        [Column("CALCVALUATION")]
        public double CalculatedValuation { get; set; }

        [Column("DECLVALUATION")]
        public double DeclaredValuation { get; set; }

        [Column("PHASENAME")]
        public string PhaseName { get; set; } = "";

        [Column("PHASENO")]
        public string PhaseNumber { get; set; } = "";

        [Column("SUBDIVISION")]
        public string Subdivision { get; set; } = "";

        [Column("WORKTYPE")]
        public string WorkType { get; set; } = "";

        [Column("NOOFPROJECTS")]
        public int NumberOfProjects { get; set; }

        [Column("NOOFPAGES")]
        public int NumberOfPages { get; set; }

        [Column("OCCUPANCYTYPE")]
        public string OccupancyType { get; set; } = "";

        [Children(typeof(ApplicationDetailCollection), "APPROJKEY")]
        public IApplicationDetailCollection Details { get { return GetChildren<IApplicationDetailCollection>(); } }

        /// <summary>
        /// AddInspection appends a newly saved inspection here only when this collection is already
        /// loaded.
        /// </summary>
        [Children(typeof(InspectionCollection), "APPROJKEY")]
        public IInspectionCollection Inspections { get { return GetChildren<IInspectionCollection>(); } }

        // Stores a new inspection under this application. The inspection type must be a valid type of
        // the application's type (else Code 3607003); the inspection gets its type number, its
        // scheduled/assigned flags, a key and is saved. One saved before is saved again, with no new
        // number or creation log.
        public Result AddInspection(IInspection inspection)
        {
            if (inspection == null)
                return new Result(this, InspectionErrors.NoInspection, ResultSeverity.Error, "No inspection to add.");
            // A key of 1 or less means the application is not yet identified. It is loaded by
            // number when one is given, and a blank number such as " " skips the load and gives
            // NoApplication.
            if (ProjectApplicationKey <= 1)
            {
                if (!IsLoaded && (ApplicationNumber ?? "").Trim().Length > 0)
                    LoadByID();
                if (ProjectApplicationKey <= 1)
                    return new Result(this, InspectionErrors.NoApplication, ResultSeverity.Error, "The application " + ApplicationNumber + " was not found.");
            }

            IInspectionType type = inspection.InspectionType;
            // An inspection type with no application type of its own (key 1 or less) takes this
            // application's type, so validation runs against it.
            if (type.ApplicationType.ApplicationTypeKey <= 1)
                type.ApplicationType.ApplicationTypeKey = ApplicationType.ApplicationTypeKey;
            Result result = type.ValidateInspectionType();
            // A failed validation is returned as it stands, and the inspection is not touched.
            if (result.HasFailed)
                return result;
            // After validation the type must still belong to this application's type, otherwise
            // InvalidInspectionType.
            if (type.ApplicationType.ApplicationTypeKey != ApplicationType.ApplicationTypeKey)
                return new Result(this, InspectionErrors.InvalidInspectionType, ResultSeverity.Error,
                    "The inspection type " + type.Code + " does not belong to application type " + ApplicationType.ApplicationType + ".");

            // The link is set before numbering and saving, so the saved row carries this
            // application.
            inspection.ProjectApplication = this;
            // An inspection key of 1 or less marks a new inspection, and only a new one gets a
            // number, a log entry and a place in the collection.
            bool isNew = inspection.InspectionKey <= 1;
            if (isNew)
            {
                object count = Db.Scalar("SELECT COUNT(*) FROM PROJINSP WHERE APPROJKEY = @app AND APPROJINSPTYPEKEY = @type",
                    "@app", ProjectApplicationKey, "@type", type.InspectionTypeKey);
                // The number counts this application's stored inspections of the same type, plus
                // one. With two already stored, the new one is number 3.
                inspection.InspectionTypeNumber = Converter.CastToInt(count) + 1;
            }
            ((Inspection)inspection).PrepareForSave(CurrentUser);

            // Adding the save result to the validation result keeps the messages of both.
            result += inspection.Save();
            // A failed save, or the re-save of an existing inspection, ends here without a
            // creation log.
            if (result.HasFailed || !isNew)
                return result;
            InspectionLog.Write(CurrentUser, inspection.InspectionKey, "Inspection created.");
            // An unloaded collection is left as it is.
            if (Inspections.IsLoaded)
                Inspections.Add(inspection);
            return result;
        }

        // Moves the application to the milestone after its current one when it has inspections of the
        // milestone's inspection types, all of them have a result, and the latest one of each type needs
        // no re-inspection. The application takes the status of the new milestone.
        public Result ProcessNextState()
        {
            // Loading first makes ProcessState the stored milestone when only the key was set.
            if (!IsLoaded && ProjectApplicationKey > 1)
                LoadByKey();
            int state = ProcessState.ProcessStateKey;
            // No current milestone (key 1 or less) leaves the application unchanged and still
            // reports success.
            if (state <= 1)
                return Result.Success;
            IProcessState next = ProcessState.NextProcessState;
            // A milestone with no successor (key 1 or less) is the last one, so nothing moves.
            if (next.ProcessStateKey <= 1)
                return Result.Success;

            // The inspections of the milestone's types, newest last per type.
            System.Data.DataTable rows = Db.Query(
                "SELECT i.APPROJINSPTYPEKEY, i.RESULT, r.RESULTACTION FROM PROJINSP i " +
                "JOIN PROJINSPTYPE t ON t.APPROJINSPTYPEKEY = i.APPROJINSPTYPEKEY " +
                "LEFT JOIN PROJINSPRESULT r ON r.RESULT = i.RESULT " +
                "WHERE i.APPROJKEY = @app AND t.ADDONPROCESSSTATEKEY = @state ORDER BY i.APPROJINSPKEY",
                "@app", ProjectApplicationKey, "@state", state);
            // The milestone needs at least one inspection of its types. Without one the
            // application stays.
            if (rows.Rows.Count == 0)
                return Result.Success;
            // Maps inspection type key to the result action of that type's latest inspection.
            var latestAction = new System.Collections.Generic.Dictionary<int, int>();
            foreach (System.Data.DataRow row in rows.Rows)
            {
                // A single inspection still without a result holds the application at its
                // milestone.
                if (Converter.CastToString(row["RESULT"]).Trim().Length == 0)
                    return Result.Success;
                // Rows come in ascending inspection key order, so each later row overwrites the
                // earlier one. If type 5 has actions 1 then 2, the 2 is kept: a re-inspection that
                // passed clears the earlier reschedule.
                latestAction[Converter.CastToInt(row["APPROJINSPTYPEKEY"])] = Converter.CastToInt(row["RESULTACTION"]);
            }
            foreach (int action in latestAction.Values)
            {
                // Reschedule has the value 1, shared with the ReInspection and RESCHEDULE aliases.
                if (action == (int)ProjectInspectionResultAction.Reschedule)
                    return Result.Success;
            }

            ProcessState = next;
            // A next milestone with a blank status code leaves the application's current status in
            // place.
            if (next.ProjectApplicationStatus.Code != null && next.ProjectApplicationStatus.Code.Trim().Length > 0)
                ProjectApplicationStatus = next.ProjectApplicationStatus;
            // The save result is what the caller gets, so a failed save reports as a failure even
            // though the milestone changed in memory.
            return Save();
        }

        // The inspector a new (re-)inspection of this application should go to: the one assigned to the
        // given inspection when that is an inspector, else the application's inspector. Null when none.
        // A new employee object, so that changing the re-inspection's assignee leaves both alone.
        public Result GetAssignedInspector(IInspection inspection, out IEmployee inspector)
        {
            // Set first, so the out value is null on every path where no inspector is found.
            inspector = null;
            IEmployee found = null;
            // The given inspection's assignee wins when it is an inspector. The application is
            // loaded only in the fallback branch.
            if (inspection != null && IsInspector(inspection.AssignedTo))
                found = inspection.AssignedTo;
            else
            {
                if (!IsLoaded && ProjectApplicationKey > 1)
                    LoadByKey();
                if (IsInspector(AssignedInspector))
                    found = AssignedInspector;
            }
            if (found != null)
            {
                // Only EmployeeID is copied into the new component, so the caller gets a separate
                // object from either source.
                inspector = ServerApplication.NewComponent<IEmployee>(CurrentUser);
                inspector.EmployeeID = found.EmployeeID;
            }
            // Success even when no inspector was found, so callers must test the out value for
            // null.
            return Result.Success;
        }

        /// <summary>
        /// An inspector needs a non-blank EmployeeID and a set IsInspector flag. Null gives false.
        /// </summary>
        static bool IsInspector(IEmployee e)
        {
            return e != null && e.EmployeeID != null && e.EmployeeID.Trim().Length > 0 && e.IsInspector;
        }
    }
}
