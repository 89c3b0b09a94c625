/*
 * Applies the chosen schedule fields from one template component to a set of inspections. InitView
 * stores the selected keys in state and registers the template under CompListID, loading it first
 * when there is exactly one key, and then opens the modal page. InitialLoad ticks the field
 * checkboxes only in the single-inspection case. OnScheduleSave reads the ticked boxes, validates
 * the assignee, then loads, copies, stamps and saves each inspection in turn. Concrete subclasses
 * supply the component type, list id and window settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.CDR.Project;

namespace Welririx.CDR
{
    /// <summary>
    /// Schedules one or more inspections at once. The page edits a template component (CompListID) and
    /// has a checkbox per field; Save copies every checked field to each inspection and saves it. With a
    /// single inspection the template starts with its values and every box checked.
    /// </summary>
    public abstract class InspectionScheduleBaseApplet : ChildVisualApplet
    {
        // checkbox id -> property path on the component
        private static readonly string[][] ScheduleFields =
        {
            new[] { "cbCallDate", "CallDateTime" },
            new[] { "cbScheduleDate", "ScheduledDateTime" },
            new[] { "cbTimePref", "TimePreference" },
            new[] { "cbAssignedTo", "AssignedTo.EmployeeID" },
            new[] { "cbComments", "Comments" },
        };

        /// <summary>
        /// Subclasses supply these; ComponentType.FullName is the name used to create every
        /// component in NewScheduleComponent.
        /// </summary>
        protected abstract string CompListID { get; }
        protected abstract Type ComponentType { get; }
        protected abstract int Height { get; }
        protected abstract int Width { get; }
        protected abstract string Title { get; }
        protected abstract string ViewPage { get; }

        private int[] Keys
        {
            // Falls back to an empty array, so InitialLoad treats missing state as a
            // multi-inspection page and OnScheduleSave saves nothing.
            get { return GetStateValue("ScheduleKeys") as int[] ?? new int[0]; }
            set { SaveStateValue("ScheduleKeys", value); }
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("ScheduleKeys");
        }

        /// <summary>
        /// keys: the inspection keys (ints, or key objects that convert to int).
        /// </summary>
        public Result InitView(ICollection keys)
        {
            List<int> list = new List<int>();
            foreach (object key in keys)
            {
                int k = Converter.CastToInt(key);
                // Keys of 1 or less are dropped. For example, {0, 5, 7} keeps {5, 7}.
                if (k > 1)
                {
                    list.Add(k);
                }
            }
            if (list.Count == 0)
            {
                return OpenMessageBox("No inspections were selected.");
            }
            Keys = list.ToArray();

            IBusinessObject template = NewScheduleComponent();
            Result result = Result.Success;
            // Only a single inspection is loaded, so that its values prefill the template. With
            // several keys the template starts as a new, empty component.
            if (list.Count == 1)
            {
                template.KeyValue = list[0];
                result = template.LoadByKey();
            }
            if (result.IsSuccess)
            {
                // Results accumulate with +=, so a failed Add is still carried in the returned
                // result even though the window open is attempted.
                result += CompList.Add(template, CompListID);
                result += OpenModalWindow(ViewPage, Width, Height, Title);
            }
            return result;
        }

        protected override Result InitialLoad()
        {
            Result result = base.InitialLoad();
            bool single = Keys.Length == 1;
            foreach (string[] field in ScheduleFields)
            {
                // Every box is set explicitly: true when there is one inspection, false otherwise.
                result += SetControlValue(field[0], single);
            }
            return result;
        }

        /// <summary>
        /// Copies the checked fields to every inspection and saves them; the opener is told true.
        /// </summary>
        public Result OnScheduleSave()
        {
            object template = CompList.GetByID(CompListID);
            List<string> paths = new List<string>();
            foreach (string[] field in ScheduleFields)
            {
                // The checkbox ids line up with their property paths, so a ticked box adds the
                // matching property path.
                if (Converter.CastToBool(GetControlValueContaining(field[0])))
                {
                    paths.Add(field[1]);
                }
            }
            if (paths.Count == 0)
            {
                return OpenMessageBox("Check the fields to apply to the inspections.");
            }
            // The assignee is read whatever the boxes say, but it is validated only when its box
            // is ticked and the id is not blank.
            string assignee = Converter.CastToString(CommonId.GetValue(template, "AssignedTo.EmployeeID")).Trim();
            if (paths.Contains("AssignedTo.EmployeeID") && assignee.Length > 0 && !IsInspector(assignee))
            {
                return SetValidationMessage("ebAssignedTo", "The assigned employee is not an inspector");
            }

            Result result = Result.Success;
            foreach (int key in Keys)
            {
                IBusinessObject target = NewScheduleComponent();
                target.KeyValue = key;
                result += target.LoadByKey();
                // A missing record stops the loop as well as a failure. Inspections handled
                // earlier in Keys have already been saved by then.
                if (!result.IsSuccess || result.IsNoDataFound)
                {
                    return result + OpenMessageBox("Could not load inspection " + key);
                }
                foreach (string path in paths)
                {
                    // Each ticked value is read from the template and written to the loaded
                    // inspection, replacing what it had.
                    CommonId.SetValue(target, path, CommonId.GetValue(template, path));
                }
                IInspection inspection = target as IInspection;
                if (inspection != null)
                {
                    result += StampInspection(inspection, paths);
                    if (!result.IsSuccess)
                    {
                        return result + OpenMessageBox("Inspection " + key + ": " + result.Message);
                    }
                }
                // The first failed save ends the loop and its result is returned without closing
                // the window.
                result += target.Save();
                if (!result.IsSuccess)
                {
                    return result;
                }
            }
            // The opener is told true only after every inspection has saved.
            return CloseModalView(true);
        }

        public Result OnScheduleCancel()
        {
            return CloseModalView(false);
        }

        private IBusinessObject NewScheduleComponent()
        {
            return (IBusinessObject)ServerApplication.NewComponent(ComponentType.FullName, null, CurrentUser);
        }

        /// <summary>
        /// Assigned flag and scheduler of an inspection whose assignee or date was set; the type's schedule
        /// condition must accept a date that differs from the stored one (as the viewer's update checks it).
        /// </summary>
        private Result StampInspection(IInspection inspection, List<string> paths)
        {
            if (paths.Contains("AssignedTo.EmployeeID"))
            {
                // IsAssigned follows the copied assignee: a blank id clears it.
                inspection.IsAssigned = (inspection.AssignedTo.EmployeeID ?? "").Trim().Length > 0;
            }
            // No stamping happens when the date was not applied, is the default, or equals the
            // stored value. For example, re-applying the same date leaves ScheduledBy unchanged.
            if (!paths.Contains("ScheduledDateTime") || inspection.ScheduledDateTime == NullDefault.DateTimeDefault
                || inspection.ScheduledDateTime == (DateTime)inspection.GetOriginalDataValue("ScheduledDateTime"))
            {
                return Result.Success;
            }
            // ScheduledBy is set only when the current user has an employee record; the schedule
            // condition is checked either way.
            if (CurrentUser != null && CurrentUser.Employee != null)
            {
                inspection.ScheduledBy.EmployeeID = CurrentUser.Employee.EmployeeID;
            }
            return inspection.CheckScheduleCondition();
        }

        private bool IsInspector(string employeeId)
        {
            IEmployee employee = ServerApplication.NewComponent<IEmployee>(CurrentUser);
            employee.EmployeeID = employeeId;
            // An id counts as an inspector only if its load succeeds, the record is loaded and its
            // IsInspector flag is set.
            return employee.LoadByKey().IsSuccess && employee.IsLoaded && employee.IsInspector;
        }
    }
}
