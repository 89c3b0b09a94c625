<%@ Control Language="C#" Inherits="System.Web.UI.UserControl" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx" %>
<table>
<tr><td><wx:Label ID="lblApDescription" runat="server" Caption="Description" Bind="Inspection.ProjectApplication.Description" /></td>
    <td><wx:Label ID="lblApType" runat="server" Caption="Application Type" Bind="Inspection.ProjectApplication.ApplicationType.ApplicationType" /></td></tr>
<tr><td><wx:Label ID="lblMilestone" runat="server" Caption="Milestone" Bind="Inspection.ProjectApplication.ProcessState.Description" /></td>
    <td><wx:Label ID="lblApGroup" runat="server" Caption="Group" Bind="Inspection.ProjectApplication.ApplicationGroup.ApplicationGroupName" /></td></tr>
<tr><td><wx:Label ID="lblApInspector" runat="server" Caption="Inspector" Bind="Inspection.ProjectApplication.AssignedInspector.EmployeeID" /></td>
    <td><wx:Label ID="lblApExpires" runat="server" Caption="Expires" Bind="Inspection.ProjectApplication.ExpireDateTime" /></td></tr>
<tr><td><wx:EditBox ID="ebCalculatedValuation" runat="server" Caption="Calculated Valuation" Bind="Inspection.ProjectApplication.CalculatedValuation" DataType="Decimal" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebDeclaredValuation" runat="server" Caption="Declared Valuation" Bind="Inspection.ProjectApplication.DeclaredValuation" DataType="Decimal" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebSizeArea" runat="server" Caption="Size" Bind="Inspection.ProjectApplication.SizeArea" DataType="Decimal" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebUOM" runat="server" Caption="Unit" Bind="Inspection.ProjectApplication.UnitOfMeasure" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebSizeDescription" runat="server" Caption="Size Description" Bind="Inspection.ProjectApplication.SizeDescription" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebSubdivision" runat="server" Caption="Subdivision" Bind="Inspection.ProjectApplication.Subdivision" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebPhaseName" runat="server" Caption="Phase" Bind="Inspection.ProjectApplication.PhaseName" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebPhaseNumber" runat="server" Caption="Phase #" Bind="Inspection.ProjectApplication.PhaseNumber" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebWorkType" runat="server" Caption="Work Type" Bind="Inspection.ProjectApplication.WorkType" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebPriority" runat="server" Caption="Priority" Bind="Inspection.ProjectApplication.Priority" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebNoOfProjs" runat="server" Caption="Number of Projects" Bind="Inspection.ProjectApplication.NumberOfProjects" DataType="Integer" ReadOnly="true" /></td>
    <td><wx:EditBox ID="ebNoOfPages" runat="server" Caption="Number of Pages" Bind="Inspection.ProjectApplication.NumberOfPages" DataType="Integer" ReadOnly="true" /></td></tr>
<tr><td><wx:EditBox ID="ebOccupancyType" runat="server" Caption="Occupancy Type" Bind="Inspection.ProjectApplication.OccupancyType" ReadOnly="true" /></td></tr>
</table>
<wx:HTMLComments ID="ebComments" runat="server" Caption="Application Comments" Bind="Inspection.ProjectApplication.Comments" ReadOnly="true" />
