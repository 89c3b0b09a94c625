    /*
     * Drives the popup that lists inspection result codes, letting a user search, pick or delete
     * one. SetDefaultValues registers three components by ID; every other method fetches them
     * again by those IDs, so the IDs must stay in step. Both InitView overloads copy the caller's
     * code and description into the "InspectionResult" component as search criteria and open the
     * page. The second overload also fills the filter-group collection from the inspections' type.
     * LoadFilterCode uses that collection to choose between two queries and fills the grid's
     * "InspectionResults" collection. Deletion is allowed only after OnInspectionResultDelete
     * finds no inspection using the code.
     */
    using System;
    using System.Collections;
    using System.ComponentModel;

    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Core.OAInterfaces;
    using Welririx.CDR;
    using Welririx.Datasources;
    using Welririx.UI.Web.CDRUI;
    using Welririx.UI.Web.Controls;
    
    namespace Welririx.CDR.Project
    {
        /// <summary>
        /// Summary description for ProjInspectionResultCodePopupApplet.
        /// </summary>
        public class ProjInspectionResultCodePopupApplet : Welririx.UI.Web.ChildVisualApplet
        {		
            /// <summary>
            /// Shown by DeleteGridRows when the usage check finds the code on an inspection or the
            /// check itself fails.
            /// </summary>
            private const string CODEINUSE = "The result code cannot be deleted because it is currently in use.";
            /// <summary>
            /// Component ID under which the filter groups are registered; InitView fills this
            /// collection and LoadFilterCode reads it.
            /// </summary>
            private const string filterGroup = "FilterGroupCollection";

            public ProjInspectionResultCodePopupApplet()
			{																		
			}

            /// <summary>
            /// Read-only property.  Should always be tied to a layout.
            /// </summary>
            protected override string PageUrl
            {
                get
                { 
                    // Both InitView overloads open this page in an 800 by 536 modal window.
                    return base.PagePath + "/ProjInspectionResultCodePopup.aspx";
                }
            }	
			
			protected string SessionPopupSource
			{
				get
				{
					// Session key made from this applet instance's id plus "_SOURCE", so each
					// instance gets its own key.
					return ((Context)this.VContext).InstanceId + "_SOURCE";
				}
			}

            #region Overriden Methods

            /// <summary>
            /// Deletes the marked grid rows only when no project inspection uses the result code.
            /// Otherwise it leaves the rows in place and shows CODEINUSE.
            /// </summary>
            protected override Result DeleteGridRows(GridState gs)
            {
                Result res = Result.Success;

                // The usage check loads inspections whose RESULT equals the deleted key; a
                // successful load that finds no data means the code is free.
                res = OnInspectionResultDelete();
                if (res.IsSuccess && res.IsNoDataFound)
                {
                    // The base delete result replaces the usage-check result; the reload result
                    // below is added to it.
                    res = base.DeleteGridRows(gs);

                    IInspectionResultCollection oInspRes = (IInspectionResultCollection)this.CompList.GetByID("InspectionResults");
                    if (oInspRes != null)
                    {
                        // Reloads the collection so the grid drops the deleted code.
                        res += oInspRes.Load();
                    }
                }
                else
                {
                    // Refreshing the grid undoes the pending delete in the view before the message
                    // box appears.
                    gs.Refresh(true);
                    base.OpenMessageBox(CODEINUSE);
                }

                return res;
            }

			/// <summary>
			/// Registers the components used by the popup.
			/// </summary>
			protected override Result SetDefaultValues()
			{
				// Components are registered only if base defaults succeed, so a failed base result
				// also leaves CompList without these IDs.
				Result res = base.SetDefaultValues();

				if (res.IsSuccess)
				{
                    // The search-criteria object whose Code and Description drive LoadFilterCode.
                    this.CompList.Add("Welririx.CDR.Project.InspectionResult", "InspectionResult");
                    this.CompList.Add("Welririx.CDR.Project.InspectionResultCollection", "InspectionResults");
                    this.CompList.Add("Welririx.CDR.Project.FilterGroupCollection", filterGroup);
				}

				return res;
			}

			/// <summary>
			/// The first time the ASPX is called.  
			/// Note on Result:  If you want to display multiple messages, you can append to the VisualApplet's Result.
			/// </summary>
			protected override Result InitialLoad()
			{
				Result res = Result.Success;
				res += base.InitialLoad();

                // The first load uses whatever criteria InitView copied into this component.
                IInspectionResult oInspRes = (IInspectionResult)CompList.GetByID("InspectionResult");
                res += LoadFilterCode(oInspRes);

				return res;
			}		
            
            #endregion Overriden Methods

			#region Public Applet Methods!
			//<gendoc>
			//	<remarks>
            //      <para>Method to open the result code popup with the given code and description as search criteria. </para>
			//	</remarks>
			//	<runtime>
			//		<name type="client" write="yes" read="yes" return="yes"  
			//			intellisense="yes" static="no"></name>
			//	</runtime>
			//	<parameters>
            //		<param name="oInspRes">Inspection result object</param>
			//	</parameters>
			//	<returns>
			//		<type value="Welririx.Core.Result">Same as in Welririx.Core.</type>
			//	</returns>
			//</gendoc>
            public Result InitView(IInspectionResult oInspRes)
			{
                Result res = Result.Success;

				// Marks the applet as having no unsaved changes before the popup opens.
				this.IsClean = true;

                if (res.IsSuccess)
				{
                    // The caller's object is not kept; only its Code and Description are copied
                    // into the registered component.
                    IInspectionResult oNewInspRes = (IInspectionResult)this.CompList.GetByID("InspectionResult");

                    oNewInspRes.Code = oInspRes.Code;
                    oNewInspRes.Description = oInspRes.Description;

					res = base.OpenModalWindow(this.PageUrl, 800, 536, "Result Code Popup");
				}
				return res;
			}

            //<gendoc>
            //	<remarks>
            //      <para>Method to load the filter groups of the inspection type and open the result code popup.</para>
            //	</remarks>
            //	<runtime>
            //		<name type="client" write="yes" read="yes" return="yes"  
            //			intellisense="yes" static="no"></name>
            //	</runtime>
            //	<parameters>
            //		<param name="objInspections">Inspection or review collection object</param>
            //		<param name="oInspRes">Inspection result object</param>
            //	</parameters>
            //	<returns>
            //		<type value="Welririx.Core.Result">Same as in Welririx.Core.</type>
            //	</returns>
            //</gendoc>
            public Result InitView(IInspectionResult oInspRes, IInspectionCollection objInspections)
            {
                Result res = Result.Success;
                this.IsClean = true;
                // The flags record the two cases in which every result code is shown: a type with
                // no outcome filter groups, or a group with ShowAllCode set.
                int insTypeKey = 0;
                bool filterToShowAllGroup = false;
                bool inspTypeNotProj = false;
                IInspectionType insType = null;
                IFilterGroup fgroup = null;

                if (res.IsSuccess)
                {
                    IInspectionResult oNewInspRes = (IInspectionResult)this.CompList.GetByID("InspectionResult");
                    oNewInspRes.Code = oInspRes.Code;
                    oNewInspRes.Description = oInspRes.Description;

                    IFilterGroupCollection objFilterGroups = (IFilterGroupCollection)this.CompList.GetByID(filterGroup);
                    IInspectionTypeCollection inspectionTypes = (IInspectionTypeCollection)this.NewComponent("Welririx.CDR.Project.InspectionTypeCollection", CurrentUser.UserInfo);
                    if (objFilterGroups != null && inspectionTypes != null)
                    {
                        // Collects the distinct inspection types. Keys of 1 or less are skipped.
                        foreach (IInspection item in objInspections)
                        {
                            insTypeKey = Converter.CastToInt(((IInspectionTypeBase)item.InspectionType).InspectionTypeKey);

                            if (insTypeKey > 1)
                            {
                                // FindByKey sets insType through the ref argument; a null result
                                // means the type is not in the list yet.
                                inspectionTypes.FindByKey(insTypeKey, ref insType);
                                if (insType == null)
                                    inspectionTypes.Add(item.InspectionType);

                                // Filtering applies only when all inspections share one type. For
                                // example, types 5, 5 and 5 leave one entry, but 5 then 7 clears
                                // the list, so no filter groups are loaded and the popup lists all
                                // codes.
                                if (inspectionTypes.Count > 1)
                                {
                                    inspectionTypes.Clear();
                                    break;
                                }
                            }
                        }
                        // Cleared first so groups from an earlier call do not carry over.
                        objFilterGroups.Clear();
                        foreach (IInspectionType it in inspectionTypes)
                        {
                            DBOperativeCollection operatives = new DBOperativeCollection();
                            IFilterGroupCollection objFilter = (IFilterGroupCollection)this.NewComponent("Welririx.CDR.Project.FilterGroupCollection", CurrentUser.UserInfo);
                            if (objFilterGroups != null && objFilter != null)
                            {
                                // Selects filter groups of the inspection-outcome type that are
                                // linked to this inspection type.
                                operatives.Add(new IDOperativeByCommonID("CDR.Project", "FilterGroup.GroupType", Welririx.Core.Data.ComparisonOperator.EqualTo, CDRFilterCodeGroupType.FilterByInspectionOutcome));
                                operatives.Add(new IDOperativeByCommonID("CDR.Project", "FilterGroup.InspectionTypeLinks.InspectionType", Welririx.Core.Data.ComparisonOperator.EqualTo, it.InspectionTypeKey));

                                res += objFilter.Load(operatives);

                                // A type with no outcome groups turns filtering off for the whole
                                // popup.
                                if (objFilter.Count == 0)
                                {
                                    inspTypeNotProj = true;
                                    break;
                                }
                                foreach (IFilterGroup oFilterGroup in objFilter)
                                {
                                    // One group with ShowAllCode set stops the search. Groups
                                    // already added are then dropped by the Clear below.
                                    if (oFilterGroup.ShowAllCode == true)
                                    {
                                        filterToShowAllGroup = true;
                                        break;
                                    }

                                    // Adds a group only once, even if it is linked more than once.
                                    objFilterGroups.FindByKey(oFilterGroup.FilterGroupKey, ref fgroup);
                                    if (fgroup == null)
                                        res += objFilterGroups.Add(oFilterGroup);
                                }
                                if (filterToShowAllGroup)
                                    break;
                            }
                        }

                        // An empty collection makes LoadFilterCode take its unfiltered branch.
                        if (filterToShowAllGroup || inspTypeNotProj)
                            res += objFilterGroups.Clear();
                    }
                    // The popup opens even if loading the filter groups reported an error, and
                    // this assignment replaces any such result.
                    res = base.OpenModalWindow(this.PageUrl, 800, 536, "Result Code Popup");
                }

                return res;
            }

			/// <summary>
			/// Clears the result code and description search criteria in the popup.
			/// </summary>
			public Result OnClearSearchCriteria()
			{
				Result result = Result.Success;
				// Keys are collected first so the control values are not changed while this
				// enumerator walks them.
				IDictionaryEnumerator iEnum = this.VContext.ControlValues.GetEnumerator();
				ArrayList list = new ArrayList();
				while (iEnum.MoveNext())
				{
					if (iEnum.Key.ToString().EndsWith("ebResultCode") || iEnum.Key.ToString().EndsWith("ebCodeDesc"))
						list.Add(iEnum.Key.ToString());
				}
				foreach (object oControlName in list)
				{
					if (((string) oControlName).Length > 0)
						result = this.SetControlValue((string) oControlName, "");
					// Stops at the first control that cannot be cleared and returns that failure.
					if (!result.IsSuccess)
						break;
				}
				return result;
			}

			/// <summary>
			/// refresh the result codes in the popup with assigned context's criteria.
			/// </summary>
			public Result OnInspectionResultSearch()
			{
				Result res = Result.Success;				

				// Reruns the query with the criteria currently held by the registered
				// InspectionResult component.
				IInspectionResult iBuildObj = (IInspectionResult)this.CompList.GetByID("InspectionResult");
				if (iBuildObj != null)
				{
					res = LoadFilterCode(iBuildObj);
				}

				return res;
			}

			public Result OnInspectionResultSelect()
			{
				Result result = Result.Success;
				string formName = "gInspResult";
				if (formName != null)
				{
					// Closes the popup and passes back the grid state only when a row is selected;
					// otherwise the popup stays open and Success is returned.
					GridState gs = this.GetControlValue(formName) as GridState;
					if (gs != null && gs.SelectedRows.Count > 0)
						base.CloseModalView(gs);
				}
				return result;
			}

			public void OnInspectionResultClose()
			{
				// Closes without passing a grid state, so no code is chosen.
				this.CloseModalView();
			}

			public Result OnInspectionResultDelete()
			{
				Result result = Result.Success;
				GridState gs = (GridState) this.GetControlValueContaining("gInspResult");
				// Result code 100 is returned when there is no grid or no row is marked for
				// deletion.
				if (gs == null || gs.DeletedKeys.Count == 0)
					return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");

				// Only the first deleted key is checked; it holds the result code.
				string formName = (string) gs.DeletedKeys[0];
				// A blank or single-space key skips the query and returns Success unchanged.
				if (formName != null && formName.Length > 0 && formName.CompareTo(" ") != 0)
				{
					IInspectionCollection oInspections = (IInspectionCollection)this.NewComponent("Welririx.CDR.Project.InspectionCollection");
					if (oInspections != null)					
					{
						DBOperativeCollection operatives = new DBOperativeCollection();
						DBOperativeCollection sortOp = new DBOperativeCollection();
						if (operatives != null && sortOp != null)
						{
							operatives.Add(new IDOperative("CDR.Project", "PROJINSP"));
							// Single quotes are doubled inside the SQL literal, so a code such as
							// O'K is written as 'O''K'.
							sortOp.Add(new IDOpFreeForm(" PROJINSP.RESULT = '" + formName.Replace("'", "''") +"'"));
							result = oInspections.Load(operatives, sortOp);
						}
					}
				}
				return result;
			}

			private Result LoadFilterCode(IInspectionResult objInsResult)
			{
				Result result = Result.Success;

				// Fills "InspectionResults" from the criteria in objInsResult. With filter groups
				// it reads through group links; without them it queries the result table directly.
				IInspectionResultCollection objInsResults = (IInspectionResultCollection)this.CompList.GetByID("InspectionResults");
				IFilterGroupCollection objFilterGroups = (IFilterGroupCollection)this.CompList.GetByID(filterGroup);
			
				DBOperativeCollection operatives = new DBOperativeCollection();
				if (result.IsSuccess && objFilterGroups != null && objInsResults != null && result.IsSuccess)
				{
					// Cleared first so the grid shows only the rows from this query.
					objInsResults.Clear();
					Welririx.UI.Web.Controls.GridState oGridState = (Welririx.UI.Web.Controls.GridState) this.GetControlValueContaining("gInspResult");
					if (objFilterGroups.Count > 0)
					{
						string cComponentType = "InspectionResultGroupLink";
						string cLinkName = "InspectionResult";
						if (objInsResults != null)
						{
							DBOperativeCollection subOperatives = new DBOperativeCollection();
							IInspectionResultGroupLinkCollection objInsResultLinks = (IInspectionResultGroupLinkCollection)this.NewComponent("Welririx.CDR.Project.InspectionResultGroupLinkCollection", this.CurrentUser);
							subOperatives = new DBOperativeCollection();
							// The group-name conditions are joined by OR in one nested block, so a
							// result linked to any of the groups matches.
							foreach (IFilterGroup item in objFilterGroups)
							{
								subOperatives.Add(new IDOperativeByCommonID("CDR.Project", cComponentType + ".FilterGroup.Name", Welririx.Core.Data.ComparisonOperator.EqualTo, item.Name)); 
							}			
							operatives.Add(new IDOpNestCollection(subOperatives, Concatinator.OR, Concatinator.Nil));
							// Code and description are added as Like conditions only when they are
							// non-empty and not a single space.
							if (objInsResult != null && objInsResult.Code.Length > 0 && !objInsResult.Code.Equals(" "))
							{
								operatives.Add(new IDOperativeByCommonID("CDR.Project", string.Concat(cComponentType, ".", cLinkName, ".Code"), Welririx.Core.Data.ComparisonOperator.Like, objInsResult.Code)); 
							}
							if (objInsResult.Description != null && objInsResult.Description.Length > 0 && !objInsResult.Description.Equals(" "))
							{
								operatives.Add(new IDOperativeByCommonID("CDR.Project", string.Concat(cComponentType, ".", cLinkName, ".Description"), Welririx.Core.Data.ComparisonOperator.Like, objInsResult.Description)); 
							}	
							string cEffDateKey = this.GetDecoratedName("ckEffectiveOnly");
							// When no decorated name is found for the effective-only checkbox, the
							// date filter is applied by default.
							if (cEffDateKey == null || (bool)this.GetControlValue(cEffDateKey))
							{
								// Effective-date window: EffectiveDate is null or on or before
								// today, and ExpireDate is null or after today. A code that
								// expires today is excluded, and so is one that becomes effective
								// tomorrow.
								DBOperativeCollection subOperatives1 = new DBOperativeCollection();
								subOperatives1.Add(new IDOperativeByCommonID("CDR.Project", string.Concat(cComponentType, ".", cLinkName, ".EffectiveDate"), Welririx.Core.Data.ComparisonOperator.IsNull, "null")); 
								subOperatives1.Add(new IDOperativeByCommonID("CDR.Project", string.Concat(cComponentType, ".", cLinkName, ".EffectiveDate"), Welririx.Core.Data.ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateToday())); 
								operatives.Add(new IDOpNestCollection(subOperatives1, Concatinator.OR, Concatinator.Nil));
				
								DBOperativeCollection subOperatives2 = new DBOperativeCollection();
								subOperatives2.Add(new IDOperativeByCommonID("CDR.Project", string.Concat(cComponentType, ".", cLinkName, ".ExpireDate"), Welririx.Core.Data.ComparisonOperator.IsNull, "null")); 
								subOperatives2.Add(new IDOperativeByCommonID("CDR.Project", string.Concat(cComponentType, ".", cLinkName, ".ExpireDate"), Welririx.Core.Data.ComparisonOperator.GreaterThan, ServerApplication.GetDateToday())); 
								operatives.Add(new IDOpNestCollection(subOperatives2, Concatinator.OR, Concatinator.Nil));				
							}
							// The links carry only the code, so each linked result is loaded by
							// key below.
							result = objInsResultLinks.Load(operatives);
							foreach (IInspectionResultGroupLink objInsResLink in objInsResultLinks)
							{
								IInspectionResult objResult = (IInspectionResult)this.NewComponent("Welririx.CDR.Project.InspectionResult", this.CurrentUser);
								objResult.Code = objInsResLink.InspectionResult.Code;
								// A link whose result code no longer loads is skipped.
								Result codeResult = objResult.LoadByKey();
								if (codeResult.IsSuccess && !codeResult.IsNoDataFound)
								{
									IInspectionResult curInspResult = null;
									// A code linked to several matching groups is added once.
									objInsResults.FindByKey(objResult.Code, ref curInspResult);
									if (curInspResult == null)
										result = objInsResults.Add(objResult);
								}
							} 
						}
					}
					else
					{
			
						// Names the PROJINSPRESULT table for the direct query; the criteria go in
						// the second argument.
						DBOperativeCollection operatives2 = new DBOperativeCollection();
						operatives2.Add(new IDOperative("CDR.Project", "PROJINSPRESULT"));

						if (objInsResult != null && objInsResult.Code.Length > 0 && !objInsResult.Code.Equals(" "))
						{
							operatives.Add(new IDOperativeByCommonID("CDR.Project", "InspectionResult.Code", Welririx.Core.Data.ComparisonOperator.Like, objInsResult.Code)); 
						}
						if (objInsResult.Description != null && objInsResult.Description.Length > 0 && !objInsResult.Description.Equals(" "))
						{
							operatives.Add(new IDOperativeByCommonID("CDR.Project", "InspectionResult.Description", Welririx.Core.Data.ComparisonOperator.Like, objInsResult.Description)); 
						}				
						string cEffDateKey = this.GetDecoratedName("ckEffectiveOnly");
						// Same date window as above, compared against GetDateNow instead of
						// GetDateToday.
						if (cEffDateKey == null || (bool)this.GetControlValue(cEffDateKey))
						{
							DBOperativeCollection subOperatives = new DBOperativeCollection();
							subOperatives.Add(new IDOperativeByCommonID("CDR.Project", "InspectionResult.EffectiveDate", Welririx.Core.Data.ComparisonOperator.IsNull, "null")); 
							subOperatives.Add(new IDOperativeByCommonID("CDR.Project", "InspectionResult.EffectiveDate", Welririx.Core.Data.ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateNow())); 
							operatives.Add(new IDOpNestCollection(subOperatives, Concatinator.OR, Concatinator.Nil));
				
							DBOperativeCollection subOperatives1 = new DBOperativeCollection();
							subOperatives1.Add(new IDOperativeByCommonID("CDR.Project", "InspectionResult.ExpireDate", Welririx.Core.Data.ComparisonOperator.IsNull, "null")); 
							subOperatives1.Add(new IDOperativeByCommonID("CDR.Project", "InspectionResult.ExpireDate", Welririx.Core.Data.ComparisonOperator.GreaterThan, ServerApplication.GetDateNow())); 
							operatives.Add(new IDOpNestCollection(subOperatives1, Concatinator.OR, Concatinator.Nil));				
						}	
						DBOperativeCollection subOperatives2 = new DBOperativeCollection();
						// Names the Code field of InspectionResult; it goes to Load as the third
						// collection.
						subOperatives2.Add(new IDOperativeByCommonID("CDR.Project", "InspectionResult.Code")); 
						result = objInsResults.Load(operatives2, operatives, subOperatives2);
					}
					// Refreshes the grid so it shows the new contents of the collection.
					if (oGridState != null)
						oGridState.Refresh(true);
				}

				return result;
			}
			#endregion Public Applet Methods!
    }
}
