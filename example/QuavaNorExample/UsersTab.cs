/*
 * Builds the users tab. The list box shows every user from UserManagementProcessor, with admins
 * marked, and it is refreshed when the tab is built and after every successful control action. Add
 * and Reset set the control's UsersControlType before calling it. Reset and Remove act on the user
 * name taken from the selected line. AddButton, at the end, is the button helper used by most of
 * the tabs.
 */
using System.Linq;
using System.Windows.Forms;
using QuavaNor.UserManagement;
using SecurePayments.Framework;

namespace QuavaNorExample
{
    public partial class MainForm
    {
        /// <summary>Users: add one (name, password twice, admin flag), or pick one to reset or remove.</summary>
        partial void AddUsersTab(TabControl tabs, PaymentSolution solution)
        {
            TabPage page = new TabPage("Users");
            UserManagementDataControl control = new UserManagementDataControl { PaymentSolution = solution, Left = 10, Top = 10 };
            ListBox users = new ListBox { Left = 200, Top = 10, Width = 200, Height = 170 };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Left = 10, Top = 190, Width = 600, Height = 40 };
            // Each refresh binds a new list of display strings, so the selection resets whenever
            // the list reloads.
            MethodInvoker refresh = () => users.DataSource = UserManagementProcessor.GetUsers(solution).Select(u => u.Username + (u.IsAdmin ? " (admin)" : "")).ToList();
            control.OnSuccess += (sender, e) => refresh();
            // The selected line is cut at its first space to drop the " (admin)" mark, e.g. "ops
            // (admin)" gives "ops"; with nothing selected it gives an empty name.
            string Selected() => users.SelectedItem == null ? "" : users.SelectedItem.ToString().Split(' ')[0];
            AddButton(buttons, "Add user", () => { control.UsersControlType = UsersControlType.AddUser; control.AddUser(); });
            AddButton(buttons, "Reset password", () => { control.UsersControlType = UsersControlType.ResetPassword; control.ResetPassword(Selected()); });
            AddButton(buttons, "Remove user", () => control.RemoveUser(Selected()));
            page.Controls.AddRange(new Control[] { control, users, buttons });
            tabs.TabPages.Add(page);
            // Called once here so the list is filled before any action succeeds.
            refresh();
        }

        /// <summary>A button that runs the action when clicked.</summary>
        private static void AddButton(Control parent, string text, MethodInvoker action)
        {
            Button button = new Button { Text = text, AutoSize = true };
            // The lambda captures action, so each button runs the delegate it was given.
            button.Click += (sender, e) => action();
            parent.Controls.Add(button);
        }
    }
}
