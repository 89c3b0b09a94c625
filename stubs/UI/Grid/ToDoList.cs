// Stand-in for the platform: grid data types, menu commands and the to-do list interface of the home page.
using System.Collections.Generic;
using System.Collections.Specialized;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.UI.Web.Controls
{
    // How a grid column or an edit box shows and parses its value.
    public enum DataType { String, Integer, Decimal, Date, DateTime, Time, Currency }

    // A command of a to-do list: a caption and the applet method it calls (with the grid id).
    public class MenuCommand
    {
        public MenuCommand(string caption, string method) { Caption = caption; Method = method; }
        public string Caption { get; set; }
        public string Method { get; set; }
    }

    public class MenuCommandCollection : List<MenuCommand> { }

    // An applet whose open work the home page lists in a grid with its commands.
    public interface IToDoList
    {
        Result InitializeToDoListGrid(Grid grid, IAccessUser user, StringDictionary parameters);
        Result UpdateToDoListGrid(string gridId, GridState gstate, IAccessUser user, StringDictionary parameters);
        Result SetToDoListGridId(string gridId);
        Result PopulateToDoListActionCommands(MenuCommandCollection commands);
        Result OnValidate();
    }
}
