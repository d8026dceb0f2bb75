/*
 * Checks that a MenuItem keeps the ICommand it is built with, and that executing through the menu
 * item reaches that command, as counted by a stub.
 */
using System;
using System.Windows.Input;
using Norrorix.SmartClient.Menu;
using Norrorix.SmartClient.Windows.Menu;
using Xunit;

namespace Norrorix.SmartClient.Tests
{
    public class WindowsMenuTests
    {
        private class CountingCommand : ICommand
        {
            public int Executed;

            /// <summary>
            /// The accessors do nothing because the stub's CanExecute is always true.
            /// </summary>
            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter)
            {
                return (true);
            }

            public void Execute(object parameter)
            {
                Executed++;
            }
        }

        [Fact]
        public void MenuItemCarriesItsCommandIntoTheMenuModel()
        {
            var command = new CountingCommand();
            BaseMenuItem menuItem = new MenuItem("Open", "Open", "Opens a file", MenuItemDisabledPolicy.Hide, command);

            menuItem.Command.Execute(null);

            Assert.Same(command, menuItem.Command);
            // One Execute through menuItem.Command raises the count from 0 to 1.
            Assert.Equal(1, command.Executed);
        }
    }
}
