using System;
using Welririx.Core;

namespace Welririx.CDR.Project
{
    // Schedule condition formulas (rows of EVENTHANDLER name them): each answers whether the
    // inspection may be scheduled on its ScheduledDateTime.
    public static class ScheduleConditions
    {
        // Inspections are done on working days only.
        public static bool WeekdaysOnly(IProjectApplication application, IInspection inspection)
        {
            if (inspection == null || inspection.ScheduledDateTime == NullDefault.DateTimeDefault)
                return true;
            DayOfWeek day = inspection.ScheduledDateTime.DayOfWeek;
            return day != DayOfWeek.Saturday && day != DayOfWeek.Sunday;
        }

        // Not before today, and not after the application expires.
        public static bool WithinApplicationPeriod(IProjectApplication application, IInspection inspection)
        {
            if (inspection == null || inspection.ScheduledDateTime == NullDefault.DateTimeDefault)
                return true;
            DateTime day = inspection.ScheduledDateTime.Date;
            if (day < ServerApplication.GetDateToday())
                return false;
            return application == null || !application.ExpireDateTime.HasValue || day <= application.ExpireDateTime.Value.Date;
        }
    }
}
