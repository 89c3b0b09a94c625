<%@ Control Language="C#" Inherits="Welririx.CDR.Project.ProjInspectionTypePopup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<wx:SearchGridLayout ID="RG" runat="server">
<table>
<tr><td><wx:EditBox ID="ebInspType" runat="server" Caption="Inspection Type" Bind="InspectionType.Code" /></td>
    <td><wx:CheckBox ID="ckEffectiveOnly" runat="server" Caption="Effective types only" Checked="true" /></td></tr>
</table>
<wx:UserControlContainer ID="uccAddress" runat="server" />
<wx:Grid ID="gdSearch" runat="server" KeyColumn="gcApplKey" SortColumn="INSPTYPE">
<wx:GridColumn ID="gcApplKey" runat="server" Header="" Bind="InspectionType.InspectionTypeKey" HideAlways="true" />
<wx:GridColumn ID="gridColumn1" runat="server" Header="Description" Bind="InspectionType.Description" />
<wx:GridColumn ID="INSPTYPE" runat="server" Header="Inspection Type" Bind="InspectionType.Code" />
<wx:GridColumn ID="gcApplicationType" runat="server" Header="Application Type" Bind="InspectionType.ApplicationType.ApplicationType" HideAlways="true" />
<wx:GridColumn ID="gridColumn2" runat="server" Header="Effective" Bind="InspectionType.EffectiveDate" DataType="Date" />
<wx:GridColumn ID="gridColumn3" runat="server" Header="Expires" Bind="InspectionType.ExpireDate" DataType="Date" />
<wx:GridColumn ID="gridColumn4" runat="server" Header="Schedule Condition" Bind="InspectionType.ScheduleConditionFormula.HandlerDisplayName" />
<wx:GridColumn ID="gridColumn5" runat="server" Header="Add-on Milestone" Bind="InspectionType.AddOnProcessState.Description" />
<wx:GridColumn ID="gridColumn6" runat="server" Header="" Bind="InspectionType.ApplicationType.ApplicationTypeKey" HideAlways="true" />
<wx:GridColumn ID="gridColumn10" runat="server" Header="" Bind="InspectionType.AddOnProcessState.ProcessStateKey" HideAlways="true" />
</wx:Grid>
</wx:SearchGridLayout>
